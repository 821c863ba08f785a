/*
 * Reads and writes one git config file through git config --file, running git from the current
 * directory, so a relative path is resolved against it. Get, Set and RemoveSection each pass
 * through a single command. List and GetRegex parse git's line output into GitConfigEntry values,
 * and ListSection folds those into one GitConfigSection per section and subsection pair. Clear
 * truncates the file directly without calling git. Git failures surface as the exceptions raised
 * by GitCommandUtils.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GitExternalRepository.Repository.Git
{
	public class GitConfigCommand
	{
		public string FilePath { get; private set; }

		public GitConfigCommand(string filepath)
		{
			this.FilePath = filepath;
		}

		public void Set(string name, string value)
		{
			GitCommandUtils.GetGitOutput(".", string.Format("config  --file \"{0}\" \"{1}\" \"{2}\"", GitCommandUtils.EscapeArgument(FilePath), GitCommandUtils.EscapeArgument(name), GitCommandUtils.EscapeArgument(value)));
		}


		/// <summary>
		/// git config --get exits with status 1 when the key is absent, so a missing key raises
		/// GitRepositoryCommandFailedException instead of returning an empty string.
		/// </summary>
		public string Get(string name)
		{
			return GitCommandUtils.GetGitOutput(".", string.Format("config --file \"{0}\" --get \"{1}\"", GitCommandUtils.EscapeArgument(FilePath), GitCommandUtils.EscapeArgument(name)));
		}

		/// <summary>
		/// git exits non-zero when the section does not exist, which surfaces as
		/// GitRepositoryCommandFailedException.
		/// </summary>
		public void RemoveSection(string name)
		{
			GitCommandUtils.GetGitOutput(".", string.Format("config --file \"{0}\" --remove-section \"{1}\"", GitCommandUtils.EscapeArgument(FilePath), GitCommandUtils.EscapeArgument(name)));
		}

		public void Clear()
		{
			// Truncates the file to zero length but keeps it in place.
			File.WriteAllText(this.FilePath, string.Empty);
		}

		public string GetRegexRaw(string regex)
		{
			return GitCommandUtils.GetGitOutput(".", string.Format("config --file \"{0}\" --get-regex \"{1}\"", GitCommandUtils.EscapeArgument(this.FilePath), GitCommandUtils.EscapeArgument(regex)));
		}

		/// <summary>
		/// git runs at once, but parsing is deferred, so a malformed line throws ArgumentException
		/// only when the result is enumerated. When no key matches, git exits with status 1, which
		/// raises GitRepositoryCommandFailedException.
		/// </summary>
		public IEnumerable<GitConfigEntry> GetRegex(string regex)
		{
			string value = GetRegexRaw(regex);

			var regexWithSubsection = new Regex(@"^([^.]+)\.([^ ]+)\.([^. ]+) (.*)$");
			var regexWithoutSubsection = new Regex(@"^([^.]+)\.([^. ]+) (.*)$");

			return ParseListupString(value, regexWithSubsection, regexWithoutSubsection);
		}

		public string ListRaw()
		{
			return GitCommandUtils.GetGitOutput(".", string.Format("config --file \"{0}\" --list", GitCommandUtils.EscapeArgument(FilePath)));
		}

		public IEnumerable<GitConfigEntry> List()
		{
			string value = ListRaw();

			// --list prints "name=value" and the name cannot contain '=', so the first '=' splits
			// name from value and later ones stay in the value: exrepo.lib.url=a=b gives entry url
			// and value a=b.
			var regexWithSubsection = new Regex(@"^([^.]+)\.([^=]+)\.([^.=]+)=(.*)$");
			var regexWithoutSubsection = new Regex(@"^([^.]+)\.([^.=]+)=(.*)$");

			return ParseListupString(value, regexWithSubsection, regexWithoutSubsection);
		}

		/// <summary>
		/// Enumerates List fully, so parse errors surface here. Entries without a subsection have a
		/// null SubSection and group under keys such as "core.". When a key repeats within one
		/// section, the later line replaces the earlier value, so only the last value of a
		/// multi-valued key is kept.
		/// </summary>
		public IEnumerable<GitConfigSection> ListSection()
		{
			var configEntries = List();
			var result = new Dictionary<string, GitConfigSection>();

			foreach (var configEntry in configEntries)
			{
				string key = configEntry.Section + "." + configEntry.SubSection;
				if (!result.ContainsKey(key))
				{
					result.Add(key, new GitConfigSection() { Section = configEntry.Section, SubSection = configEntry.SubSection });
				}
				if (result[key].Entries.ContainsKey(configEntry.Entry))
				{
					result[key].Entries.Remove(configEntry.Entry);
				}
				result[key].Entries.Add(configEntry.Entry, configEntry.Value);
			}

			return result.Values;
		}

		private IEnumerable<GitConfigEntry> ParseListupString(string value, Regex regexWithSubsection, Regex regexWithoutSubsection)
		{
			// Both \r and \n split lines and empty pieces are dropped, so CRLF output and trailing
			// blank lines produce no entries. A line that matches neither pattern, such as a key
			// printed without any value, throws ArgumentException.
			return value.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
				   .Select(line =>
				   {
					   var matchWithSubsection = regexWithSubsection.Match(line);
					   if (matchWithSubsection.Success)
					   {
						   return new GitConfigEntry()
						   {
							   Section = matchWithSubsection.Groups[1].Value,
							   SubSection = matchWithSubsection.Groups[2].Value,
							   Entry = matchWithSubsection.Groups[3].Value,
							   Value = matchWithSubsection.Groups[4].Value
						   };
					   }
					   var matchWithoutSubsection = regexWithoutSubsection.Match(line);
					   if (matchWithoutSubsection.Success)
					   {
						   return new GitConfigEntry()
						   {
							   Section = matchWithoutSubsection.Groups[1].Value,
							   Entry = matchWithoutSubsection.Groups[2].Value,
							   Value = matchWithoutSubsection.Groups[3].Value
						   };
					   }

					   throw new ArgumentException();
				   });
		}
	}

	/// <summary>
	/// One parsed line; SubSection stays null for names made only of a section and a key.
	/// </summary>
	public class GitConfigEntry
	{
		public string Section { get; set; }

		public string SubSection { get; set; }

		public string Entry { get; set; }

		public string Value { get; set; }
	}

	/// <summary>
	/// Entries starts as an empty dictionary from entry name to the last value seen.
	/// </summary>
	public class GitConfigSection
	{
		public string Section { get; set; }

		public string SubSection { get; set; }

		public Dictionary<string, string> Entries { get; set; }

		public GitConfigSection()
		{
			Entries = new Dictionary<string, string>();
		}
	}

	public class GitConfigSectionEntry
	{
		public string Entry { get; set; }

		public string Value { get; set; }
	}
}
