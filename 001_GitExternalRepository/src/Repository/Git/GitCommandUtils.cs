/*
 * Runs the git executable as a child process and turns its failures into repository exceptions.
 * GetGitOutput returns the trimmed standard output, while RunGit only runs the command. Both set
 * up the environment the same way first. Both map a non-zero exit to
 * GitRepositoryCommandFailedException and a ProcessUtilityWin32Exception to
 * GitRepositoryCommandNotFoundException, and put the full argument string under Data["Detail"].
 * EscapeArgument prepares values that callers wrap in double quotes.
 */
using System.Text.RegularExpressions;
using ToolFoundation;

namespace GitExternalRepository.Repository.Git
{
	public static class GitCommandUtils
	{
		/// <summary>
		/// When true, both runners set GIT_TRACE and GIT_TRACE_SETUP in this process's environment,
		/// which child git processes inherit; nothing here clears them again.
		/// </summary>
		private static bool Verbose = false;

		public static string GetGitOutput(string workingDirectory, string options)
		{
			if (Verbose)
			{
				System.Environment.SetEnvironmentVariable("GIT_TRACE", "true");
				System.Environment.SetEnvironmentVariable("GIT_TRACE_SETUP", "true");
			}
			// A null value removes the variable. This stops an inherited GIT_WORK_TREE from
			// pointing git at the outer work tree, and the removal lasts for the rest of the
			// process.
			System.Environment.SetEnvironmentVariable("GIT_WORK_TREE", null);
			try
			{
				// Trimming drops git's trailing newline, so callers can compare the output
				// directly, as with "true".
				return ProcessUtility.GetProcessOutput("git", options, workingDirectory).Trim();
			}
			catch (ProcessUtilityExitCodeNonZeroException e)
			{
				var exception = new GitRepositoryCommandFailedException("Failed to execute git.", e);
				exception.Data.Add("Detail", string.Format("Failed to execute 'git {0}'.", options));
				throw exception;
			}
			catch (ProcessUtilityWin32Exception e)
			{
				var exception = new GitRepositoryCommandNotFoundException("Not found git.", e);
				exception.Data.Add("Detail", string.Format("Not found 'git {0}'.", options));
				throw exception;
			}
		}

		public static void RunGit(string workingDirectory, string options)
		{
			if (Verbose)
			{
				System.Environment.SetEnvironmentVariable("GIT_TRACE", "true");
				System.Environment.SetEnvironmentVariable("GIT_TRACE_SETUP", "true");
			}
			// Cleared for the same reason as in GetGitOutput.
			System.Environment.SetEnvironmentVariable("GIT_WORK_TREE", null);

			try
			{
				ProcessUtility.RunProcess("git", options, workingDirectory);
			}
			catch (ProcessUtilityExitCodeNonZeroException e)
			{
				var exception = new GitRepositoryCommandFailedException("Failed to execute git.", e);
				exception.Data.Add("Detail", string.Format("Failed to execute 'git {0}'.", options));
				throw exception;
			}
			catch (ProcessUtilityWin32Exception e)
			{
				var exception = new GitRepositoryCommandNotFoundException("Not found git.", e);
				exception.Data.Add("Detail", string.Format("Not found 'git {0}'.", options));
				throw exception;
			}
		}

		/// <summary>
		/// Backslashes are doubled before a quote and the quote is escaped, then any trailing
		/// backslashes are doubled, following the Windows rule that backslashes are literal unless
		/// they come before a quote. Example: a"b becomes a\"b, a\"b becomes a\\\"b, and C:\dir\
		/// becomes C:\dir\\ so that the caller's closing quote is not escaped. null gives an empty
		/// string, so the quoted argument becomes "".
		/// </summary>
		public static string EscapeArgument(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
			return Regex.Replace(escaped, @"(\\+)$", "$1$1");
		}
	}
}
