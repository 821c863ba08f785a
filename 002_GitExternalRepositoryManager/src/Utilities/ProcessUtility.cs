/*
 * Starts an external program without the shell, captures its standard output and error, and
 * returns the output once it exits with code zero. A nonzero exit code raises
 * ProcessUtilityExitCodeNonZeroException carrying the code and the error text. A Win32 failure
 * while starting, such as the program not being found, is rethrown as
 * ProcessUtilityWin32Exception.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using GitExternalRepositoryManager.Exceptions.Utilities;

namespace GitExternalRepositoryManager.Utilities
{
    public class ProcessUtility
    {
        public static string Run(string command, string options, string workingDirectory)
        {
            using (var p = new Process())
            {
                p.StartInfo = new ProcessStartInfo()
                {
                    FileName = command,
                    Arguments = options,
                    WorkingDirectory = workingDirectory,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                try
                {
                    p.Start();
                    // Both streams are read while the process runs, so neither pipe can fill up
                    // and block the child while this process waits for it to exit.
                    var error = p.StandardError.ReadToEndAsync();
                    var output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                    {
                        // The error text is awaited only on failure; on success, stderr is still
                        // drained by the pending read but discarded.
                        string errorMessages = error.Result;
                        throw new ProcessUtilityExitCodeNonZeroException(String.Format("Failed to execute process: ExitCode = {0}. ErrorMessages = {1}", p.ExitCode, errorMessages))
                        {
                            Data = { { "Detail", String.Format("ExitCode = {0}. ErrorMessages = {1}", p.ExitCode, errorMessages) } }
                        };
                    }
                    // Output is returned untrimmed, including any trailing newline.
                    return output;
                }
                catch (Win32Exception innerException)
                {
                    throw new ProcessUtilityWin32Exception("Unknown error occurred. Failed to execute process.", innerException);
                }
            }
        }

        /// <summary>
        /// Runs the process in '.', the current directory.
        /// </summary>
        public static string Run(string command, string options)
        {
            return Run(command, options, ".");
        }
    }
}
