using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyletec.Foundation
{
    /// <summary>
    /// The ForEach and IsEmpty calls that the parsers make on arrays, lists, dictionaries and
    /// other sequences.
    /// </summary>
    internal static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// The action also gets the zero-based index of each item.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            var index = 0;
            foreach (var item in source)
            {
                action(item, index++);
            }
        }

        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }
    }
}
