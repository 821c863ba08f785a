/*
 * Binds one attribute-marked property to a named command-line option. Raw strings gathered by
 * AddOptionValue are either stored as they are or passed, one by one, through a converter method
 * found by name on the declaring type. SetValuesToProperty then writes them, or applies the
 * required and default rules when none arrived. The same short and long names feed the name, usage
 * and help strings. PushState and PopState let a caller mark the current value count and later
 * discard values added after that mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyletec.Foundation.Contracts;

namespace Cyletec.Foundation.IO
{
	internal class CommandLineOption : CommandLineElement, ICommandLineOption
	{
		internal const string OptionPrefix         = "-";
		internal const string LongNameOptionPrefix = "--";
		internal const string NameSeparator        = ", ";

		private readonly MethodInfo converter;
		private readonly List<string> values = new List<string>();

		/// <summary>
		/// Each entry is a values count saved by PushState; PopState trims back to the most recent
		/// one.
		/// </summary>
		private Stack<int> states = new Stack<int>();


		public CommandLineOption( PropertyInfo propertyInfo ) : base( propertyInfo )
		{
			// Values are only converted when a converter name is given; otherwise the raw strings
			// reach the property unchanged.
			if( string.IsNullOrWhiteSpace( Attribute.ConverterName ) == false )
			{
				this.converter = CommandLineUtility.GetValueConverterMethod(
					propertyInfo.DeclaringType,
					Attribute.ConverterName
				);
			}
		}

		public override string Name {
			get { return GetNames(); }
		}

		public string ShortName {
			get { return Attribute.ShortName; }
		}

		public string LongName {
			get { return Attribute.LongName; }
		}

		/// <summary>
		/// A bool property is a switch that takes no value; subclasses override this for reserved
		/// options.
		/// </summary>
		public virtual bool IsFlagOption {
			get { return this.PropertyInfo.PropertyType == typeof( bool ); }
		}

		public virtual bool IsHiddenOption {
			get { return Attribute.IsHidden; }
		}

		public IReadOnlyList<string> Values {
			get { return this.values; }
		}

		private CommandLineOptionAttribute Attribute {
			get { return (CommandLineOptionAttribute)base.Attribute; }
		}


		public static bool IsSupportedProperty( PropertyInfo propertyInfo )
		{
			return propertyInfo.GetCustomAttribute<CommandLineOptionAttribute>() != null;
		}


		public virtual string GetShortNameWithPrefix()
		{
			if( string.IsNullOrEmpty( Attribute.ShortName ) == true ) return null;

			return OptionPrefix + Attribute.ShortName;
		}

		public virtual string GetLongNameWithPrefix()
		{
			if( string.IsNullOrEmpty( Attribute.LongName ) == true ) return null;

			return LongNameOptionPrefix + Attribute.LongName;
		}

		/// <summary>
		/// Example: short "o" and long "output" give "o, output"; with only one of them set, that
		/// name alone is returned, and with neither, an empty string.
		/// </summary>
		public string GetNames()
		{
			if( string.IsNullOrEmpty( Attribute.ShortName ) == true ) return Attribute.LongName ?? string.Empty;
			if( string.IsNullOrEmpty( Attribute.LongName ) == true ) return Attribute.ShortName ?? string.Empty;

			return Attribute.ShortName + NameSeparator + Attribute.LongName;
		}

		public string GetNamesWithPrefix()
		{
			if( string.IsNullOrEmpty( Attribute.ShortName ) == true ) return GetLongNameWithPrefix() ?? string.Empty;
			if( string.IsNullOrEmpty( Attribute.LongName ) == true ) return GetShortNameWithPrefix() ?? string.Empty;

			return GetShortNameWithPrefix() + NameSeparator + GetLongNameWithPrefix();
		}

		public override string CreateUsageText()
		{
			string usuageLabel;

			if( string.IsNullOrEmpty( Attribute.ShortName ) == false )
			{
				usuageLabel = GetShortNameWithPrefix();
			}
			else
			{
				usuageLabel = GetLongNameWithPrefix();

				if( this.IsFlagOption == false ) usuageLabel += "=";
			}

			if( this.IsFlagOption == false ) usuageLabel += $"<{GetValueName()}>";

			if( Attribute.IsRequired == false ) usuageLabel = $"[{usuageLabel}]";
			if( this.CanHaveValues ) usuageLabel += HelpMultiValuesPostfix;

			return usuageLabel;
		}

		public override string CreateHelpLabel()
		{
			var shortNamePrefixed = GetShortNameWithPrefix();
			var longNamePrefixed  = GetLongNameWithPrefix();
			var names             = shortNamePrefixed;
			if( string.IsNullOrEmpty( shortNamePrefixed ) ) names = longNamePrefixed;
			else if( !string.IsNullOrEmpty( longNamePrefixed ) ) names += $", {longNamePrefixed}";

			if( this.IsFlagOption ) return $"{names}";

			string label = $"{names} <{GetValueName()}>";

			if( this.CanHaveValues ) label += HelpMultiValuesPostfix;

			return label;
		}

		public void AddOptionValue( string value )
		{
			// Null values are dropped silently, so they never count toward the required check.
			if( value == null ) return;

			this.values.Add( value );
		}

		public virtual void SetValuesToProperty( object target )
		{
			Ensure.Argument.NotNull( target );

			var propertyValues = new List<object>();

			if( this.converter == null )
			{
				propertyValues.AddRange( this.values );
			}
			else
			{
				propertyValues.AddRange( ConvertValues( target ) );
			}

			// Required and default rules apply only when no value was collected. A non-required
			// option with no default leaves the property untouched.
			if( propertyValues.Count > 0 )
			{
				SetValuesToProperty( target, propertyValues );
			}
			else
			{
				if( Attribute.IsRequired )
				{
					throw new InvalidCommandLineArgsException( this.Name, string.Format( Resources.CommandLineErrorMessages.OptionValueRequired, this.Name ) );
				}

				if( Attribute.DefaultValue != null )
				{
					SetValuesToProperty( target, new[] { Attribute.DefaultValue } );
				}
			}
		}


		private List<object> ConvertValues( object target )
		{
			var result = new List<object>();
			try
			{
				foreach( var source in values )
				{
					// The converter receives the raw string and this option's name; target is the
					// instance it is invoked on.
					result.Add( converter.Invoke( target, new[] { source, this.Name } ) );
				}
			}
			catch( Exception e )
			{
				// Reflection wraps exceptions thrown inside the converter, so the inner message is
				// preferred when there is one.
				throw new InvalidCommandLineArgsException( Name, string.Format( Resources.CommandLineErrorMessages.ConvertFailed, ( e.InnerException ?? e ).Message ) );
			}

			return result;
		}


		public void PushState()
		{
			// Records how many values exist now, so PopState can remove only the ones added
			// afterwards.
			states.Push( values.Count );
		}


		public void PopState()
		{
			// Peek comes before the trim and Pop after it. Calling PopState without a matching
			// PushState throws, because the stack is empty.
			var index = states.Peek();

			values.RemoveRange( index, values.Count - index );
			states.Pop();
		}
	}
}
