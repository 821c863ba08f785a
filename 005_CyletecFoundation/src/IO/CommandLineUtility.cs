/*
 * Reflection helpers that turn a parameter type's attribute-marked properties into options,
 * positional values, a variadic and subcommands, and check them while doing so. The checks cover
 * one attribute kind per property, reserved names, duplicate names and required descriptions.
 * EnumerateOptions and EnumerateSubCommands are lazy iterators, so their exceptions surface only
 * during enumeration, after earlier elements have already been yielded. Converter lookups resolve
 * methods by name with a (string, string) signature, and ChangeType unwraps nullable targets
 * before converting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyletec.Foundation.Resources;
using Cyletec.Foundation.Contracts;

namespace Cyletec.Foundation.IO
{
	internal static class CommandLineUtility
	{
		// Modify these array when adding new reserved options and sub commands
		private static readonly string[] ReservedOptionNames = new[] { CommandLineHelpOption.ReservedShortName.ToString(), CommandLineHelpOption.ReservedLongName, CommandLineVersionOption.ReservedLongName };
		/// <summary>
		/// Only "help" is reserved for subcommands.
		/// </summary>
		private static readonly string[] ReservedSubCommandNames = new[] { CommandLineHelpOption.ReservedLongName };


		public static void ValidateProperties( Type paramType )
		{
			paramType.GetProperties().ForEach(
				propertyInfo =>
				{
					ValidateProperty( propertyInfo );
				} );
		}


		public static void ValidateProperty( PropertyInfo propertyInfo )
		{
			// Counts how many of the four attribute kinds mark the property: none means it is
			// ignored, one needs both accessors, and two or more are rejected.
			var count = 0;

			if( CommandLineOption.IsSupportedProperty( propertyInfo ) ) count++;
			if( CommandLineVariadic.IsSupportedProperty( propertyInfo ) ) count++;
			if( CommandLineValue.IsSupportedProperty( propertyInfo ) ) count++;
			if( CommandLineSubCommand.IsSupportedProperty( propertyInfo ) ) count++;

			if( count == 0 ) return;

			if( count == 1 )
			{
				if( propertyInfo.GetMethod == null || propertyInfo.SetMethod == null )
				{
					throw new InvalidOperationException( string.Format( CommandLineErrorMessages.PropertyNeedAccessors, propertyInfo.Name ) );
				}
			}
			else
			{
				throw new InvalidOperationException( string.Format( CommandLineErrorMessages.ArgAttributeDuplicated, propertyInfo.Name ) );
			}
		}


		public static IEnumerable<CommandLineReservedOption> EnumerateReservedOptions()
		{
			return new CommandLineReservedOption[]
				   {
					   new CommandLineHelpOption(),
					   new CommandLineVersionOption(),
				   };
		}


		public static IEnumerable<CommandLineReservedOption> EnumerateReservedOptionsWithJobList()
		{
			return EnumerateReservedOptions()
				.Concat(
					new[]
					{
						new CommandLineJobListOption(),
					} );
		}


		public static IEnumerable<CommandLineOption> EnumerateOptions( Type paramType )
		{
			var optionNames = new HashSet<string>();

			// Short and long names share one set, so option A's short name collides with option
			// B's long name if they are the same text.
			foreach( var option in paramType.GetProperties().Where( propertyInfo => CommandLineOption.IsSupportedProperty( propertyInfo ) ).Select( propertyInfo => CreateOption( propertyInfo ) ) )
			{
				// The obsolete help attribute is rejected outright, because help is supplied as a
				// reserved option.
				if( option.PropertyInfo.GetCustomAttribute<CommandLineHelpOptionAttribute>() != null )
				{
					throw new InvalidOperationException( CommandLineErrorMessages.HelpOptionObsoleted );
				}
				if( option.ShortName != null )
				{
					if( ReservedOptionNames.Contains( option.ShortName ) )
					{
						throw new InvalidOperationException( string.Format( CommandLineErrorMessages.OptionNameReserved, option.ShortName ) );
					}

					if( optionNames.Contains( option.ShortName ) )
					{
						throw new InvalidOperationException( string.Format( CommandLineErrorMessages.OptionArgDuplicated, option.ShortName ) );
					}

					optionNames.Add( option.ShortName );
				}
				if( option.LongName != null )
				{
					if( ReservedOptionNames.Contains( option.LongName ) )
					{
						throw new InvalidOperationException( string.Format( CommandLineErrorMessages.OptionNameReserved, option.LongName ) );
					}

					if( optionNames.Contains( option.LongName ) )
					{
						throw new InvalidOperationException( string.Format( CommandLineErrorMessages.OptionArgDuplicated, option.LongName ) );
					}

					optionNames.Add( option.LongName );
				}
				// The description check runs after the names are recorded; an exception here still
				// stops the enumeration at this option.
				if( String.IsNullOrEmpty( option.GetDescription() ) )
				{
					throw new InvalidOperationException( string.Format( CommandLineErrorMessages.ArgAttributeMustHasDescription, option.PropertyInfo.Name ) );
				}

				yield return option;
			}
		}


		public static CommandLineOption CreateOption( PropertyInfo propertyInfo )
		{
			// The first match wins, so the arg-file attribute is tested before the general option
			// attribute.
			if( CommandLineArgFileOption.IsSupportedProperty( propertyInfo ) ) return new CommandLineArgFileOption( propertyInfo );
			if( CommandLineOption.IsSupportedProperty( propertyInfo ) ) return new CommandLineOption( propertyInfo );

			throw new InvalidOperationException( string.Format( CommandLineErrorMessages.UnknownOption, propertyInfo.Name ) );
		}


		public static IEnumerable<CommandLineElement> EnumerateOptionsAndValues( Type paramType )
		{
			foreach( var option in EnumerateOptions( paramType ) )
			{
				yield return option;
			}

			// Options are yielded first, then values in the order CommandLineAllValues exposes
			// them.
			foreach( var value in EnumerateValues( paramType ).AllValues )
			{
				yield return value;
			}
		}


		public static CommandLineAllValues EnumerateValues( Type paramType )
		{
			var allValues = new CommandLineAllValues();

			PropertyInfo variadicProperty;
			try
			{
				// SingleOrDefault throws when two or more properties are variadic; the catch turns
				// that into the duplicated-values error.
				variadicProperty = paramType.GetProperties().Where( propertyInfo => CommandLineVariadic.IsSupportedProperty( propertyInfo ) ).SingleOrDefault();
			}
			catch
			{
				throw new InvalidOperationException( CommandLineErrorMessages.ValuesArgDuplicated );
			}

			// The variadic is registered before the positional values, and ValidateValues then
			// checks the combined set.
			if( variadicProperty != null ) allValues.RegistVariadic( new CommandLineVariadic( variadicProperty ) );

			paramType.GetProperties().Where( info => CommandLineValue.IsSupportedProperty( info ) ).Select( info => new CommandLineValue( info ) ).ForEach( allValues.RegistValue );

			allValues.ValidateValues();

			return allValues;
		}


		public static IEnumerable<CommandLineSubCommand> EnumerateSubCommands( Type paramType )
		{
			var commandNames = new HashSet<string>();

			foreach( var subCommand in paramType.GetProperties().Where( propertyInfo => CommandLineSubCommand.IsSupportedProperty( propertyInfo ) ).Select( propertyInfo => new CommandLineSubCommand( propertyInfo ) ) )
			{
				// Blank-named subcommands are skipped before any check and never recorded, yet
				// HasSubCommands still counts them.
				if( string.IsNullOrWhiteSpace( subCommand.Name ) ) continue;
				if( ReservedSubCommandNames.Contains( subCommand.Name ) )
				{
					throw new InvalidOperationException( string.Format( CommandLineErrorMessages.SubCommandNameReserved, subCommand.Name ) );
				}

				if( commandNames.Contains( subCommand.Name ) )
				{
					throw new InvalidOperationException( string.Format( CommandLineErrorMessages.SubCommandArgDuplicated, subCommand.Name ) );
				}

				if( String.IsNullOrEmpty( subCommand.GetDescription() ) )
				{
					throw new InvalidOperationException( string.Format( CommandLineErrorMessages.ArgAttributeMustHasDescription, subCommand.PropertyInfo.Name ) );
				}

				commandNames.Add( subCommand.Name );

				yield return subCommand;
			}
		}


		public static bool HasSubCommands( Type paramType )
		{
			// True for any subcommand-marked property, whatever its name, without running the
			// checks in EnumerateSubCommands.
			return paramType.GetProperties().Where( propertyInfo => CommandLineSubCommand.IsSupportedProperty( propertyInfo ) ).Any();
		}


		public static MethodInfo GetValueConverterMethod( Type paramType, string converterName )
		{
			MethodInfo method;
			try
			{
				// This overload finds only public methods, static or instance, taking (string,
				// string). The return type is not checked here, so the converted object is written
				// to the property as it is.
				method = paramType.GetMethod( converterName, new[] { typeof( string ), typeof( string ) } );
				Ensure.Operation.NotNull( method );
			}
			catch
			{
				// A failed lookup, whether no match or an ambiguous one, becomes a single
				// converter-not-found error.
				throw new InvalidOperationException( CommandLineErrorMessages.ConverterNotFound );
			}

			return method;
		}


		public static MethodInfo GetDescriptionConverterMethod( Type paramType, string converterName )
		{
			MethodInfo method;
			try
			{
				// Only public static methods qualify, including static ones inherited from base
				// types; they must also return string.
				method = paramType.GetMethod( converterName, BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod, null, new[] { typeof( string ), typeof( string ) }, null );

				Ensure.Operation.NotNull( method );
				Ensure.Operation.True( method.ReturnType == typeof( string ) );
			}
			catch
			{
				throw new InvalidOperationException( CommandLineErrorMessages.DescriptionConverterInvalidType );
			}

			return method;
		}


		public static object ChangeType( object source, Type targetType )
		{
			// A nullable target converts to its underlying type: for int? the source "42" becomes
			// the int 42.
			var type = Nullable.GetUnderlyingType( targetType ) ?? targetType;

			return Convert.ChangeType( source, type );
		}
	}
}
