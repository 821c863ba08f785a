/*
 * Copies external-storage Git settings from a parent repository to a child, and runs exstorage
 * subcommands through Git. Each method returns false or null at once unless the repositories
 * involved are Git repositories. The copy methods read the first entry from the parent's and the
 * child's "config" file in each metadata directory. They adjust the parent's entry where needed
 * and add it to the child only when the child has none or a different one.
 * RepositoryOperationFailedException is wrapped in ExstorageManagerOperationFailedException, and
 * the class keeps no state between calls.
 */
using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using GitExternalRepository.Repository;
using GitExternalRepository.Repository.Git;

namespace GitExternalRepository.Exstorage
{
  public class ExstorageManager
  {
    /// <summary>
    /// Returns true whenever the parent has an alias, even if the child already held the same one;
    /// returns false when the parent has no alias entry or its alias is null.
    /// </summary>
    public bool InstallAliasFromParent(RepositoryBase child, RepositoryBase parent)
    {
      if (parent.GetRepositoryType() != RepositoryType.Git)
      {
        return false;
      }
      if (child.GetRepositoryType() != RepositoryType.Git)
      {
        return false;
      }
      try
      {
        ExstorageAliasListGitConfig aliasConfig = new ExstorageAliasListGitConfig(PathUtility.Combine(parent.GetMetaDirectory(), "config"));
        var aliasEntries = aliasConfig.Read();
        // Only the first entry counts; an empty read gives null, which skips the copy.
        ExstorageAliasListEntry aliasEntry = (aliasEntries.Count() > 0) ? aliasEntries.ElementAt(0) : null;
        ExstorageAliasListGitConfig childConfig = new ExstorageAliasListGitConfig(PathUtility.Combine(child.GetMetaDirectory(), "config"));
        var childEntries = childConfig.Read();
        ExstorageAliasListEntry childEntry = (childEntries.Count() > 0) ? childEntries.ElementAt(0) : null;

        if (aliasEntry != null && aliasEntry.ExstorageAlias != null)
        {
          // An alias starting with '!' holds a path relative to the parent root. Group 1 is
          // everything after that leading '!', so it must be rebased before the child can use it.
          var aliasMatch = Regex.Match(aliasEntry.ExstorageAlias, @"^!(.*)");
          if (aliasMatch.Success)
          {
            string relativePath = aliasMatch.Groups[1].Value;

            // For a parent root C:\p and alias "!tools\f", Path.Combine gives C:\p\tools\f, which
            // is then made relative to the child root and given back its '!' prefix.
            string filterPath = Path.Combine(parent.GetRepositoryRoot(), relativePath);
            string newRelativePath = PathUtility.GetRelativePath(child.GetRepositoryRoot() + "\\", filterPath);
            aliasEntry.ExstorageAlias = string.Format("!{0}", newRelativePath);
          }
          // The comparison runs after rebasing, so a child already holding the rebased alias is
          // not written again.
          if (childEntry == null || !aliasEntry.Equals(childEntry))
          {
            childConfig.Add(aliasEntry);
          }
          return true;
        }
        return false;
      }
      catch (RepositoryOperationFailedException e)
      {
        throw new ExstorageManagerOperationFailedException("Failed to install exstorage-alias.", e);
      }
    }

    /// <summary>
    /// Copies no filter values; the parent's entry only signals that the filter is wanted, and the
    /// child gets its own through the exstorage install-filter command.
    /// </summary>
    public bool InstallFilterIfParentHas(RepositoryBase child, RepositoryBase parent)
    {
      if (parent.GetRepositoryType() != RepositoryType.Git)
      {
        return false;
      }
      if (child.GetRepositoryType() != RepositoryType.Git)
      {
        return false;
      }
      try
      {
        ExstorageFilterListGitConfig filterConfig = new ExstorageFilterListGitConfig(PathUtility.Combine(parent.GetMetaDirectory(), "config"));
        var filterEntries = filterConfig.Read();
        ExstorageFilterListEntry filterEntry = (filterEntries.Count() > 0) ? filterEntries.ElementAt(0) : null;
        ExstorageFilterListGitConfig childConfig = new ExstorageFilterListGitConfig(PathUtility.Combine(child.GetMetaDirectory(), "config"));
        var childEntries = childConfig.Read();
        ExstorageFilterListEntry childEntry = (childEntries.Count() > 0) ? childEntries.ElementAt(0) : null;

        if (filterEntry != null)
        {
          // A child that already has a filter entry is left alone, but the method still returns
          // true.
          if (childEntry == null)
          {
            // The command output is discarded; only a failure, surfacing as the caught exception,
            // matters here.
            GitCommandUtils.GetGitOutput(child.GetRepositoryRoot(), "exstorage install-filter");
          }
          return true;
        }
        return false;
      }
      catch (RepositoryOperationFailedException e)
      {
        throw new ExstorageManagerOperationFailedException("Failed to install exstorage filter.", e);
      }
    }

