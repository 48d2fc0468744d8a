/*
 * Provides extension helpers for lists and sequences: bulk removal that returns the same list for
 * chaining, and position searches that walk any enumerable with a predicate or default equality,
 * returning -1 when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace Basler.Pylon.Controls.Common.Helpers
{
    public static class ListExtensions
    {
        public static IList<T> RemoveRange<T>(this IList<T> @this, IEnumerable<T> itemsToRemove)
        {
            if (itemsToRemove != null)
            {
                foreach (var item in itemsToRemove)
                {
                    // Remove takes out only the first occurrence, so an item named twice in
                    // itemsToRemove removes two copies; a null itemsToRemove is ignored.
                    @this.Remove(item);
                }
            }

            return @this;
        }

        public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            if (predicate == null)
                throw new ArgumentNullException("predicate");

            int retVal = 0;
            foreach (var item in items)
            {
                if (predicate(item))
                    return retVal;
                retVal++;
            }
            return -1;
        }

        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            return items.FindIndex(i => EqualityComparer<T>.Default.Equals(item, i));
        }
    }
}
