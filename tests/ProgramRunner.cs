/*
 * Gives each test a unique directory under the system temp path and runs child processes inside
 * it, collecting the exit code, standard output and standard error. Git, CreateBareRepository and
 * Commit all build on Run. A bare repository is cloned from a non-bare "<name>.work" repository;
 * later commits are made in that work repository and pushed to the bare one, so the URLs returned
 * by Url point at the bare copies.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A temporary directory for repositories, and runs of git and the built programs in it with
    /// the build output on PATH, so that "git exrepo" and "git exrepo-m" find them.
    /// </summary>
    public sealed class ProgramRunner : IDisposable
    {
        public ProgramRunner()
        {
            // The "N" format gives 32 hex digits without dashes, so concurrent runners never share
            // a directory.
            Root = Path.Combine(Path.GetTempPath(), "exrepo-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
        }

        public string Root { get; }

        public string Url(string name)
        {
            return "file://" + Path.Combine(Root, name);
        }

        public (int ExitCode, string Output, string Error) Run(string directory, string command, string arguments)
        {
            var startInfo = new ProcessStartInfo(command, arguments)
            {
                WorkingDirectory = Path.Combine(Root, directory),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // Putting the build output first on PATH makes its programs take precedence over any
            // others with the same name.
            startInfo.Environment["PATH"] = AppContext.BaseDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            foreach (var name in new[] { "GIT_AUTHOR_NAME", "GIT_COMMITTER_NAME", "GIT_AUTHOR_EMAIL", "GIT_COMMITTER_EMAIL" })
            {
                // Setting the author and committer lets commits succeed without any user git
                // config.
                startInfo.Environment[name] = "test@example.com";
            }
            using (var process = Process.Start(startInfo))
            {
                // Standard error is drained asynchronously while standard output is read, so a
                // child that fills either pipe cannot block while the other one is being read.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output, error.Result);
            }
        }

        /// <summary>
        /// Runs git and asserts that it succeeded; returns its trimmed output.
        /// </summary>
        public string Git(string directory, string arguments)
        {
            var result = Run(directory, "git", arguments);
            Assert.True(result.ExitCode == 0, $"git {arguments}: {result.Output}{result.Error}");
            return result.Output.Trim();
        }

        /// <summary>
        /// Makes a bare repository with one commit of one file and returns the commit.
        /// </summary>
        public string CreateBareRepository(string name, string file, string text)
        {
            Git(".", $"init -q {name}.work");
            File.WriteAllText(Path.Combine(Root, name + ".work", file), text);
            Git(name + ".work", "add .");
            Git(name + ".work", "commit -q -m first");
            // The bare clone is what tests fetch from; the work repository stays behind for
            // Commit.
            Git(".", $"clone -q --bare {name}.work {name}.git");
            return Git(name + ".work", "rev-parse HEAD");
        }

        public string Commit(string name, string file, string text)
        {
            File.WriteAllText(Path.Combine(Root, name + ".work", file), text);
            Git(name + ".work", "commit -q -a -m next");
            // The push goes from the work repository to the bare sibling by relative path, so the
            // new commit becomes reachable through Url.
            Git(name + ".work", $"push -q ../{name}.git HEAD");
            return Git(name + ".work", "rev-parse HEAD");
        }

        public string Read(string path)
        {
            return File.ReadAllText(Path.Combine(Root, path));
        }

        public void Dispose()
        {
            // Files such as git's object files can be read-only, which would make Directory.Delete
            // fail, so their attributes are reset first.
            foreach (var file in Directory.EnumerateFiles(Root, "*", SearchOption.AllDirectories))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
            Directory.Delete(Root, true);
        }
    }
}
