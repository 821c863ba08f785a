using GitExternalRepository.Repository;

namespace GitExternalRepository.Configs
{
	public class RepositoryListEntry
	{
		/// <summary>
		/// The target directory is the subsection of each exrepo section; the path key is written
		/// beside it, and a section without one is read from its subsection alone.
		/// </summary>
		[EntrySubSection]
		[EntryMember("path", isRequired: false)]
		public string TargetDirectory { get; set; }

		[EntryMember("url")]
		public string Url { get; set; }

		[EntryMember("revision")]
		public string Revision { get; set; }

		[EntryMember("type")]
		public RepositoryType RepositoryType { get; set; }

		/// <summary>
		/// Optional, and absent means false.
		/// </summary>
		[EntryMember("use-exstorage", isRequired: false, defaultValue: false)]
		public bool UseExstorage { get; set; }
	}
}
