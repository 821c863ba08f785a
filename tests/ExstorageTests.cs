/*
 * Integration tests that run git exrepo on real repositories under the ProgramRunner's root. They
 * check how update carries exstorage settings from a parent clone into the separated git directory
 * of a child. CreateCloneUsingExstorage builds the shared fixture, and the tests inspect the
 * child's config and hook through ChildConfig and runner.Read. Dispose hands cleanup to the runner
 * after each test.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class ExstorageTests : IDisposable
    {
        /// <summary>
        /// Walks up four levels from the test output directory to reach the stubs folder. The path
        /// is made absolute so it can be compared with the relative form that update writes.
        /// </summary>
        private static readonly string Stub = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "git-exstorage"));

        private readonly ProgramRunner runner = new ProgramRunner();

        public void Dispose()
        {
            runner.Dispose();
        }

        /// <summary>
        /// A clone of a parent whose .gitexrepo lists libs/lib with use-exstorage, with the exstorage
        /// filter and settings in its config and two files in the store of libs/lib.
        /// </summary>
        private void CreateCloneUsingExstorage()
        {
            runner.CreateBareRepository("lib", "a.txt", "one");
            runner.Git(".", "init -q parent");
            // Exit code 0 means add succeeded; --use_exstorage marks libs/lib for the exstorage
            // setup.
            Assert.Equal(0, runner.Run("parent", "git", $"exrepo add git {runner.Url("lib.git")} libs/lib --use_exstorage").ExitCode);
            runner.Git("parent", "add .gitexrepo");
            runner.Git("parent", "commit -q -m exrepo");
            // Clones the committed parent, and the settings below go into the clone only, so
            // update must carry them from there into the child.
            runner.Git(".", "clone -q parent clone");
            runner.Git("clone", "config filter.exstorage.clean cat");
            runner.Git("clone", "config filter.exstorage.smudge cat");
            // Two transports are set, a default one and a cdn one. Update is expected to extend
            // each localpath by the child's path.
            runner.Git("clone", "config gitexternalstorage.transport local");
            runner.Git("clone", $"config gitexternalstorage.localpath {runner.Root}/store");
            runner.Git("clone", "config gitexternalstorage.cdn.transport http");
            runner.Git("clone", $"config gitexternalstorage.cdn.localpath {runner.Root}/cdn");
            // Puts two files in the store for libs/lib, which the update output later reports as
            // files: 2.
            Directory.CreateDirectory(Path.Combine(runner.Root, "store/libs/lib"));
            File.WriteAllText(Path.Combine(runner.Root, "store/libs/lib/1"), "1");
            File.WriteAllText(Path.Combine(runner.Root, "store/libs/lib/2"), "2");
            // Initializes every listed external repository, creating the child's git directory
            // under .git/exrepo/libs/lib.
            runner.Git("clone", "exrepo init --all");
        }

        private string ChildConfig(string name)
        {
            // Reads the child's config file directly; --get-all returns every value of the key,
            // one per line.
            return runner.Git("clone", $"config --file .git/exrepo/libs/lib/config --get-all {name}");
        }

        [Fact]
        public void UpdateSetsTheChildUpFromTheParent()
        {
            CreateCloneUsingExstorage();
            // An absolute alias to the stub. Update writes it into the child rebased relative to
            // the child's working root.
            runner.Git("clone", $"config alias.exstorage !{Stub}");

            var (exitCode, output, error) = runner.Run("clone", "git", "exrepo update");
            Assert.True(exitCode == 0, error);
            Assert.Equal("!" + Path.GetRelativePath(Path.Combine(runner.Root, "clone/libs/lib"), Stub), ChildConfig("alias.exstorage"));
            // Each localpath gains the child's relative path, so root/store becomes
            // root/store/libs/lib.
            Assert.Equal(("local", $"{runner.Root}/store/libs/lib"), (ChildConfig("gitexternalstorage.transport"), ChildConfig("gitexternalstorage.localpath")));
            Assert.Equal(("http", $"{runner.Root}/cdn/libs/lib"), (ChildConfig("gitexternalstorage.cdn.transport"), ChildConfig("gitexternalstorage.cdn.localpath")));
            Assert.Equal(("cat", "cat"), (ChildConfig("filter.exstorage.clean"), ChildConfig("filter.exstorage.smudge")));
            // Update also installs a post-checkout hook that runs exstorage expand.
            Assert.Equal("#!/bin/sh\nexec git exstorage expand\n", runner.Read("clone/.git/exrepo/libs/lib/hooks/post-checkout"));
            Assert.Contains($"transport: local\nlocalpath: {runner.Root}/store/libs/lib\nfiles: 2\n", output);

            // A second update must leave the child config byte for byte unchanged, so a repeated
            // run adds no duplicate entries.
            var config = runner.Read("clone/.git/exrepo/libs/lib/config");
            (exitCode, _, error) = runner.Run("clone", "git", "exrepo update");
            Assert.True(exitCode == 0, error);
            Assert.Equal(config, runner.Read("clone/.git/exrepo/libs/lib/config"));
        }

        [Fact]
        public void ARelativeAliasIsRebasedToTheChildRoot()
        {
            CreateCloneUsingExstorage();
            // With no exstorage alias in the clone, update still copies the storage settings but
            // skips installing the filter and expanding.
            var (exitCode, output, error) = runner.Run("clone", "git", "exrepo update");
            Assert.True(exitCode == 0, error);
            Assert.Equal("local", ChildConfig("gitexternalstorage.transport"));
            Assert.DoesNotContain("Install exstorage filter", output);
            Assert.DoesNotContain("Expanding", output);
            // git config exits with 1 when the key is not set, which proves the filter was not
            // installed.
            Assert.Equal(1, runner.Run("clone", "git", "config --file .git/exrepo/libs/lib/config filter.exstorage.clean").ExitCode);

            Directory.CreateDirectory(Path.Combine(runner.Root, "clone/tools"));
            File.Copy(Stub, Path.Combine(runner.Root, "clone/tools/git-exstorage"));
            // A relative alias is read from the clone root. For the child at libs/lib it becomes
            // ../../tools/git-exstorage.
            runner.Git("clone", "config alias.exstorage !tools/git-exstorage");
            (exitCode, _, error) = runner.Run("clone", "git", "exrepo update");
            Assert.True(exitCode == 0, error);
            Assert.Equal("!../../tools/git-exstorage", ChildConfig("alias.exstorage"));
            // Once the alias is present, the filter and the hook are installed as well.
            Assert.Equal("cat", ChildConfig("filter.exstorage.clean"));
            Assert.True(File.Exists(Path.Combine(runner.Root, "clone/.git/exrepo/libs/lib/hooks/post-checkout")));
        }
    }
}
