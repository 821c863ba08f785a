/*
 * Maps the exstorage alias of a git config file into an entry list. The config class fixes the
 * section to read, and the entry class maps its single key and compares entries by value.
 */
using System;
using GitExternalRepository.Configs;

namespace GitExternalRepository.Exstorage
{
  /// <summary>
  /// Maps the plain alias section, with no subsection; only its exstorage alias is read.
  /// </summary>
  public class ExstorageAliasListGitConfig : EntryListGitConfig<ExstorageAliasListEntry>
  {
    /// <summary>
    /// The null last argument goes with SubSectionType.None, because no subsection name applies.
    /// </summary>
    public ExstorageAliasListGitConfig(string filepath)
      : base(filepath, "alias", SubSectionType.None, null)
    {
    }
  }

  public class ExstorageAliasListEntry
  {
    [EntryMember("exstorage", false, null)]
    public string ExstorageAlias { get; set; }

    public override bool Equals(object obj)
    {
      return this.Equals(obj as ExstorageAliasListEntry);
    }

    public bool Equals(ExstorageAliasListEntry obj)
    {
      if (obj == null)
      {
        return false;
      }
      // Two entries are equal when their alias strings match under ordinal string equality, and
      // two null aliases count as equal.
      return ExstorageAlias == obj.ExstorageAlias;
    }

    public override int GetHashCode()
    {
      // Hashes the same single field that Equals compares, so equal entries hash alike.
      return HashCode.Combine(ExstorageAlias);
    }
  }
}
