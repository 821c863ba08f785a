/*
 * Passes the file, section name "exrepo" and SubSectionType.Required to the base list.
 */
namespace GitExternalRepository.Configs
{
	public class RepositoryListGitConfig : EntryListGitConfig<RepositoryListEntry>
	{
		public RepositoryListGitConfig(string filepath)
			: base(filepath, "exrepo", SubSectionType.Required, null)
		{
		}
	}
}
