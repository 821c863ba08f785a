/*
 * Maps the clean and smudge commands of the exstorage filter in a git config file into an entry
 * list. Value equality lets two entries be compared field by field.
 */
using System;
using GitExternalRepository.Configs;

namespace GitExternalRepository.Exstorage
{
  /// <summary>
  /// Maps the filter section with the "exstorage" subsection.
  /// </summary>
  public class ExstorageFilterListGitConfig : EntryListGitConfig<ExstorageFilterListEntry>
  {
    /// <summary>
    /// Required with "exstorage" selects the [filter "exstorage"] block, which matches the
    /// filter.exstorage.clean and filter.exstorage.smudge keys the tests set.
    /// </summary>
    public ExstorageFilterListGitConfig(string filepath)
      : base(filepath, "filter", SubSectionType.Required, "exstorage")
    {
    }
  }

  public class ExstorageFilterListEntry
  {
    [EntryMember("clean", true, null)]
    public string Clean { get; set; }

    [EntryMember("smudge", true, null)]
    public string Smudge { get; set; }

    public override bool Equals(object obj)
    {
      return this.Equals(obj as ExstorageFilterListEntry);
    }

    public bool Equals(ExstorageFilterListEntry obj)
    {
      if (obj == null)
      {
        return false;
      }
      // Equal only when both commands match; a null entry is never equal.
      return Clean == obj.Clean
          && Smudge == obj.Smudge;
    }

    public override int GetHashCode()
    {
      return HashCode.Combine(Clean, Smudge);
    }
  }
}
