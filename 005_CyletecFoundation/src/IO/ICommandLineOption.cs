using Cyletec.Foundation.Text;
using System.Collections.Generic;

namespace Cyletec.Foundation.IO
{
    internal interface ICommandLineOption
    {
        string Name { get; }
        string ShortName { get; }
        /// <summary>
        /// An option can be known by both a short and a long name; the methods below give them with
        /// the prefix added or in a combined form.
        /// </summary>
        string LongName { get; }

        /// <summary>
        /// A flag option carries no value; otherwise Values collects each string passed to
        /// AddOptionValue.
        /// </summary>
        bool IsFlagOption { get; }
        bool IsHiddenOption { get; }
        IReadOnlyList<string> Values { get; }

        /// <summary>
        /// Gets the short name of the option with prefix.
        /// </summary>
        /// <returns>The short name of the option.</returns>
        string GetShortNameWithPrefix();

        /// <summary>
        /// Gets the long name of the option with prefix.
        /// </summary>
        /// <returns>The long name of the option.</returns>
        string GetLongNameWithPrefix();

        /// <summary>
        /// Gets the names of the option.
        /// </summary>
        /// <returns>The names of the option.</returns>
        string GetNames();

        /// <summary>
        /// Gets the names of the option with prefix.
        /// </summary>
        /// <returns>The names of the option with prefix.</returns>
        string GetNamesWithPrefix();

        /// <summary>
        /// Adds an option value.
        /// </summary>
        /// <param name="value">The option value.</param>
        void AddOptionValue(string value);

        /// <summary>
        /// Push current state of the option.
        /// </summary>
        void PushState();

        /// <summary>
        /// Restore state of the option.
        /// </summary>
        void PopState();
    }
}
