/*
 * Three marker attributes, each allowed once per property and not inherited by overriding
 * properties. Only EntryMemberAttribute carries data: a key name, a required flag and a default
 * value. The entry classes in this document mark TargetDirectory with EntrySubSection and their
 * other properties with EntryMember.
 */
using System;

namespace GitExternalRepository.Configs
{
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class EntrySectionAttribute : Attribute
	{
		public EntrySectionAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class EntrySubSectionAttribute : Attribute
	{
		public EntrySubSectionAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class EntryMemberAttribute : Attribute
	{
		public string EntryName { get; set; }

		public bool IsRequired { get; set; }

		public object DefaultValue { get; set; }

		/// <summary>
		/// isRequired defaults to true, so a bare EntryMember("url") marks a required key with a
		/// null default.
		/// </summary>
		public EntryMemberAttribute(string entryName, bool isRequired = true, object defaultValue = null)
		{
			EntryName = entryName;
			IsRequired = isRequired;
			DefaultValue = defaultValue;
		}
	}
}
