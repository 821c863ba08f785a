/*
 * Implements the update command. For each initialized entry, it clones or checks out the revision
 * recorded in the repository list, and when the entry asks for exstorage it sets that up from the
 * parent Git repository. Execute reads the active list and the repository list, treating the
 * repository list as empty when its file is absent. With no path it updates every active entry in
 * parallel, limited by --jobs. With a path it updates only that entry, after checking that it is
 * both listed and active. UpdateEntry clones or checks out depending on whether the target is a
 * repository root, and with --force it first deletes whatever blocks a clone.
 */
using GitExternalRepository.Configs;
using GitExternalRepository.Consoles;
using GitExternalRepository.Exstorage;
using GitExternalRepository.Extensions;
using GitExternalRepository.Repository;
using Cyletec.Foundation.IO;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace GitExternalRepository.Commands
{
    [CommandDefinition(typeof(Parameters))]
    public class UpdateCommand : CommandBase
    {
        public class Parameters
        {
            [CommandLineOption('f', "force", Description = "Throw away local changes and update the repository to the revision.", IsRequired = false)]
            public bool Force { get; set; }

            [CommandLineValue(0, ValueName = "path", Description = "Specify an external repository directory.", IsRequired = false)]
            public string Path { get; set; }

            [CommandLineOption('j', "jobs", Description = "Specifies the number of jobs to run simultaneously.", IsRequired = false)]
            public int Jobs { get; set; }
        }

        public UpdateCommand() : base()
        {
        }

        public UpdateCommand(ConsoleBase console) : base(console)
        {
        }

        public override bool Execute(object parameters)
        {
            var updateParameters = (Parameters)parameters;

            var activeRepositoryList = Environments.ActiveRepositoryList;
            var activeEntries = activeRepositoryList.Read();

            var repositoryList = Environments.RepositoryList;
            // With no repository list file, every active entry later falls into the informational
            // branch instead of failing.
            var entries = repositoryList.Exists() ? repositoryList.Read() : new List<RepositoryListEntry>();

            if (updateParameters.Path == null)
            {
                var exceptions = new ConcurrentQueue<Exception>();
                // A Jobs value of 0, which is the default when the option is absent, or any
                // negative value falls back to 1; for example, -j 4 lets up to four entries update
                // at once.
                var options = new ParallelOptions { MaxDegreeOfParallelism = (updateParameters.Jobs > 0 ? updateParameters.Jobs : 1) };
                Parallel.ForEach(activeEntries, options, e =>
                {
                    try
                    {
                        // An active entry with no match in the repository list is only reported;
                        // it is neither updated nor removed from the active list.
                        var entry = entries.FirstOrDefault(x => x.TargetDirectory == e.TargetDirectory);
                        if (entry != null)
                        {
                            UpdateEntry(entry, updateParameters.Force);
                        }
                        else
                        {
                            // With several jobs, lines written by different entries can interleave
                            // on the console.
                            CommandConsole.WriteLineToOut(string.Format("Info: '{0}' does not currently exist in the repository list '{1}'.", e.TargetDirectory, repositoryList.FilePath));
                        }
                    }
                    catch (Exception ex)
                    {
                        // With more than one job, failures are queued so the other entries keep
                        // updating, and all errors are raised together afterwards. With one job,
                        // the first error is rethrown, which Parallel.ForEach wraps in its own
                        // AggregateException.
                        if (options.MaxDegreeOfParallelism > 1)
                        {
                            exceptions.Enqueue(ex);
                        }
                        else
                        {
                            throw;
                        }
                    }
                });

                // ConcurrentQueue is used because several iterations may enqueue at the same time.
                if (exceptions.Count > 0)
                {
                    throw new AggregateException(exceptions);
                }
            }
            else
            {
                var trimedPath = updateParameters.Path.TrimSlash();

                // 指定されたパスからリポジトリリストに記載されたパスへ変換する。
                var relatedPathFromRoot = PathUtility.GetRelativePath(Environments.GitRepository.GetRepositoryRoot() + @"\", trimedPath);

                var entry = entries.FirstOrDefault(x => x.TargetDirectory == relatedPathFromRoot);
                if (entry != null)
                {
                    // Being listed is not enough here: the entry must also be in the active list,
                    // that is, initialized.
                    if (activeEntries.Any(x => x.TargetDirectory == relatedPathFromRoot))
                    {
                        UpdateEntry(entry, updateParameters.Force);
                    }
                    else
                    {
                        throw new GitExternalRepositoryException(string.Format("'{0}' is not initialized.", relatedPathFromRoot));
                    }
                }
                else
                {
                    throw new GitExternalRepositoryException(string.Format("'{0}' does not exist in the repository list '{1}'.", relatedPathFromRoot, repositoryList.FilePath));
                }
            }

            return true;
        }

        private void UpdateEntry(RepositoryListEntry entry, bool force)
        {
            var url = entry.Url;
            // The working tree is the Git repository root joined with the entry's relative target
            // directory.
            var targetDirectoryPath = PathUtility.Combine(Environments.GitRepository.GetRepositoryRoot(), entry.TargetDirectory);
            var revision = entry.Revision;
            var directory = entry.TargetDirectory;
            var useExstorage = entry.UseExstorage;

            var repository = Environments.RepositoryFactory.Create(entry.RepositoryType, targetDirectoryPath);

            CommandConsole.WriteLineToOut("Update '{0}'.", directory);

            // A clone happens when the directory is missing or is not itself a repository root;
            // otherwise the existing checkout is moved to the revision.
            if (!Directory.Exists(targetDirectoryPath) || !repository.IsRepositoryRoot())
            {
                // The meta directory sits under the module directory at the same relative path,
                // and it is used only when the repository type can separate its metadata.
                var metaDirectoryPath = PathUtility.Combine(Environments.GetModuleDirectoryPath(), directory);

                CommandConsole.WriteLineToOut("Cloning '{0}' of '{1}'.", revision, url);
                if (force)
                {
                    if (repository.CanSeparateMetaDirectory())
                    {
                        var metaRepository = Environments.RepositoryFactory.Create(entry.RepositoryType, metaDirectoryPath);
                        // With --force, a path at the meta location that is not a valid meta
                        // directory is deleted so the clone can recreate it, while a valid one is
                        // kept.
                        if (Directory.Exists(metaDirectoryPath) && !metaRepository.IsMetaDirectory())
                        {
                            Directory.Delete(metaDirectoryPath, true);
                        }
                    }

                    // Whatever occupies the target path, whether a directory or a file, is removed
                    // so the clone starts from an empty location.
                    if (Directory.Exists(targetDirectoryPath))
                    {
                        Directory.Delete(targetDirectoryPath, true);
                    }
                    else if (File.Exists(targetDirectoryPath))
                    {
                        File.Delete(targetDirectoryPath);
                    }
                }

                try
                {
                    if (repository.CanSeparateMetaDirectory())
                    {
                        repository.Clone(url, revision, metaDirectoryPath);
                    }
                    else
                    {
                        repository.Clone(url, revision);
                    }
                }
                catch (RepositoryOperationFailedException ex)
                {
                    // Clone failures are rethrown as GitExternalRepositoryException with the
                    // revision, URL and directory, keeping the original as the inner exception.
                    throw new GitExternalRepositoryException(string.Format("Failed to clone '{0}' of '{1}' into '{2}'", revision, url, directory), ex);
                }
            }
            else
            {
                CommandConsole.WriteLineToOut("Checkouting the revision '{0}' of '{1}'.", revision, url);
                try
                {
                    // The force flag is passed through, which per the option's description throws
                    // away local changes.
                    repository.Checkout(revision, force);
                }
                catch (RepositoryOperationFailedException ex)
                {
                    throw new GitExternalRepositoryException(string.Format("Failed to clone the revision '{0}' of {1} into '{2}'", revision, url, directory), ex);
                }
            }

            if (useExstorage)
            {
                var manager = new ExstorageManager();

                try
                {
                    CommandConsole.WriteLineToOut("Install exstorage alias from the parent repository.");
                    // The alias install and the settings copy both always run. The filter and hook
                    // are installed only when the alias was installed.
                    var isInstalled = manager.InstallAliasFromParent(repository, Environments.GitRepository);
                    CommandConsole.WriteLineToOut("Copy exstorage settings from the parent repository.");
                    var isCopied = manager.CopyExstorageSettingsFromParent(directory, repository, Environments.GitRepository);
                    if (isInstalled)
                    {
                        CommandConsole.WriteLineToOut("Install exstorage filter if the parent repository has.");
                        manager.InstallFilterIfParentHas(repository, Environments.GitRepository);
                        CommandConsole.WriteLineToOut("Install exstorage hook script.");
                        manager.InstallHookScript(repository);
                    }
                    // Both operands are already-computed booleans, so & acts like &&: files are
                    // expanded only when the alias was installed and the settings were copied.
                    if (isInstalled & isCopied)
                    {
                        CommandConsole.WriteLineToOut("Expanding exstorage files.");
                        var result = manager.Expand(repository);
                        CommandConsole.WriteLineToOut("{0}\n", result);
                    }
                }
                catch (ExstorageManagerOperationFailedException ex)
                {
                    // The exception is rewrapped with the entry's directory so the message shows
                    // which repository failed.
                    throw new ExstorageManagerOperationFailedException(string.Format("Failed to setup to use exstorage in '{0}'", directory), ex);
                }
            }
        }
    }
}
