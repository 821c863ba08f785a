namespace Cyletec.Foundation.IO
{
    using System;

    /// <summary>
    /// This represents an exception when there is an error in
    /// the command line parameter that was specified by the user.
    /// </summary>
    internal class InvalidCommandLineArgsException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCommandLineArgsException"/> class.
        /// </summary>
        /// <param name="elementName">Arg name or Option name.</param>
        /// <param name="errorMessage">Error message</param>
        internal InvalidCommandLineArgsException(string elementName, string errorMessage)
            : this(new CommandLineErrorInfo(elementName, errorMessage))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCommandLineArgsException"/> class.
        /// </summary>
        /// <param name="elementName">Arg name or Option name.</param>
        /// <param name="elementValue">Arg value or Option value.</param>
        /// <param name="errorMessage">Error message</param>
        internal InvalidCommandLineArgsException(string elementName, object elementValue, string errorMessage)
            : this(new CommandLineErrorInfo(elementName, elementValue, errorMessage))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCommandLineArgsException"/> class.
        /// </summary>
        /// <param name="errorInfo">Error message</param>
        internal InvalidCommandLineArgsException(CommandLineErrorInfo errorInfo)
            : base(errorInfo.ErrorMessage)
        {
            // Keeps the structured element name and value next to the base Message for error
            // reporting.
            this.ErrorInfo = errorInfo;
        }

        /// <summary>
        /// Gets error information.
        /// </summary>
        public CommandLineErrorInfo ErrorInfo
        {
            get;
            private set;
        }
    }
}
