/*
 * Holds a subsection-marked target directory and a url bound to key "url".
 */
namespace GitExternalRepository.Configs
{
	public class SubmoduleRepositoryListEntry
	{
		[EntrySubSection]
		public string TargetDirectory { get; set; }

		[EntryMember("url")]
		public string Url { get; set; }
	}
}
