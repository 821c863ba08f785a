/*
 * Maps the "gitexternalstorage" Git config section and its "cdn" subsection to entries holding
 * transport and localpath. Both entry types compare by those two values, so ExstorageManager can
 * skip writing settings a child already has.
 */
using System;
using GitExternalRepository.Configs;

namespace GitExternalRepository.Exstorage
{
  public class ExstorageSettingsListGitConfig : EntryListGitConfig<ExstorageSettingsListEntry>
  {
    /// <summary>
    /// The section without a subsection, read and written by the settings half of
    /// CopyExstorageSettingsFromParent.
    /// </summary>
    public ExstorageSettingsListGitConfig(string filepath)
      : base(filepath, "gitexternalstorage", SubSectionType.None, null)
    {
    }
  }

  public class ExstorageSettingsListEntry
  {
    [EntryMember("transport", true, null)]
    public string Transport { get; set; }

    [EntryMember("localpath", true, null)]
    public string LocalPath { get; set; }

    /// <summary>
    /// The as-cast turns any other type into null, which the typed overload reports as not equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      return this.Equals(obj as ExstorageSettingsListEntry);
    }

    public bool Equals(ExstorageSettingsListEntry obj)
    {
      if (obj == null)
      {
        return false;
      }
      return Transport == obj.Transport
          && LocalPath == obj.LocalPath;
    }

    public override int GetHashCode()
    {
      // HashCode.Combine accepts null strings, so an entry with unset properties still hashes.
      return HashCode.Combine(Transport, LocalPath);
    }
  }

  public class ExstorageSettingsCdnListEntry
  {
    [EntryMember("transport", true, null)]
    public string Transport { get; set; }

    [EntryMember("localpath", true, null)]
    public string LocalPath { get; set; }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }
      return this.Equals(obj as ExstorageSettingsCdnListEntry);
    }

    public bool Equals(ExstorageSettingsCdnListEntry obj)
    {
      if (obj == null)
      {
        return false;
      }
      return Transport == obj.Transport
          && LocalPath == obj.LocalPath;
    }

    public override int GetHashCode()
    {
      // Calls GetHashCode on each string directly, so both properties must be set before hashing.
      return Transport.GetHashCode()
          ^ LocalPath.GetHashCode();
    }
  }

  public class ExstorageSettingsCdnListGitConfig : EntryListGitConfig<ExstorageSettingsCdnListEntry>
  {
    /// <summary>
    /// Same section name as the plain settings, told apart by the required "cdn" subsection.
    /// </summary>
    public ExstorageSettingsCdnListGitConfig(string filepath)
      : base(filepath, "gitexternalstorage", SubSectionType.Required, "cdn")
    {
    }
  }
}
