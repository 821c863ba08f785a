/*
 * Runs the svn, svnadmin and svnversion tools in a given working directory, either returning their
 * trimmed output or streaming to the console. Each public method picks the program name and routes
 * to GetOutput or Run. Those two translate ProcessUtility's errors into svn-specific exceptions,
 * and each exception carries the exact command line under the Detail data key.
 */
using ToolFoundation;

namespace GitExternalRepository.Repository.Svn
{
    public static class SvnCommandUtils
    {
        /// <summary>
        /// Argument order is working directory first, then options. ProcessUtility takes options
        /// before the directory, so the private helpers swap them.
        /// </summary>
        public static string GetSvnOutput(string workingDirectory, string options)
        {
            return GetOutput("svn", workingDirectory, options);
        }

        public static void RunSvn(string workingDirectory, string options)
        {
            Run("svn", workingDirectory, options);
        }

        public static void RunSvnAdmin(string workingDirectory, string options)
        {
            Run("svnadmin", workingDirectory, options);
        }

        public static string GetSvnVersionOutput(string workingDirectory, string options)
        {
            return GetOutput("svnversion", workingDirectory, options);
        }

        /// <summary>
        /// Output is trimmed, as GitCommandUtils does for git.
        /// </summary>
        private static string GetOutput(string command, string workingDirectory, string options)
        {
            try
            {
                // Trim strips the trailing newline, so a single-line answer can be compared
                // directly with a string.
                return ProcessUtility.GetProcessOutput(command, options, workingDirectory).Trim();
            }
            catch (ProcessUtilityExitCodeNonZeroException e)
            {
                // A nonzero exit becomes a command-failed error. The original is kept as the inner
                // exception, so its exit code and stderr text stay reachable.
                throw CommandFailed(command, options, e);
            }
            catch (ProcessUtilityWin32Exception e)
            {
                // A launch failure, such as the tool not being found, becomes a not-found error
                // instead.
                throw CommandNotFound(command, options, e);
            }
        }

        private static void Run(string command, string workingDirectory, string options)
        {
            try
            {
                ProcessUtility.RunProcess(command, options, workingDirectory);
            }
            catch (ProcessUtilityExitCodeNonZeroException e)
            {
                throw CommandFailed(command, options, e);
            }
            catch (ProcessUtilityWin32Exception e)
            {
                throw CommandNotFound(command, options, e);
            }
        }

        private static SvnRepositoryCommandFailedException CommandFailed(string command, string options, ProcessUtilityExitCodeNonZeroException e)
        {
            var exception = new SvnRepositoryCommandFailedException(string.Format("Failed to execute {0}.", command), e);
            // Detail holds the exact arguments, so the failing command can be reported.
            exception.Data.Add("Detail", string.Format("Failed to execute '{0} {1}'.", command, options));
            return exception;
        }

        private static SvnRepositoryCommandNotFoundException CommandNotFound(string command, string options, ProcessUtilityWin32Exception e)
        {
            var exception = new SvnRepositoryCommandNotFoundException(string.Format("Not found {0}.", command), e);
            // Uses the same Detail key as CommandFailed, so one handler can print either
            // exception.
            exception.Data.Add("Detail", string.Format("Not found '{0} {1}'.", command, options));
            return exception;
        }
    }
}
