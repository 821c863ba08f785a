using System.IO;
using GitExternalRepository.Configs;
using GitExternalRepository.Repository;
using GitExternalRepository.Repository.Git;

namespace GitExternalRepository
{
    /// <summary>
    /// The parent repository of the current directory and the lists and directories kept in it.
    /// </summary>
    public static class Environments
    {
        public static RepositoryBase GitRepository
        {
            get { return new GitRepositoryCommand(Directory.GetCurrentDirectory()); }
        }

        public static RepositoryFactory RepositoryFactory
        {
            get { return new RepositoryFactory(); }
        }

        /// <summary>
        /// The tracked list, ".gitexrepo" at the working-tree root, committed like .gitmodules.
        /// </summary>
        public static RepositoryListGitConfig RepositoryList
        {
            get { return new RepositoryListGitConfig(PathUtility.Combine(GitRepository.GetRepositoryRoot(), ".gitexrepo")); }
        }

        /// <summary>
        /// The repositories initialized in this clone, kept in the config file of its git directory.
        /// </summary>
        public static ActiveRepositoryListGitConfig ActiveRepositoryList
        {
            get { return new ActiveRepositoryListGitConfig(PathUtility.Combine(GitRepository.GetMetaDirectory(), "config")); }
        }

        /// <summary>
        /// The separated git directories of the external repositories live here at their relative
        /// paths.
        /// </summary>
        public static string GetModuleDirectoryPath()
        {
            return PathUtility.Combine(GitRepository.GetMetaDirectory(), "exrepo");
        }
    }
}
