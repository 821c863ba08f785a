/*
 * Carries out the RepositoryBase operations for a Subversion working copy at a fixed directory by
 * running the svn, svnadmin and svnversion command-line tools. Revisions pass in and out as
 * "path:number" strings, where path is the checkout directory relative to the repository root URL.
 * ParseRevisionString splits these strings for clone and switch, and GetRevisionString builds them
 * from svn info or svnversion output. The repository root, root URL and checkout URL are each read
 * by running "svn info --xml" again, so a single query can start several svn processes. Operations
 * with no svn counterpart throw NotImplementedException.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;

namespace GitExternalRepository.Repository.Svn
{
    [RepositoryDefinition(RepositoryType.Svn)]
    public class SvnRepositoryCommand : SvnRepositoryBase
    {
        /// <summary>
        /// Matches svnversion output for a single revision, such as "1234" or "1234M" with
        /// modified, switched or partial flags; group 1 holds the number.
        /// </summary>
        private static readonly Regex SvnVersionPatternRegex = new Regex(@"^([0-9]+)[MSP]*$");
        /// <summary>
        /// Matches mixed-revision output such as "1200:1234M"; group 2 holds the highest revision.
        /// </summary>
        private static readonly Regex SvnVersionPatternMixedRegex = new Regex(@"^([0-9]+):([0-9]+)[MSP]*$");
        /// <summary>
        /// The greedy first group takes everything up to the last colon, so "/trunk:42" gives
        /// "/trunk" and "42", and a path that contains colons still splits at the revision.
        /// </summary>
        private static readonly Regex RevisionPatternRegex = new Regex(@"^(.*):([0-9]+)$");

        /// <summary>
        /// Parsed form of a "path:number" revision string.
        /// </summary>
        private struct RevisionInfo
        {
            public string DirectoryPath;
            public string Revision;
        }

        /// <summary>
        /// Working copy directory: queries run inside it, and Init and Clone create it.
        /// </summary>
        private string workingDirectory;

        public SvnRepositoryCommand(string workingDirectory)
        {
            this.workingDirectory = workingDirectory;
        }

        public override void Init()
        {
            // Creates a repository, not a working copy, at workingDirectory through svnadmin,
            // running from the current directory.
            SvnCommandUtils.RunSvnAdmin(".", $"create \"{this.workingDirectory}\"");
        }

        public override bool CanSeparateMetaDirectory()
        {
            return false;
        }

        public override void Clone(string url, string revision)
        {
            // A revision not in "path:number" form throws SvnRepositoryCommandFailedException
            // before any checkout runs.
            RevisionInfo revisionInfo = this.ParseRevisionString(revision);
            // Appends the directory part to url after a slash; the result is then checked out at
            // the numeric revision into workingDirectory.
            string svnCheckoutUrl = $"{url}/{ revisionInfo.DirectoryPath}";
            SvnCommandUtils.RunSvn(".", $"checkout --non-interactive --revision {revisionInfo.Revision} -- \"{EscapeArgument(svnCheckoutUrl)}\" \"{EscapeArgument(this.workingDirectory)}\"");
        }

        public override void Clone(string url, string revision, string gitDirectory)
        {
            throw new NotImplementedException();
        }

        public override void Clone(string url, CloneCheckoutOption cloneCheckoutOption)
        {
            // Only cloning with a checkout is supported; it checks out the head of url.
            if (cloneCheckoutOption == CloneCheckoutOption.None)
            {
                throw new NotImplementedException();
            }

            SvnCommandUtils.RunSvn(".", $"checkout --non-interactive -- \"{EscapeArgument(url)}\" \"{EscapeArgument(this.workingDirectory)}\"");
        }

        public override void Clone(string url, CloneCheckoutOption cloneCheckoutOption, string gitDirectory)
        {
            throw new NotImplementedException();
        }

        public override void Open()
        {
        }

        public override string GetMetaDirectory()
        {
            // Uses the root's .svn folder even when workingDirectory is a subfolder of the working
            // copy.
            return PathUtility.Combine(this.GetRepositoryRoot(), ".svn");
        }

        public override string GetRepositoryRoot()
        {
            // The wcroot-abspath element of svn info's XML holds the local working copy root.
            string output = SvnCommandUtils.GetSvnOutput(this.workingDirectory, $"info --non-interactive --xml");

            return XDocument.Parse(output).XPathSelectElement("//wcroot-abspath").Value;
        }

        public override string GetRepositoryRootUrl()
        {
            string output = SvnCommandUtils.GetSvnOutput(this.workingDirectory, $"info --non-interactive --xml");

            // The root element holds the repository root URL.
            return XDocument.Parse(output).XPathSelectElement("//root").Value;
        }

        public override bool IsInsideRepository()
        {
            // svn info fails outside a working copy; only that failure, reported as
            // SvnRepositoryCommandFailedException, becomes false, and any other exception
            // propagates.
            try
            {
                SvnCommandUtils.GetSvnOutput(this.workingDirectory, $"info --non-interactive");
                return true;
            }
            catch (SvnRepositoryCommandFailedException)
            {
                return false;
            }
        }

        public override bool IsRepositoryRoot()
        {
            // Checks for a .svn folder first, then runs svn twice; a subfolder of a working copy
            // returns false because its reported root differs.
            return Directory.Exists(Path.Combine(this.workingDirectory, ".svn")) && this.IsInsideRepository() && PathUtility.AreSame(this.GetRepositoryRoot(), this.workingDirectory);
        }

        public override string GetConfig(string name)
        {
            throw new NotImplementedException();
        }

        public override void SetConfig(string name, string value)
        {
            throw new NotImplementedException();
        }

        public override string GetRevision(string reference)
        {
            // The reference goes straight to svn's --revision, for example HEAD or a number; the
            // result pairs that revision with the current checkout directory.
            string output = SvnCommandUtils.GetSvnOutput(this.workingDirectory, $"info --non-interactive --revision \"{EscapeArgument(reference)}\" --xml");

            RevisionInfo revisionInfo = new RevisionInfo
            {
                DirectoryPath = this.GetCheckoutDirectoryPath(),
                Revision = XDocument.Parse(output).XPathSelectElement("//entry").Attribute("revision").Value
            };

            return this.GetRevisionString(revisionInfo);
        }

        public override string GetHeadRevision()
        {
            // svnversion summarises the working copy's revisions, and ParseSvnVersionString
            // reduces the summary to one number.
            string output = SvnCommandUtils.GetSvnVersionOutput(this.workingDirectory, "--no-newline");

            RevisionInfo revisionInfo = new RevisionInfo
            {
                DirectoryPath = this.GetCheckoutDirectoryPath(),
                Revision = this.ParseSvnVersionString(output)
            };

            return this.GetRevisionString(revisionInfo);
        }

        public override void Add(string filepath)
        {
            SvnCommandUtils.RunSvn(this.workingDirectory, $"add --non-interactive \"{EscapeArgument(filepath)}\"");
        }

        public override void Commit(string message)
        {
            SvnCommandUtils.RunSvn(this.workingDirectory, $"commit --non-interactive -m \"{EscapeArgument(message)}\"");
        }

        public override void Checkout(string revision, bool force)
        {
            RevisionInfo revisionInfo = this.ParseRevisionString(revision);
            // With force, local changes are reverted recursively before the switch, and the switch
            // also gets --force.
            string option = string.Empty;
            if (force)
            {
                option = "--force";
                SvnCommandUtils.RunSvn(this.workingDirectory, $"revert --recursive .");
            }

            // The "^" prefix makes the path relative to the repository root URL, so a directory
            // such as "/trunk" from the revision string resolves against the root.
            SvnCommandUtils.RunSvn(this.workingDirectory, $"switch --non-interactive \"^{EscapeArgument(revisionInfo.DirectoryPath)}\" --revision \"{revisionInfo.Revision}\" {option}");
        }

        public override void Clean()
        {
            // svn status --no-ignore marks ignored entries "I" and unversioned entries "?"; the
            // status letter is dropped, the rest is trimmed and joined to workingDirectory, and
            // each path is deleted as a file or as a whole directory tree.
            foreach (var filePath in SvnCommandUtils.GetSvnOutput(this.workingDirectory, $"status --non-interactive --no-ignore").Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList().Where(x => x.StartsWith("I") || x.StartsWith("?")).Select(x => PathUtility.Combine(this.workingDirectory, x.Substring(1).Trim())))
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                else if (Directory.Exists(filePath))
                {
                    Directory.Delete(filePath, true);
                }
            }
        }

        public override System.Collections.Generic.IEnumerable<string> GetHeadTree()
        {
            // Lists recursively at the head revision number; entries ending in "/" are directories
            // and are dropped, so only file paths are returned.
            RevisionInfo revisionInfo = this.ParseRevisionString(this.GetHeadRevision());

            return SvnCommandUtils.GetSvnOutput(this.workingDirectory, $"list --non-interactive -R -r {revisionInfo.Revision}").Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList().Where(x => !x.EndsWith("/"));
        }

        public override bool IsMetaDirectory()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Escapes only double quotes for the quoted command-line arguments; null gives null.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            return value?.Replace("\"", "\\\"");
        }

        private string GetRepositoryCheckoutUrl()
        {
            string output = SvnCommandUtils.GetSvnOutput(this.workingDirectory, $"info --non-interactive --xml");

            // The url element holds the URL that the working copy was checked out from.
            return XDocument.Parse(output).XPathSelectElement("//url").Value;
        }

        private string GetCheckoutDirectoryPath()
        {
            string rootUrl = this.GetRepositoryRootUrl();
            string checkoutUrl = this.GetRepositoryCheckoutUrl();

            string checkoutDirectory = checkoutUrl.Replace(rootUrl, string.Empty);

            if (checkoutDirectory == string.Empty)
            {
                return "/";
            }

            return checkoutDirectory;
        }

        private string ParseSvnVersionString(string versionString)
        {
            // Tries the single-revision form first: "1234M" gives "1234".
            Match patternMatch = SvnVersionPatternRegex.Match(versionString);
            if (patternMatch.Success)
            {
                return patternMatch.Groups[1].Value;
            }

            // Mixed form: "1200:1234M" gives "1234"; any other output throws.
            Match mixedPatternMatch = SvnVersionPatternMixedRegex.Match(versionString);
            if (mixedPatternMatch.Success)
            {
                return mixedPatternMatch.Groups[2].Value;
            }

            throw new SvnRepositoryCommandFailedException($"'{versionString}' is invalid svn version format.");
        }

        private RevisionInfo ParseRevisionString(string revisionString)
        {
            Match match = RevisionPatternRegex.Match(revisionString);

            if (match.Success)
            {
                // "/trunk:42" becomes DirectoryPath "/trunk" and Revision "42".
                return new RevisionInfo
                {
                    DirectoryPath = match.Groups[1].Value,
                    Revision = match.Groups[2].Value,
                };
            }
            else
            {
                throw new SvnRepositoryCommandFailedException($"'{revisionString}' is invalid svn format.");
            }
        }

        private string GetRevisionString(RevisionInfo revisionInfo)
        {
            // Inverse of ParseRevisionString: "/trunk" and "42" give "/trunk:42".
            return $"{revisionInfo.DirectoryPath}:{revisionInfo.Revision}";
        }
    }
}
