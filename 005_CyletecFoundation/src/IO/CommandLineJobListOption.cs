namespace Cyletec.Foundation.IO
{
    /// <summary>
    /// Job list command line option.
    /// </summary>
    internal class CommandLineJobListOption : CommandLineReservedOption
    {
        /// <summary>
        /// Reserved long name.
        /// </summary>
        internal const string ReservedLongName = "job-list";

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLineJobListOption"/> class.
        /// </summary>
        public CommandLineJobListOption()
            : base(ReservedLongName)
        {
        }

        /// <summary>
        /// Gets a value indicating wether this option is flag option.
        /// </summary>
        public override bool IsFlagOption
        {
            // This reserved option takes a value, so the parser consumes an argument after
            // --job-list.
            get { return false; }
        }
    }
}
