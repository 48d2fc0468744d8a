/*
 * Adds single-attribute lookups for types, properties and assemblies. Each returns null when the
 * attribute is absent, and SingleOrDefault throws InvalidOperationException when more than one
 * matches.
 */
using System;
using System.Linq;
using System.Reflection;

namespace ElveDex.Common.Reflection
{
    public static class ReflectionExtensions
    {
        public static T GetCustomAttribute<T>(this Type @this, bool inherited)
            where T : Attribute
        {
            return @this.GetCustomAttributes(typeof(T), inherited).OfType<T>().SingleOrDefault();
        }

        public static T GetCustomAttribute<T>(this PropertyInfo @this, bool inherited)
            where T : Attribute
        {
            // Attribute.GetCustomAttributes honours inherited for properties, so it also searches
            // overridden base declarations.
            return Attribute.GetCustomAttributes(@this, typeof(T), inherited).OfType<T>().SingleOrDefault();
        }

        public static T GetCustomAttribute<T>(this Assembly @this)
            where T : Attribute
        {
            return Attribute.GetCustomAttributes(@this, typeof(T)).OfType<T>().SingleOrDefault();
        }
    }
}
