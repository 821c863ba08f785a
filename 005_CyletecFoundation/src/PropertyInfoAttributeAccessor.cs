/*
 * Typed extension methods over the static Attribute lookups for a property, casting the result to
 * the requested attribute type. These Attribute methods also search inherited property
 * declarations, and the single-attribute lookup returns null when none is found.
 */
using System;
using System.Reflection;

namespace Cyletec.Foundation
{
    internal static class PropertyInfoAttributeAccessor
    {
        public static TCustomAttribute GetCustomAttribute<TCustomAttribute>(this PropertyInfo target) where TCustomAttribute : Attribute
        {
            return (TCustomAttribute)Attribute.GetCustomAttribute(target, typeof(TCustomAttribute));
        }

        public static TCustomAttribute[] GetCustomAttributes<TCustomAttribute>(this PropertyInfo target) where TCustomAttribute : Attribute
        {
            return (TCustomAttribute[])Attribute.GetCustomAttributes(target, typeof(TCustomAttribute));
        }
    }
}
