using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GitExternalRepository.Repository.Git;

namespace GitExternalRepository.Configs
{
	/// <summary>
	/// Whether the sections of the list carry a subsection, the quoted part of a section header.
	/// </summary>
	public enum SubSectionType
	{
		None,
		Required,
	}

	/// <summary>
	/// A list of entries kept in a git-style config file, one entry per section of one name. The
	/// entry's properties are mapped by EntrySection, EntrySubSection and EntryMember.
	/// </summary>
	public class EntryListGitConfig<TEntry> where TEntry : new()
	{
		private readonly GitConfigCommand command;

		/// <summary>
		/// A fixed subsection, such as "cdn", or null when every subsection is an entry.
		/// </summary>
		private readonly string subSection;

		private readonly string section;

		private readonly SubSectionType subSectionType;

		public EntryListGitConfig(string filepath, string section, SubSectionType subSectionType, string subSection)
		{
			this.command = new GitConfigCommand(filepath);
			this.section = section;
			this.subSectionType = subSectionType;
			this.subSection = subSection;
		}

		public string FilePath
		{
			get { return command.FilePath; }
		}

		public bool Exists()
		{
			return File.Exists(FilePath);
		}

		public void Create()
		{
			command.Clear();
		}

		public IEnumerable<TEntry> Read()
		{
			return command.ListSection()
				.Where(x => x.Section == section)
				.Where(x => subSectionType == SubSectionType.None ? x.SubSection == null : x.SubSection != null && (subSection == null || x.SubSection == subSection))
				.Select(CreateEntry)
				.ToList();
		}

		public void Add(TEntry entry)
		{
			string sectionName = section;
			if (subSectionType == SubSectionType.Required)
			{
				sectionName += "." + (subSection ?? (string)GetProperties<EntrySubSectionAttribute>().Single().PropertyInfo.GetValue(entry));
			}
			foreach (var member in GetProperties<EntryMemberAttribute>())
			{
				object value = member.PropertyInfo.GetValue(entry);
				if (value != null)
				{
					// Booleans and enums are written in lower case, as git writes its own values.
					string text = value is bool || value is Enum ? value.ToString().ToLowerInvariant() : value.ToString();
					command.Set(sectionName + "." + member.Attribute.EntryName, text);
				}
			}
		}

		private TEntry CreateEntry(GitConfigSection configSection)
		{
			var entry = new TEntry();
			foreach (var property in GetProperties<EntrySectionAttribute>())
			{
				property.PropertyInfo.SetValue(entry, configSection.Section);
			}
			foreach (var property in GetProperties<EntrySubSectionAttribute>())
			{
				property.PropertyInfo.SetValue(entry, configSection.SubSection);
			}
			foreach (var member in GetProperties<EntryMemberAttribute>())
			{
				string text;
				if (configSection.Entries.TryGetValue(member.Attribute.EntryName, out text))
				{
					member.PropertyInfo.SetValue(entry, ConvertValue(text, member.PropertyInfo.PropertyType));
				}
				else if (member.Attribute.IsRequired)
				{
					throw new GitExternalRepositoryException(string.Format("'{0}' is not set in the section '{1}' of '{2}'.", member.Attribute.EntryName, configSection.Section + (configSection.SubSection == null ? "" : " \"" + configSection.SubSection + "\""), FilePath));
				}
				else if (member.Attribute.DefaultValue != null)
				{
					member.PropertyInfo.SetValue(entry, member.Attribute.DefaultValue);
				}
			}
			return entry;
		}

		private object ConvertValue(string text, Type type)
		{
			try
			{
				if (type.IsEnum)
				{
					return Enum.Parse(type, text, true);
				}
				return type == typeof(bool) ? bool.Parse(text) : text;
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException)
			{
				throw new GitExternalRepositoryException(string.Format("'{0}' is not a valid value in '{1}'.", text, FilePath), e);
			}
		}

		private static IEnumerable<EntryPropertyAttributeInfo<TAttribute>> GetProperties<TAttribute>() where TAttribute : Attribute
		{
			return typeof(TEntry).GetProperties()
				.Select(x => new EntryPropertyAttributeInfo<TAttribute> { PropertyInfo = x, Attribute = x.GetCustomAttribute<TAttribute>() })
				.Where(x => x.Attribute != null);
		}
	}
}
