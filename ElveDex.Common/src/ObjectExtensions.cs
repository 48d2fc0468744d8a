/*
 * Adds In extension methods that report whether a value equals any of the given candidates, using
 * default equality or a supplied comparer.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElveDex.Common
{
    public static class ObjectExtensions
    {
        public static bool In<T>(this T @this, params T[] items)
        {
            return items.Contains(@this);
        }

        public static bool In<T>(this T @this, IEqualityComparer<T> comparer, params T[] items)
        {
            return items.Contains(@this, comparer);
        }
    }
}
