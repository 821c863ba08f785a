namespace Cyletec.Foundation.IO
{
	// Modify `ReservedOptionNames` in `CommandLineUtility` when adding new reserved options
	internal sealed class CommandLineHelpOption : CommandLineReservedOption
	{
		internal const char   ReservedShortName = 'h';
		internal const string ReservedLongName  = "help";

		/// <summary>
		/// Reserved as both "-h" and "--help"; it takes a value, so it is not a flag.
		/// </summary>
		public CommandLineHelpOption() : base( ReservedShortName, ReservedLongName ) { }

		public override bool IsFlagOption {
			get { return false; }
		}
	}
}
