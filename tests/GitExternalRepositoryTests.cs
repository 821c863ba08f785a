/*
 * Runs the git exrepo and git exrepo-m commands end to end as child processes inside a temporary
 * directory owned by a ProgramRunner, and also calls RepositoryListGitConfig, PathUtility and
 * ProcessUtility directly. Most tests follow the same pattern: they build bare repositories,
 * register them in a parent repository's .gitexrepo, and often clone that parent. They then assert
 * on exit codes, standard output lines, file contents and git config values. xUnit creates a new
 * class instance for each test, so every test gets its own runner and directory, which Dispose
 * deletes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GitExternalRepository;
using GitExternalRepository.Configs;
using GitExternalRepository.Repository;
using Xunit;

namespace Tests
{
    public class GitExternalRepositoryTests : IDisposable
    {
        /// <summary>
        /// Each test instance owns one runner, so no test sees another test's repositories.
        /// </summary>
        private readonly ProgramRunner runner = new ProgramRunner();

        public void Dispose()
        {
            runner.Dispose();
        }

        /// <summary>
        /// The arguments follow "exrepo " as a single string, and the directory is relative to the
        /// runner's root.
        /// </summary>
        private (int ExitCode, string Output, string Error) Exrepo(string directory, string arguments)
        {
            return runner.Run(directory, "git", "exrepo " + arguments);
        }

        private static string[] Lines(string text)
        {
            // Splits on '\n' only and drops empty entries, so "a\n\nb\n" gives ["a", "b"]; a
            // trailing '\r' would stay on its line.
            return text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A parent with libs/a and libs/b added and .gitexrepo committed, and a fresh clone of it.
        /// </summary>
        private (string A, string B) CreateCloneWithTwoEntries()
        {
            // Both bare repositories exist before the parent, and their head commits are returned
            // as (A, B) for later revision checks.
            var heads = (runner.CreateBareRepository("a", "a.txt", "a1"), runner.CreateBareRepository("b", "b.txt", "b1"));
            runner.Git(".", "init -q parent");
            Assert.Equal(0, Exrepo("parent", $"add git {runner.Url("a.git")} libs/a").ExitCode);
            Assert.Equal(0, Exrepo("parent", $"add git {runner.Url("b.git")} libs/b").ExitCode);
            // Committing .gitexrepo makes the clone inherit the list, but not the entries in the
            // parent's .git/config, so nothing is initialized in the clone.
            runner.Git("parent", "add .gitexrepo");
            runner.Git("parent", "commit -q -m exrepo");
            runner.Git(".", "clone -q parent clone");
            return heads;
        }

        [Fact]
        public void AddClonesAndRegisters()
        {
            var head = runner.CreateBareRepository("lib", "a.txt", "one");
            var url = runner.Url("lib.git");
            runner.Git(".", "init -q parent");

            var (exitCode, output, error) = Exrepo("parent", $"add git {url} libs/lib");
            Assert.True(exitCode == 0, error);
            Assert.Equal(new[]
            {
                "Add 'libs/lib'",
                $"Cloning '{url}'.",
                $"Registering with the repository list '{Path.Combine(runner.Root, "parent", ".gitexrepo")}'.",
                "Registering with the active repository list '.git/config'.",
                "Done.",
            }, Lines(output));
            Assert.Equal("one", runner.Read("parent/libs/lib/a.txt"));
            // The entry's .git is a file pointing into the parent's .git/exrepo, so its repository
            // data lives under the parent's .git.
            Assert.Equal("gitdir: ../../.git/exrepo/libs/lib", runner.Read("parent/libs/lib/.git"));
            Assert.Equal(head, runner.Git("parent/libs/lib", "rev-parse HEAD"));
            // The expected keys appear in the order path, url, revision, type, use-exstorage, with
            // revision set to the cloned head commit.
            Assert.Equal(
                $"exrepo.libs/lib.path libs/lib\nexrepo.libs/lib.url {url}\nexrepo.libs/lib.revision {head}\nexrepo.libs/lib.type git\nexrepo.libs/lib.use-exstorage false",
                runner.Git("parent", "config --file .gitexrepo --get-regexp exrepo"));
            // The entry is also written to the parent's .git/config, which is the active list.
            Assert.Equal(url, runner.Git("parent", "config exrepo.libs/lib.url"));

            (exitCode, output, _) = Exrepo("parent", $"add git {url} libs/lib");
            Assert.Equal(0, exitCode);
            Assert.Equal(new[] { "Add 'libs/lib'", "'libs/lib' is already exists." }, Lines(output));

            (exitCode, _, error) = Exrepo(".", $"add git {url} libs/lib");
            Assert.Equal(1, exitCode);
            Assert.StartsWith("Error : ", error);
        }

        [Fact]
        public void InitRegistersListedPaths()
        {
            CreateCloneWithTwoEntries();
            // Update runs twice here, once for the exit code and once for the output; before any
            // init it does nothing and prints nothing.
            Assert.Equal((0, string.Empty), (Exrepo("clone", "update").ExitCode, Exrepo("clone", "update").Output));

            // The trailing slash is accepted and names the entry libs/a.
            Assert.Equal(0, Exrepo("clone", "init libs/a/").ExitCode);
            Assert.Equal(runner.Url("a.git"), runner.Git("clone", "config exrepo.libs/a.url"));
            // git config exits 1 when the key is missing, which shows libs/b is still not in the
            // active list.
            Assert.Equal(1, runner.Run("clone", "git", "config exrepo.libs/b.url").ExitCode);

            // --all skips initialized entries with a message instead of failing.
            var (exitCode, output, _) = Exrepo("clone", "init --all");
            Assert.Equal(0, exitCode);
            Assert.Contains("'libs/a' is already initialized.", output);
            Assert.Equal(runner.Url("b.git"), runner.Git("clone", "config exrepo.libs/b.url"));
        }

        [Fact]
        public void InitNeedsEitherAPathOrAllAndAListedPath()
        {
            CreateCloneWithTwoEntries();
            foreach (var arguments in new[] { "init", "init --all libs/a" })
            {
                // Both a bare init and --all combined with a path only print a help hint, exiting
                // 0 with empty standard error.
                Assert.Equal((0, "Please see the command's help with '-h/--help' options.\n", string.Empty), Exrepo("clone", arguments));
            }

            var (exitCode, _, error) = Exrepo("clone", "init nosuch");
            Assert.Equal(1, exitCode);
            Assert.Contains("'nosuch' does not exist in the repository list", error);
        }

        [Fact]
        public void UpdateChecksOutTheRecordedRevisions()
        {
            var (a1, b1) = CreateCloneWithTwoEntries();
            Assert.Equal(0, Exrepo("clone", "init --all").ExitCode);

            Assert.Equal(0, Exrepo("clone", "update").ExitCode);
            Assert.Equal((a1, "a1"), (runner.Git("clone/libs/a", "rev-parse HEAD"), runner.Read("clone/libs/a/a.txt")));
            Assert.Equal((b1, "b1"), (runner.Git("clone/libs/b", "rev-parse HEAD"), runner.Read("clone/libs/b/b.txt")));

            // The new commit is pushed to a.git, and only the clone's working copy of .gitexrepo
            // is edited, without committing, yet update follows it.
            var a2 = runner.Commit("a", "a.txt", "a2");
            runner.Git("clone", $"config --file .gitexrepo exrepo.libs/a.revision {a2}");
            Assert.Equal(0, Exrepo("clone", "update libs/a").ExitCode);
            Assert.Equal((a2, "a2"), (runner.Git("clone/libs/a", "rev-parse HEAD"), runner.Read("clone/libs/a/a.txt")));

            File.WriteAllText(Path.Combine(runner.Root, "clone/libs/a/a.txt"), "local");
            // Without -f, update keeps the local edit; with -f it restores the recorded content.
            Assert.Equal(0, Exrepo("clone", "update libs/a").ExitCode);
            Assert.Equal("local", runner.Read("clone/libs/a/a.txt"));
            Assert.Equal(0, Exrepo("clone", "update -f libs/a").ExitCode);
            Assert.Equal("a2", runner.Read("clone/libs/a/a.txt"));

            var b2 = runner.Commit("b", "b.txt", "b2");
            runner.Git("clone", $"config --file .gitexrepo exrepo.libs/b.revision {b2}");
            var (exitCode, output, _) = Exrepo("clone", "update -j 2");
            Assert.Equal(0, exitCode);
            // Lines from the two entries may arrive in any order, so only each line's first word
            // is compared after sorting.
            Assert.Equal(new[] { "Checkouting", "Checkouting", "Update", "Update" }, Lines(output).Select(x => x.Split(' ')[0]).OrderBy(x => x));
            Assert.Equal("b2", runner.Read("clone/libs/b/b.txt"));
        }

        [Fact]
        public void UpdateNeedsAListedAndInitializedPath()
        {
            CreateCloneWithTwoEntries();
            Assert.Equal(0, Exrepo("clone", "init libs/a").ExitCode);

            var (exitCode, _, error) = Exrepo("clone", "update libs/b");
            // The message is matched exactly, including the space before the newline.
            Assert.Equal((1, "Error : 'libs/b' is not initialized. \n"), (exitCode, error));
            (exitCode, _, error) = Exrepo("clone", "update nosuch");
            Assert.Equal(1, exitCode);
            Assert.Contains("'nosuch' does not exist in the repository list", error);

            // A plain update only touches initialized entries, so libs/b is never created.
            Assert.Equal(0, Exrepo("clone", "update").ExitCode);
            Assert.True(Directory.Exists(Path.Combine(runner.Root, "clone/libs/a")));
            Assert.False(Directory.Exists(Path.Combine(runner.Root, "clone/libs/b")));
        }

        [Fact]
        public async Task ManagerInitRunsInitOnceForEachListedPath()
        {
            CreateCloneWithTwoEntries();
            // The attributes x, y and z map to files named after them in the lists directory; z
            // gets no file.
            runner.Git("clone", "config exrepo-m.attributes x,y,z");
            runner.Git("clone", "config exrepo-m.directory lists");
            Directory.CreateDirectory(Path.Combine(runner.Root, "clone/lists"));
            File.WriteAllText(Path.Combine(runner.Root, "clone/lists/x.txt"), "libs/a\n");
            // libs/a appears in both lists, and y's blank line must be skipped.
            File.WriteAllText(Path.Combine(runner.Root, "clone/lists/y.txt"), "libs/a\n\nlibs/b\n");

            var (exitCode, output, error) = runner.Run("clone", "git", "exrepo-m init");
            Assert.True(exitCode == 0, error);
            Assert.Contains("Info: Attribute 'z' does not have a repository list file.", output);
            // Assert.Single with a value requires exactly one matching line, so libs/a is
            // initialized once despite being listed twice.
            Assert.Single(Lines(output), "Initialize libs/a");
            Assert.Single(Lines(output), "Initialize libs/b");
            Assert.Equal(runner.Url("a.git"), runner.Git("clone", "config exrepo.libs/a.url"));
            Assert.Equal(runner.Url("b.git"), runner.Git("clone", "config exrepo.libs/b.url"));

            // A child that fills the standard error pipe still runs to its end.
            var run = Task.Run(() => GitExternalRepositoryManager.Utilities.ProcessUtility.Run("sh", "-c \"head -c 100000 /dev/zero >&2; echo done\"", runner.Root));
            // WhenAny returns the run task only if it finishes within 30 seconds; otherwise the
            // delay wins and the assertion fails.
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(TimeSpan.FromSeconds(30))));
            Assert.Equal("done\n", await run);
        }

        [Fact]
        public void RepositoryListEntriesRoundTrip()
        {
            // The list file does not exist until Create is called.
            var list = new RepositoryListGitConfig(Path.Combine(runner.Root, ".gitexrepo"));
            Assert.False(list.Exists());
            list.Create();
            list.Add(new RepositoryListEntry { TargetDirectory = "libs/s.v2", Url = "file:///svn.d", Revision = "/trunk:3", RepositoryType = RepositoryType.Svn, UseExstorage = true });
            // This hand-written section has no path key, capitalizes its type as "Git", and omits
            // use-exstorage; the [other] section must be ignored.
            File.AppendAllText(list.FilePath, "[exrepo \"libs/g\"]\n\turl = u\n\trevision = r\n\ttype = Git\n[other]\n\tkey = v\n");

            var entries = list.Read().ToArray();
            Assert.Equal(2, entries.Length);
            Assert.Equal(("libs/s.v2", "file:///svn.d", "/trunk:3", RepositoryType.Svn, true), (entries[0].TargetDirectory, entries[0].Url, entries[0].Revision, entries[0].RepositoryType, entries[0].UseExstorage));
            // The path falls back to the subsection name, "Git" reads as RepositoryType.Git, and a
            // missing use-exstorage reads as false.
            Assert.Equal(("libs/g", RepositoryType.Git, false), (entries[1].TargetDirectory, entries[1].RepositoryType, entries[1].UseExstorage));

            File.AppendAllText(list.FilePath, "[exrepo \"libs/x\"]\n\tpath = libs/x\n");
            // A section with a path but no url or revision makes Read throw as soon as it is
            // called, before any enumeration.
            Assert.Throws<GitExternalRepositoryException>(() => list.Read());
        }

        [Fact]
        public void RelativePathsTakeATrailingBackslashAsTheDirectoryItself()
        {
            // A trailing backslash on the base counts as a separator, so the base is /a/b.
            Assert.Equal(Path.Combine("c", "d"), PathUtility.GetRelativePath("/a/b\\", "/a/b/c/d"));
            Assert.Equal(Path.Combine("..", "x"), PathUtility.GetRelativePath("/a/b/", "/a/x"));
            Assert.Equal(Path.Combine("b", "c"), PathUtility.GetRelativePath("/a/b", "/a/b/c"));
            // With the current directory as base, the relative target "libs" comes back unchanged.
            Assert.Equal("libs", PathUtility.GetRelativePath(Directory.GetCurrentDirectory() + "\\", "libs"));
            // A trailing slash does not change which directory is meant.
            Assert.True(PathUtility.AreSame("/a/b/", "/a/b"));
            Assert.False(PathUtility.AreSame("/a/b", "/a/c"));
        }
    }
}
