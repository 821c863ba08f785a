/*
 * Adds an external repository to the current Git working tree by cloning it and recording it in
 * the repository lists. Execute unpacks the parsed command-line values and hands them to
 * AddRepository. AddRepository turns the target path into a path relative to the Git repository
 * root. It stops early if that relative path is already listed; otherwise it clones, then
 * registers the clone in the repository list and the active repository list, in that order.
 */
using System;
using System.Linq;
using Cyletec.Foundation.IO;
using GitExternalRepository.Configs;
using GitExternalRepository.Repository;
using GitExternalRepository.Consoles;

namespace GitExternalRepository.Commands
{
  [CommandDefinition(typeof(Parameters))]
  public class AddCommand : CommandBase
  {
    /// <summary>
    /// Bound from the command line by position: type, then url, then path, with the exstorage flag
    /// as an optional named option.
    /// </summary>
    public class Parameters
    {
      [CommandLineValue(0, ValueName = "type", Description = "Specify a repository type ('git' or 'svn')", ConverterName = "TypeConverter")]
      public RepositoryType Type { get; set; }

      [CommandLineValue(1, ValueName = "url", Description = "Specify a repository url")]
      public string Url { get; set; }

      [CommandLineValue(2, ValueName = "path", Description = "Specify a target directory")]
      public string Path { get; set; }

      [CommandLineOption("use_exstorage", ValueName = "use_exstorage", Description = "Specify if use exstorage in a repository", IsRequired = false)]
      public bool UseExstorage { get; set; }

      /// <summary>
      /// Named by ConverterName on Type; Enum.Parse ignores case, so "git" yields the member name
      /// "Git", and an unknown value makes Enum.Parse throw.
      /// </summary>
      public string TypeConverter(string value, string valueName)
      {
        return Enum.Parse(typeof(RepositoryType), value, true).ToString();
      }
    }

    public AddCommand()
    {
    }

    public AddCommand(ConsoleBase console)
      : base(console)
    {
    }

    public override bool Execute(object parameters)
    {
      // The cast assumes the caller passes the type named in CommandDefinition; any other object
      // throws InvalidCastException.
      var param = (Parameters)parameters;
      AddRepository(param.Type, param.Url, param.Path, param.UseExstorage);
      return true;
    }

    private void AddRepository(RepositoryType repositoryType, string url, string path, bool useExstorage)
    {
      RepositoryListGitConfig repositoryListConfig = Environments.RepositoryList;
      // The relative form computed here is the key for the duplicate check and for TargetDirectory
      // in both list entries.
      string relatedPathFromRoot = PathUtility.GetRelativePath(Environments.GitRepository.GetRepositoryRoot() + "\\", path);

      CommandConsole.WriteLineToOut("Add '{0}'", relatedPathFromRoot);

      // Exists is checked first so Read only runs on a list that is there; a duplicate ends the
      // command without cloning, and Execute still returns true.
      if (repositoryListConfig.Exists() && repositoryListConfig.Read().Any(x => x.TargetDirectory == relatedPathFromRoot))
      {
        CommandConsole.WriteLineToOut("'{0}' is already exists.", relatedPathFromRoot);
        return;
      }

      // Used only when the repository can keep its metadata apart from the working directory.
      string moduleDirectory = PathUtility.Combine(Environments.GetModuleDirectoryPath(), relatedPathFromRoot);
      RepositoryBase repo = Environments.RepositoryFactory.Create(repositoryType, path);

      CommandConsole.WriteLineToOut(string.Format("Cloning '{0}'.", url));
      try
      {
        if (repo.CanSeparateMetaDirectory())
        {
          repo.Clone(url, CloneCheckoutOption.Head, moduleDirectory);
        }
        else
        {
          repo.Clone(url, CloneCheckoutOption.Head);
        }
      }
      catch (RepositoryOperationFailedException e)
      {
        throw new GitExternalRepositoryException(string.Format("Failed to clone '{0}' into '{1}'.", url, relatedPathFromRoot), e);
      }
      CommandConsole.WriteLineToOut("Registering with the repository list '{0}'.", repositoryListConfig.FilePath);
      // The list is created on first use so the Add below has a target.
      if (!repositoryListConfig.Exists())
      {
        repositoryListConfig.Create();
      }
      // URL, revision and type are read back from the cloned repository rather than copied from
      // the arguments.
      repositoryListConfig.Add(new RepositoryListEntry
      {
        Url = repo.GetRepositoryRootUrl(),
        TargetDirectory = relatedPathFromRoot,
        Revision = repo.GetHeadRevision(),
        RepositoryType = repo.GetRepositoryDefinitionAttribute().RepositoryType,
        UseExstorage = useExstorage,
      });
      var activeRepositoryListConfig = Environments.ActiveRepositoryList;
      CommandConsole.WriteLineToOut("Registering with the active repository list '{0}'.", activeRepositoryListConfig.FilePath);
      // The active list records only URL and target directory and is not checked with Exists or
      // created first.
      activeRepositoryListConfig.Add(new ActiveRepositoryListEntry
      {
        Url = repo.GetRepositoryRootUrl(),
        TargetDirectory = relatedPathFromRoot
      });
      CommandConsole.WriteLineToOut("Done.");
    }
  }
}