    /// <summary>
    /// Returns the command's output, or null when the repository is not Git.
    /// </summary>
    public string InstallHookScript(RepositoryBase repo)
    {
      if (repo.GetRepositoryType() != RepositoryType.Git)
      {
        return null;
      }
      try
      {
        return GitCommandUtils.GetGitOutput(repo.GetRepositoryRoot(), "exstorage install-hooks");
      }
      catch (RepositoryOperationFailedException e)
      {
        throw new ExstorageManagerOperationFailedException("Failed to install exstorage hook script.", e);
      }
    }

    /// <summary>
    /// Runs exstorage expand in the repository root and returns its output, or null for a non-Git
    /// repository.
    /// </summary>
    public string Expand(RepositoryBase repo)
    {
      if (repo.GetRepositoryType() != RepositoryType.Git)
      {
        return null;
      }
      try
      {
        return GitCommandUtils.GetGitOutput(repo.GetRepositoryRoot(), "exstorage expand");
      }
      catch (RepositoryOperationFailedException e)
      {
        throw new ExstorageManagerOperationFailedException("Failed to expand exstorage files.", e);
      }
    }

    /// <summary>
    /// Handles the plain settings section and the "cdn" subsection independently; returns true only
    /// if at least one of them was written to the child.
    /// </summary>
    public bool CopyExstorageSettingsFromParent(string relatedPathFromRoot, RepositoryBase child, RepositoryBase parent)
    {
      if (parent.GetRepositoryType() != RepositoryType.Git)
      {
        return false;
      }
      if (child.GetRepositoryType() != RepositoryType.Git)
      {
        return false;
      }
      try
      {
        bool ret = false;

        ExstorageSettingsListGitConfig settingsConfig = new ExstorageSettingsListGitConfig(PathUtility.Combine(parent.GetMetaDirectory(), "config"));
        var settingsEntries = settingsConfig.Read();
        ExstorageSettingsListEntry settingsEntry = (settingsEntries.Count() > 0) ? settingsEntries.ElementAt(0) : null;
        ExstorageSettingsListGitConfig settingsChildConfig = new ExstorageSettingsListGitConfig(PathUtility.Combine(child.GetMetaDirectory(), "config"));
        var settingsChildEntries = settingsChildConfig.Read();
        ExstorageSettingsListEntry settingsChildEntry = (settingsChildEntries.Count() > 0) ? settingsChildEntries.ElementAt(0) : null;
        if (settingsEntry != null)
        {
          // The parent's storage path is extended by the child's relative location, e.g.
          // "D:\store" with "lib\a" becomes "D:\store\lib\a"; a rooted relatedPathFromRoot
          // replaces it entirely under Path.Combine.
          settingsEntry.LocalPath = Path.Combine(settingsEntry.LocalPath, relatedPathFromRoot);
          if (settingsChildEntry == null || !settingsEntry.Equals(settingsChildEntry))
          {
            settingsChildConfig.Add(settingsEntry);
            ret = true;
          }
        }
        
        // Same steps for the "cdn" subsection, which shares the section name but is held in a
        // separate config type.
        ExstorageSettingsCdnListGitConfig settingsCdnConfig = new ExstorageSettingsCdnListGitConfig(PathUtility.Combine(parent.GetMetaDirectory(), "config"));
        var settingsCdnEntries = settingsCdnConfig.Read();
        ExstorageSettingsCdnListEntry settingsCdnEntry = (settingsCdnEntries.Count() > 0) ? settingsCdnEntries.ElementAt(0) : null;
        ExstorageSettingsCdnListGitConfig settingsCdnChildConfig = new ExstorageSettingsCdnListGitConfig(PathUtility.Combine(child.GetMetaDirectory(), "config"));
        var settingsCdnChildEntries = settingsCdnChildConfig.Read();
        ExstorageSettingsCdnListEntry settingsCdnChildEntry = (settingsCdnChildEntries.Count() > 0) ? settingsCdnChildEntries.ElementAt(0) : null;
        if (settingsCdnEntry != null)
        {
          settingsCdnEntry.LocalPath = Path.Combine(settingsCdnEntry.LocalPath, relatedPathFromRoot);
          if (settingsCdnChildEntry == null || !settingsCdnEntry.Equals(settingsCdnChildEntry))
          {
            settingsCdnChildConfig.Add(settingsCdnEntry);
            ret = true;
          }
        }
        return ret;
      }
      catch (RepositoryOperationFailedException e)
      {
        throw new ExstorageManagerOperationFailedException("Failed to copy 'GitExternalStorage' settings.", e);
      }
    }
  }
}
