/*
 * Runs git exrepo against a Subversion repository created with svnadmin and svn, checking add,
 * update and how the recorded revision is read. Each test starts from CreateParentWithSvnEntry,
 * which imports a trunk containing s.txt and adds it to a fresh parent repository at libs/s. The
 * runner's directory is deleted on Dispose.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class SvnRepositoryTests : IDisposable
    {
        private readonly ProgramRunner runner = new ProgramRunner();

        public void Dispose()
        {
            runner.Dispose();
        }

        private void Run(string directory, string command, string arguments)
        {
            var (exitCode, output, error) = runner.Run(directory, command, arguments);
            // Unlike runner.Git, this helper accepts any command and discards the output once the
            // command succeeds.
            Assert.True(exitCode == 0, $"{command} {arguments}: {output}{error}");
        }

        /// <summary>
        /// An svn repository with s.txt in its trunk, and a parent git repository with trunk added
        /// at libs/s.
        /// </summary>
        private void CreateParentWithSvnEntry()
        {
            Run(".", "svnadmin", "create repo");
            Directory.CreateDirectory(Path.Combine(runner.Root, "import/trunk"));
            File.WriteAllText(Path.Combine(runner.Root, "import/trunk/s.txt"), "s1");
            // Importing into the empty repository creates revision 1, which add later records as
            // /trunk:1.
            Run(".", "svn", $"import -q -m first import {runner.Url("repo")}");
            runner.Git(".", "init -q parent");
            Run("parent", "git", $"exrepo add svn {runner.Url("repo/trunk")} libs/s");
        }

        [Fact]
        public void AddChecksOutTrunkAndRecordsItsRevision()
        {
            CreateParentWithSvnEntry();
            Assert.Equal("s1", runner.Read("parent/libs/s/s.txt"));
            Assert.True(Directory.Exists(Path.Combine(runner.Root, "parent/libs/s/.svn")));
            // An svn entry is checked out in place with its own .svn directory, and nothing is
            // kept under the parent's .git/exrepo.
            Assert.False(Directory.Exists(Path.Combine(runner.Root, "parent/.git/exrepo")));
            // The recorded url is the repository root; the trunk path moves into the revision as
            // the directory, a colon and the revision number.
            Assert.Equal(
                $"exrepo.libs/s.path libs/s\nexrepo.libs/s.url {runner.Url("repo")}\nexrepo.libs/s.revision /trunk:1\nexrepo.libs/s.type svn\nexrepo.libs/s.use-exstorage false",
                runner.Git("parent", "config --file .gitexrepo --get-regexp exrepo"));
        }

        [Fact]
        public void UpdateSwitchesToTheRecordedRevision()
        {
            CreateParentWithSvnEntry();
            runner.Git("parent", "add .gitexrepo");
            runner.Git("parent", "commit -q -m exrepo");
            runner.Git(".", "clone -q parent clone");
            Run("clone", "git", "exrepo init libs/s");
            Run("clone", "git", "exrepo update");
            Assert.Equal("s1", runner.Read("clone/libs/s/s.txt"));

            Run(".", "svn", $"checkout -q {runner.Url("repo/trunk")} wc");
            File.WriteAllText(Path.Combine(runner.Root, "wc/s.txt"), "s2");
            // This commit from a separate working copy creates revision 2, which the clone's
            // .gitexrepo is then pointed at.
            Run("wc", "svn", "commit -q -m second");
            runner.Git("clone", "config --file .gitexrepo exrepo.libs/s.revision /trunk:2");
            Run("clone", "git", "exrepo update libs/s");
            Assert.Equal("s2", runner.Read("clone/libs/s/s.txt"));

            File.WriteAllText(Path.Combine(runner.Root, "clone/libs/s/s.txt"), "local");
            // With -f, the local edit is replaced by the recorded revision's content.
            Run("clone", "git", "exrepo update -f libs/s");
            Assert.Equal("s2", runner.Read("clone/libs/s/s.txt"));
        }

        [Fact]
        public void RevisionThatIsNotDirectoryAndNumberIsAnError()
        {
            CreateParentWithSvnEntry();
            // "trunk" has no colon and number, so update fails before checking anything out.
            runner.Git("parent", "config --file .gitexrepo exrepo.libs/s.revision trunk");
            var (exitCode, _, error) = runner.Run("parent", "git", "exrepo update libs/s");
            Assert.Equal(1, exitCode);
            Assert.StartsWith("Error : Failed to clone the revision 'trunk' of ", error);
        }
    }
}
