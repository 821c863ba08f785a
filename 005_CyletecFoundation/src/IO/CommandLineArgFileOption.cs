/*
 * Wraps a string property marked with the arg-file option attribute as a command-line option. The
 * constructor rejects properties of any other type. IsSupportedProperty hides the base check, so
 * callers choose this class by its own attribute.
 */
using System;
using System.Reflection;

namespace Cyletec.Foundation.IO
{
	internal sealed class CommandLineArgFileOption : CommandLineOption
	{
		public CommandLineArgFileOption( PropertyInfo propertyInfo ) : base( propertyInfo )
		{
			// The base constructor has already run, so this.Name resolves from the attribute and
			// can label the error.
			if( propertyInfo.PropertyType != typeof( string ) )
			{
				throw new InvalidCommandLineArgsException( this.Name, string.Format( Resources.CommandLineErrorMessages.ArgFileOptionPropertyTypeMustBeString, propertyInfo.Name ) );
			}
		}


		private CommandLineArgFileOptionAttribute Attribute {
			get { return (CommandLineArgFileOptionAttribute)base.Attribute; }
		}


		public static new bool IsSupportedProperty( PropertyInfo propertyInfo )
		{
			return propertyInfo.GetCustomAttribute<CommandLineArgFileOptionAttribute>() != null;
		}
	}
}
