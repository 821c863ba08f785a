namespace Cyletec.Foundation.IO
{
    using System.Collections.Generic;

    /// <summary>
    /// A reserved option which is registered in a command line.
    /// </summary>
    internal abstract class CommandLineReservedOption : ICommandLineOption
    {
        /// <summary>
        /// The list of option values.
        /// </summary>
        private readonly List<string> values = new List<string>();

        /// <summary>
        /// The number of the option values which is held by command line options.
        /// </summary>
        private Stack<int> states = new Stack<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLineReservedOption"/> class.
        /// </summary>
        /// <param name="shortName">A short name without prefix.</param>
        public CommandLineReservedOption(char shortName)
        {
            // The char becomes a single-letter string; ShortName has no prefix, and the "-" is
            // added by GetShortNameWithPrefix.
            this.ShortName = shortName.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLineReservedOption"/> class.
        /// </summary>
        /// <param name="longName">A long name without prefix.</param>
        public CommandLineReservedOption(string longName)
        {
            this.LongName = longName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLineReservedOption"/> class.
        /// </summary>
        /// <param name="shortName">A short name without prefix.</param>
        /// <param name="longName">A long name without prefix.</param>
        public CommandLineReservedOption(char shortName, string longName)
        {
            this.ShortName = shortName.ToString();
            this.LongName = longName;
        }

        /// <summary>
        /// Gets the name that is shown in error message and results.
        /// </summary>
        public virtual string Name
        {
            // Gives names without prefixes, for example "x, xxx" rather than "-x, --xxx".
            get { return this.GetNames(); }
        }

        /// <summary>
        /// Gets or sets the short name of this option.
        /// </summary>
        public string ShortName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the long name of this option.
        /// </summary>
        public string LongName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this command line option is hidden option.
        /// </summary>
        public bool IsHiddenOption
        {
            // Reserved options are never hidden, so they always appear in help.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating wether this option is flag option.
        /// </summary>
        public abstract bool IsFlagOption
        {
            get;
        }

        /// <summary>
        /// Gets the list of option values.
        /// </summary>
        public IReadOnlyList<string> Values
        {
            get { return this.values; }
        }

        #region Command Line Option Interface

        /// <summary>
        /// Gets the short name of this command line option with prefix.
        /// </summary>
        /// <returns>The short name of this command line option.</returns>
        public string GetShortNameWithPrefix()
        {
            if (string.IsNullOrEmpty(this.ShortName))
            {
                // Null, not empty, means no short name, so GetNamesWithPrefix can drop it with ??.
                return null;
            }

            return "-" + this.ShortName;
        }

        /// <summary>
        /// Gets the long name of this command line option with prefix.
        /// </summary>
        /// <returns>The long name of this command line option.</returns>
        public string GetLongNameWithPrefix()
        {
            if (string.IsNullOrEmpty(this.LongName))
            {
                return null;
            }

            return "--" + this.LongName;
        }

        /// <summary>
        /// Gets the names of this option like '-x, --xxx'.
        /// </summary>
        /// <returns>The names of this option (ex. '-x, --xxx').</returns>
        public string GetNames()
        {
            if (string.IsNullOrEmpty(this.ShortName))
            {
                // Both names empty produces an empty string rather than null.
                return this.LongName ?? string.Empty;
            }

            if (string.IsNullOrEmpty(this.LongName))
            {
                return this.ShortName ?? string.Empty;
            }

            return this.ShortName + ", " + this.LongName;
        }

        /// <summary>
        /// Gets the names of this option with prefix like '-x, --xxx'.
        /// </summary>
        /// <returns>The names of this option (ex. '-x, --xxx').</returns>
        public string GetNamesWithPrefix()
        {
            if (string.IsNullOrEmpty(this.ShortName))
            {
                return this.GetLongNameWithPrefix() ?? string.Empty;
            }

            if (string.IsNullOrEmpty(this.LongName))
            {
                return this.GetShortNameWithPrefix() ?? string.Empty;
            }

            return this.GetShortNameWithPrefix() + ", " + this.GetLongNameWithPrefix();
        }

        #endregion

        #region public method

        /// <summary>
        /// Add an new option value.
        /// </summary>
        /// <param name="value">An option value.</param>
        public void AddOptionValue(string value)
        {
            // A null value is ignored, so a flag option with no argument adds nothing.
            if (value != null)
            {
                this.values.Add(value);
            }
        }

        /// <summary>
        /// Push status to stack.
        /// </summary>
        public void PushState()
        {
            this.states.Push(this.values.Count);
        }

        /// <summary>
        /// Pop status from stack.
        /// </summary>
        public void PopState()
        {
            // Values added since the matching PushState are truncated; a PopState without a prior
            // PushState throws from Peek.
            this.values.RemoveRange(this.states.Peek(), this.values.Count - this.states.Peek());
            this.states.Pop();
        }
        #endregion
    }
}
