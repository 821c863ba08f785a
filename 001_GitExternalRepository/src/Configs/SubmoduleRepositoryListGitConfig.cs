/*
 * Passes the file, section name "submodule" and SubSectionType.Required to the base list typed
 * with SubmoduleRepositoryListEntry.
 */
using GitExternalRepository.Repository;

namespace GitExternalRepository.Configs
{
	public class SubmoduleRepositoryListGitConfig : EntryListGitConfig<SubmoduleRepositoryListEntry>
	{
		public SubmoduleRepositoryListGitConfig(string filepath)
			: base(filepath, "submodule", SubSectionType.Required, null)
		{
		}
	}
}
