/*
 * Reads lists of external repository names, one text file per configured attribute, and runs 'git
 * exrepo init' once for each distinct name. Execute first asks git for the work tree root, the
 * comma-separated attribute list and the list directory. It then builds
 * root/directory/attribute.txt paths, merges their lines into a set and initializes each entry.
 * All git access goes through GitCommandUtility.Run. Git and IO failures are rewrapped as
 * GitExternalRepositoryManagerException with a message naming the step that failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using GitExternalRepositoryManager.Exceptions;
using GitExternalRepositoryManager.Exceptions.Git;

namespace GitExternalRepositoryManager.Commands
{
    public class InitCommand
    {
        /// <summary>
        /// Empty: the init subcommand takes no options.
        /// </summary>
        public class Parameters
        {
        }

        public void Execute(Parameters parameters)
        {
            Console.WriteLine("Initialize external repositories.");

            string root = GetRepositoryRoot();
            var attributes = GetAttributes();
            string directory = GetDirectoryPath();

            // A set, so a name listed in several attribute files, or twice in one, is initialized
            // only once; lines are compared exactly, so 'x' and 'x ' stay distinct.
            var hashExternalRepositories = new HashSet<string>();

            foreach(var attribute in attributes)
            {
                string file = attribute + ".txt";
                // For root /work, directory lists and attribute core, this gives
                // /work/lists/core.txt.
                string path = Path.Combine(root, directory, file);
                Console.WriteLine("Read entries from '{0}'", path);

                try
                {
                    if (File.Exists(path))
                    {
                        var contents = File.ReadAllLines(path);
                        foreach (var content in contents)
                        {
                            hashExternalRepositories.Add(content);
                        }
                    }
                    else
                    {
                        Console.WriteLine("Info: Attribute '{0}' does not have a repository list file.", attribute);
                    }
                }
                catch (IOException exception)
                {
                    // Only IOException is wrapped; other read failures propagate unchanged to
                    // Main's generic handler.
                    throw new GitExternalRepositoryManagerException(String.Format("Failed to read '{0}'.", path), exception);
                }
            }

            // Empty lines are dropped here, after all files are merged; lines holding only spaces
            // are kept.
            hashExternalRepositories.RemoveWhere(x => x == String.Empty);

            foreach (var externalRepository in hashExternalRepositories)
            {
                Console.WriteLine("Initialize {0}", externalRepository);
                InitializeExternalRepository(externalRepository);
            }
        }

        private string GetRepositoryRoot()
        {
            // No catch here, so a git failure reaches Main unwrapped and is reported as an
            // internal error.
            return Git.GitCommandUtility.Run("rev-parse --show-toplevel");
        }

        private IEnumerable<string> GetAttributes()
        {
            try
            {
                string attributes = Git.GitCommandUtility.Run("config --get exrepo-m.attributes");
                // Empty pieces are dropped but the rest are not trimmed, so 'a,,b' yields a and b,
                // while 'a, b' yields a and ' b'.
                return attributes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (GitRepositoryOperationFailedException exception)
            {
                throw new GitExternalRepositoryManagerException("Failed to get configuration 'exrepo-m.attributes'.", exception);
            }
        }

        private string GetDirectoryPath()
        {
            try
            {
                return Git.GitCommandUtility.Run("config --get exrepo-m.directory");
            }
            catch (GitRepositoryOperationFailedException exception)
            {
                throw new GitExternalRepositoryManagerException("Failed to get configuration 'exrepo-m.directory'.", exception);
            }
        }

        private void InitializeExternalRepository(string externalRepository)
        {
            try
            {
                Git.GitCommandUtility.Run(String.Format("exrepo init {0}", QuoteArgument(externalRepository)));
            }
            catch(GitRepositoryOperationFailedException exception)
            {
                throw new GitExternalRepositoryManagerException(String.Format("Failed to initialize external repository '{0}'.", externalRepository), exception);
            }
        }

        /// <summary>
        /// Wraps one argument in double quotes for the git command line. Backslashes in front of a
        /// quote are doubled and the quote is escaped. Trailing backslashes are doubled so they
        /// cannot escape the closing quote. For example, a"b becomes "a\"b" and dir\ becomes
        /// "dir\\".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }
    }
}
