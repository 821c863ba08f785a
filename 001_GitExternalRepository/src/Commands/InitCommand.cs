/*
 * Implements the init command, which registers entries from the repository list into the active
 * repository list. It registers either all of them or the one whose target directory matches a
 * given path. Execute checks that exactly one of --all and a path was given and requires the
 * repository list file to exist. It then passes each selected entry to InitializeEntry. That
 * method skips target directories already in the active list and otherwise adds an active entry
 * with the same directory and URL.
 */
using GitExternalRepository.Configs;
using GitExternalRepository.Consoles;
using GitExternalRepository.Extensions;
using GitExternalRepository.Repository;
using Cyletec.Foundation.IO;
using System.IO;
using System.Linq;

namespace GitExternalRepository.Commands
{
    /// <summary>
    /// CommandFactory keys this command by the nested Parameters type, so parameters parsed into
    /// that type select InitCommand.
    /// </summary>
    [CommandDefinition(typeof(Parameters))]
    public class InitCommand : CommandBase
    {
        public class Parameters
        {
            [CommandLineOption('a', "all", Description = "Initialize all external repositories.", IsRequired = false)]
            public bool All { get; set; }

            [CommandLineValue(0, ValueName = "path", Description = "Specify an external repository directory.", IsRequired = false)]
            public string Path { get; set; }
        }

        public InitCommand() : base()
        {
        }

        public InitCommand(ConsoleBase console) : base(console)
        {
        }

        public override bool Execute(object parameters)
        {
            var initParameters = (Parameters)parameters;
            if (!IsValidParameters(initParameters))
            {
                CommandConsole.WriteLineToOut("Please see the command's help with '-h/--help' options.");
                // An invalid option combination only prints a hint and still returns true, so
                // nothing is initialized and no error is raised.
                return true;
            }

            var repositoryList = Environments.RepositoryList;
            if (!repositoryList.Exists())
            {
                throw new GitExternalRepositoryException(string.Format("The repository list '{0}' does not exist.", repositoryList.FilePath));
            }

            var entries = repositoryList.Read();
            if (initParameters.All)
            {
                foreach (var entry in entries)
                {
                    InitializeEntry(entry);
                }
            }
            else if(initParameters.Path != null)
            {
                var trimedPath = initParameters.Path.TrimSlash();

                // 指定されたパスからリポジトリリストに記載されたパスへ変換する。
                var relatedPathFromRoot = PathUtility.GetRelativePath(Environments.GitRepository.GetRepositoryRoot() + @"\", trimedPath);

                // The comparison is an exact string match on TargetDirectory, so the relative path
                // must be spelled the same way as in the list; no match throws below.
                var entry = entries.FirstOrDefault(x => x.TargetDirectory == relatedPathFromRoot);
                if (entry != null)
                {
                    InitializeEntry(entry);
                }
                else
                {
                    throw new GitExternalRepositoryException(string.Format("'{0}' does not exist in the repository list '{1}'.", relatedPathFromRoot, repositoryList.FilePath));
                }
            }

            return true;
        }

        /// <summary>
        /// True exactly when one of Path and All is set: a path with no --all is valid, and so is
        /// --all with no path, while both together or neither are invalid.
        /// </summary>
        private bool IsValidParameters(Parameters parameters)
        {
            if (parameters.Path != null && !parameters.All)
            {
                return true;
            }
            else if (parameters.Path == null && parameters.All)
            {
                return true;
            }
            return false;
        }

        private void InitializeEntry(RepositoryListEntry entry)
        {
            var activeRepositoryList = Environments.ActiveRepositoryList;

            CommandConsole.WriteLineToOut("Initialize '{0}'.", entry.TargetDirectory);

            // The active list is read again on each call, so entries added earlier in the same
            // --all loop are seen, and a repeated target directory is reported and skipped rather
            // than added twice.
            if (activeRepositoryList.Read().Any(x => x.TargetDirectory == entry.TargetDirectory))
            {
                CommandConsole.WriteLineToOut("'{0}' is already initialized.", entry.TargetDirectory);
                return;
            }

            CommandConsole.WriteLineToOut("Registering with the acitve repository list '{0}'.", activeRepositoryList.FilePath);
            // Only the target directory and URL are stored; the revision and other repository list
            // fields stay in the repository list.
            activeRepositoryList.Add(new ActiveRepositoryListEntry
            {
                TargetDirectory = entry.TargetDirectory,
                Url = entry.Url,
            });
            CommandConsole.WriteLineToOut("Done.");
        }
    }
}
