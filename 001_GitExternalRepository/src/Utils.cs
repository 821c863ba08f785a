using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GitExternalRepository
{
    public static class Utils
    {
        /// <summary>
        /// The concrete classes of this assembly that derive from T.
        /// </summary>
        public static IEnumerable<Type> GetInheritedClasses<T>()
        {
            return Assembly.GetExecutingAssembly().GetTypes().Where(x => x.IsClass && !x.IsAbstract && x.IsSubclassOf(typeof(T)));
        }
    }
}
