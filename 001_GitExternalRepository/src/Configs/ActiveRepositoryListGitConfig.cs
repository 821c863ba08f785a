/*
 * Ties a config file path to entry-list handling under the "exrepo" section, with subsections
 * required.
 */
namespace GitExternalRepository.Configs
{
    public class ActiveRepositoryListGitConfig : EntryListGitConfig<ActiveRepositoryListEntry>
    {
        public ActiveRepositoryListGitConfig(string filepath)
            : base(filepath, "exrepo", SubSectionType.Required, null)
        {
        }
    }
}
