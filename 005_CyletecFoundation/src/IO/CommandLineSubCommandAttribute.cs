namespace Cyletec.Foundation.IO
{
    using System;

    /// <summary>
    /// Specify command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CommandLineSubCommandAttribute : CommandLineElementAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLineSubCommandAttribute"/> class.
        /// </summary>
        /// <param name="name">This command name.</param>
        public CommandLineSubCommandAttribute(string name)
        {
            // The name is fixed at construction; a private setter keeps it read-only after
            // attribute creation.
            this.Name = name;
        }

        /// <summary>
        /// Gets a command name.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }
    }
}
