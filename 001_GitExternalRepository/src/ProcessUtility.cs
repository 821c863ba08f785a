/*
 * Starts an external program and either captures its output or lets it write to this console. A
 * launch failure and a nonzero exit code become two distinct exceptions. GetProcessOutput and
 * RunProcess share one private Run, and the only difference between them is whether the streams
 * are redirected.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using GitExternalRepository;

namespace ToolFoundation
{
    public static class ProcessUtility
    {
        /// <summary>
        /// Returns standard output untrimmed. Standard error is captured too, but it is only
        /// reported when the exit code is nonzero.
        /// </summary>
        public static string GetProcessOutput(string command, string options, string workingDirectory)
        {
            return Run(command, options, workingDirectory, true);
        }

        /// <summary>
        /// Runs the command with its output going to this console. A nonzero exit code throws
        /// with the exit code.
        /// </summary>
        public static void RunProcess(string command, string options, string workingDirectory)
        {
            Run(command, options, workingDirectory, false);
        }

        private static string Run(string command, string options, string workingDirectory, bool redirect)
        {
            using (var p = new Process())
            {
                // UseShellExecute must be false for redirection to work. When redirect is false,
                // output and error go straight to the parent console.
                p.StartInfo = new ProcessStartInfo()
                {
                    FileName = command,
                    Arguments = options,
                    WorkingDirectory = workingDirectory,
                    UseShellExecute = false,
                    RedirectStandardOutput = redirect,
                    RedirectStandardError = redirect
                };
                try
                {
                    p.Start();
                }
                catch (Win32Exception innerException)
                {
                    // Start throws Win32Exception when the program cannot be launched, for example
                    // when it is not found. It is wrapped so that callers catch one tool-specific
                    // type.
                    throw new ProcessUtilityWin32Exception(String.Format("Failed to execute process '{0}'.", command), innerException);
                }
                // Both streams are read while the process runs, so neither pipe can fill up and
                // block it.
                var error = redirect ? p.StandardError.ReadToEndAsync() : null;
                var output = redirect ? p.StandardOutput.ReadToEnd() : null;
                p.WaitForExit();
                if (p.ExitCode != 0)
                {
                    // Only a redirected run has stderr text to report; otherwise the message gets
                    // an empty error part.
                    string errorMessages = redirect ? error.Result : string.Empty;
                    throw new ProcessUtilityExitCodeNonZeroException(String.Format("Failed to execute process: ExitCode = {0}. ErrorMessages = {1}", p.ExitCode, errorMessages))
                    {
                        Data = { { "Detail", String.Format("ExitCode = {0}. ErrorMessages = {1}", p.ExitCode, errorMessages) } }
                    };
                }
                // Null when output was not redirected, since it went to the console instead.
                return output;
            }
        }
    }
}
