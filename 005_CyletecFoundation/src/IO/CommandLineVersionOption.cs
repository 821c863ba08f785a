/*
 * Reserved "--version" option with no short name; it is always a flag taking no value.
 */
namespace Cyletec.Foundation.IO
{
	internal sealed class CommandLineVersionOption : CommandLineReservedOption
	{
		internal const string ReservedLongName = "version";

		public CommandLineVersionOption() : base( ReservedLongName ) { }

		public override bool IsFlagOption {
			get { return true; }
		}
	}
}
