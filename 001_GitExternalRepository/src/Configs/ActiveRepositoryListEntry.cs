/*
 * Holds a target directory marked as entry subsection and a url bound to key "url".
 */
namespace GitExternalRepository.Configs
{
	public class ActiveRepositoryListEntry
	{
		[EntrySubSection]
		public string TargetDirectory { get; set; }

		[EntryMember("url")]
		public string Url { get; set; }
	}
}
