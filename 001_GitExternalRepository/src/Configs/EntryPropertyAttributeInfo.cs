/*
 * Pairs a reflected property with one attribute instance of type TAttribute.
 */
using System.Reflection;

namespace GitExternalRepository.Configs
{
	public class EntryPropertyAttributeInfo<TAttribute>
	{
		public PropertyInfo PropertyInfo { get; set; }

		public TAttribute Attribute { get; set; }
	}
}
