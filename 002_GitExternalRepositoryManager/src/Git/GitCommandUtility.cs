/*
 * Runs git with the given option string in the current directory and returns its output with
 * surrounding whitespace, such as the trailing newline, trimmed. A nonzero exit becomes
 * GitRepositoryCommandFailedException, and a start failure becomes
 * GitRepositoryCommandNotFoundException. Each carries the full git command line under the Detail
 * data key for Main to print.
 */
using System;
using GitExternalRepositoryManager.Exceptions.Git;
using GitExternalRepositoryManager.Exceptions.Utilities;
using GitExternalRepositoryManager.Utilities;

namespace GitExternalRepositoryManager.Git
{
    public static class GitCommandUtility
    {
        public static string Run(string options)
        {
            try
            {
                return ProcessUtility.Run("git", options).Trim();
            }
            catch (ProcessUtilityExitCodeNonZeroException innerException)
            {
                throw new GitRepositoryCommandFailedException("Failed to execute git.", innerException)
                {
                    Data = { { "Detail", String.Format("Failed to execute 'git {0}'.", options) } }
                };
            }
            catch (ProcessUtilityWin32Exception innerException)
            {
                throw new GitRepositoryCommandNotFoundException("Not found git.", innerException)
                {
                    Data = { { "Detail", String.Format("Not found 'git {0}'.", options) } }
                };
            }
        }
    }
}
