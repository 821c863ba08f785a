/*
 * Performs repository operations by running git for a fixed work directory. Init and the Clone
 * overloads run git from the current directory and pass the work directory as the target path.
 * Every other operation runs git inside the work directory. Checkout first fetches from origin
 * when the revision is missing locally, and the Clone overloads that take a revision rely on this:
 * they clone without checkout and then call it. Cloning with a separate meta directory links the
 * work tree to it through a .git file and core.worktree, and can reuse a meta directory that
 * already exists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ToolFoundation;

namespace GitExternalRepository.Repository.Git
{
	[RepositoryDefinition(RepositoryType.Git)]
	public class GitRepositoryCommand : GitRepositoryBase
	{
		/// <summary>
		/// Matches one ls-tree -l record: mode, type, object, space-padded size, then a tab and the
		/// path in group 5.
		/// </summary>
		private static readonly Regex LsTreeLineRegEx = new Regex(@"^(\S*) +(\S*) +(\S*) +(\S*)\t(.*)");

		/// <summary>
		/// Target path for Init and Clone, and the directory git runs in for all other calls.
		/// </summary>
		private string workingDirectory;

		public GitRepositoryCommand(string workingDirectory)
		{
			this.workingDirectory = workingDirectory;
		}

		public override void Init()
		{
			GitCommandUtils.RunGit(".", string.Format("init \"{0}\"", GitCommandUtils.EscapeArgument(workingDirectory)));
		}

		public override bool CanSeparateMetaDirectory()
		{
			return true;
		}

		/// <summary>
		/// Clones without checkout, then lets Checkout fetch if needed and check the revision out
		/// without force.
		/// </summary>
		public override void Clone(string url, string revision)
		{
			Clone(url, CloneCheckoutOption.None);
			Checkout(revision, false);
		}

		public override void Clone(string url, string revision, string gitDirectory)
		{
			Clone(url, CloneCheckoutOption.None, gitDirectory);
			Checkout(revision, false);
		}

		public override void Clone(string url, CloneCheckoutOption cloneCheckoutOption)
		{
			string checkoutOption = string.Empty;
			if (cloneCheckoutOption == CloneCheckoutOption.None)
			{
				checkoutOption = "--no-checkout";
			}
			// The -- keeps a url that starts with a dash from being read as an option. For any
			// option other than None no flag is added, so git does its default checkout.
			GitCommandUtils.RunGit(".", string.Format("clone {1} -- \"{0}\" \"{2}\"", GitCommandUtils.EscapeArgument(url), checkoutOption, GitCommandUtils.EscapeArgument(this.workingDirectory)));
		}

		public override void Clone(string url, CloneCheckoutOption cloneCheckoutOption, string gitDirectory)
		{
			// Path.GetDirectoryName returns an empty string for a bare name, so for meta no parent
			// directory is created.
			string gitParent = Path.GetDirectoryName(gitDirectory);

			if (gitParent != string.Empty && !Directory.Exists(gitParent))
			{
				Directory.CreateDirectory(gitParent);
			}

			string checkoutOption = string.Empty;
			if (cloneCheckoutOption == CloneCheckoutOption.None)
			{
				checkoutOption = "--no-checkout";
			}

			// An existing meta directory is reused without cloning: only the work tree directory
			// is created and the old index file is deleted. File.Delete does nothing when there is
			// no index file.
			if (Directory.Exists(gitDirectory))
			{
				Directory.CreateDirectory(this.workingDirectory);
				File.Delete(Path.Combine(gitDirectory, "index"));
			}
			else
			{
				GitCommandUtils.RunGit(".", string.Format("clone --separate-git-dir \"{1}\" {2} -- \"{0}\" \"{3}\"", GitCommandUtils.EscapeArgument(url), GitCommandUtils.EscapeArgument(gitDirectory), checkoutOption, GitCommandUtils.EscapeArgument(this.workingDirectory)));
			}

			// In both branches the .git file is replaced by a gitdir link relative to the work
			// tree; in the reuse branch this link is the only tie to the meta directory.
			var dotGitPath = PathUtility.Combine(this.workingDirectory, ".git");
			var relativeGitDirectoryPath = PathUtility.GetRelativePath(this.workingDirectory + @"\", gitDirectory);
			File.Delete(dotGitPath);
			File.WriteAllText(dotGitPath, string.Format("gitdir: {0}", relativeGitDirectoryPath));

			// SetConfig runs git inside the work tree, so it has to come after the .git file is
			// written in order to reach the meta directory's config; core.worktree is stored
			// relative to the meta directory.
			string relativePath = PathUtility.GetRelativePath(gitDirectory + @"\", this.workingDirectory);
			SetConfig("core.worktree", relativePath);
		}

		public override void Open()
		{
		}

		/// <summary>
		/// When the git directory holds a commondir file, as a linked worktree's does, its first
		/// line is appended to reach the shared directory, e.g. .git/worktrees/x plus ../.. gives
		/// .git/worktrees/x/../..; otherwise the rev-parse result is returned unchanged.
		/// </summary>
		public override string GetMetaDirectory()
		{

			string gitDirectory = GitCommandUtils.GetGitOutput(workingDirectory, "rev-parse --git-dir");
			try
			{
				using (var r = File.OpenText(gitDirectory + "/commondir"))
				{
					gitDirectory = gitDirectory + "/" + r.ReadLine();
				}
			}
			catch (FileNotFoundException)
			{
			}
			return gitDirectory;
		}

		public override string GetRepositoryRoot()
		{
			return GitCommandUtils.GetGitOutput(workingDirectory, "rev-parse --show-toplevel");
		}

		/// <summary>
		/// Throws GitRepositoryCommandFailedException when origin has no url, because config --get
		/// exits non-zero.
		/// </summary>
		public override string GetRepositoryRootUrl()
		{
			return this.GetConfig("remote.origin.url");
		}

		/// <summary>
		/// Only a failed git command counts as outside; GitRepositoryCommandNotFoundException still
		/// propagates.
		/// </summary>
		public override bool IsInsideRepository()
		{
			try
			{
				return GitCommandUtils.GetGitOutput(workingDirectory, "rev-parse --is-inside-work-tree") == "true";
			}
			catch (GitRepositoryCommandFailedException)
			{
				return false;
			}
		}

		public override bool IsRepositoryRoot()
		{
			// The file check runs first and && short-circuits, so git is started only when .git
			// exists as a file or a directory.
			string dotGitPath = Path.Combine(workingDirectory, ".git");
			return (File.Exists(dotGitPath) || Directory.Exists(dotGitPath)) &&
				this.IsInsideRepository() &&
				PathUtility.AreSame(this.GetRepositoryRoot(), this.workingDirectory);
		}

		public override string GetConfig(string name)
		{
			return GitCommandUtils.GetGitOutput(workingDirectory, string.Format("config --get \"{0}\"", GitCommandUtils.EscapeArgument(name)));
		}

		public override void SetConfig(string name, string value)
		{
			GitCommandUtils.RunGit(workingDirectory, string.Format("config \"{0}\" \"{1}\"", GitCommandUtils.EscapeArgument(name), GitCommandUtils.EscapeArgument(value)));
		}

		public override string GetRevision(string reference)
		{
			return GitCommandUtils.GetGitOutput(workingDirectory, string.Format("rev-parse \"{0}\"", GitCommandUtils.EscapeArgument(reference)));
		}

		public override string GetHeadRevision()
		{
			return this.GetRevision("HEAD");
		}

		public override void Add(string filepath)
		{
			GitCommandUtils.RunGit(workingDirectory, string.Format("add \"{0}\"", GitCommandUtils.EscapeArgument(filepath)));
		}

		public override void Commit(string message)
		{
			GitCommandUtils.RunGit(workingDirectory, string.Format("commit -m \"{0}\"", GitCommandUtils.EscapeArgument(message)));
		}

		/// <summary>
		/// cat-file -e is checked first so that origin is fetched only when the revision is missing
		/// locally; if it is still missing after the fetch, checkout raises
		/// GitRepositoryCommandFailedException.
		/// </summary>
		public override void Checkout(string revision, bool force)
		{
			if (!IsRevisionContained(revision))
			{
				Fetch();
			}

			string forceOption = string.Empty;
			if (force)
			{
				forceOption = "--force";
			}

			GitCommandUtils.RunGit(workingDirectory, string.Format("checkout \"{1}\" {2}", workingDirectory, GitCommandUtils.EscapeArgument(revision), forceOption));
		}

		public override void Clean()
		{
			// -x also removes ignored files, -d removes directories, and the doubled -f removes
			// untracked nested repositories too.
			GitCommandUtils.RunGit(this.workingDirectory, "clean -xdff");
		}

		/// <summary>
		/// -z ends records with NUL and leaves paths unquoted, and -r lists files in every
		/// subdirectory. git runs at once, parsing happens on enumeration, and records the regex
		/// rejects are dropped. Example: 100644 blob abc123     120&lt;TAB&gt;src/a.cs yields
		/// src/a.cs.
		/// </summary>
		public override IEnumerable<string> GetHeadTree()
		{
			return GitCommandUtils.GetGitOutput(this.workingDirectory, "ls-tree -lz -r HEAD")
				.Split(new char[] { '\0' }, System.StringSplitOptions.RemoveEmptyEntries)
				.Select(x =>
				{
					Match match = LsTreeLineRegEx.Match(x);
					if (match.Success)
					{
						return match.Groups[5].Value;
					}
					else
					{
						return null;
					}
				})
				.Where(x => x != null);
		}

		/// <summary>
		/// rev-parse --resolve-git-dir . succeeds only when the work directory is itself a git
		/// directory; a failed command yields false.
		/// </summary>
		public override bool IsMetaDirectory()
		{
			try
			{
				return GitCommandUtils.GetGitOutput(this.workingDirectory, "rev-parse --resolve-git-dir .").Length > 0;
			}
			catch (GitRepositoryCommandFailedException)
			{
				return false;
			}
		}

		/// <summary>
		/// cat-file -e prints nothing and reports whether the object exists through its exit status
		/// alone, which GetGitOutput turns into an exception on absence.
		/// </summary>
		private bool IsRevisionContained(string revision)
		{
			try
			{
				GitCommandUtils.GetGitOutput(this.workingDirectory, string.Format("cat-file -e \"{0}\"", GitCommandUtils.EscapeArgument(revision)));
				return true;
			}
			catch (GitRepositoryCommandFailedException)
			{
				return false;
			}
		}

		private void Fetch()
		{
			GitCommandUtils.RunGit(this.workingDirectory, "fetch origin");
		}
	}
}
