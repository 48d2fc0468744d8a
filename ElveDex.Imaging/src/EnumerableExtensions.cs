/*
 * Adds two eager helpers, ForEach and AddRange, which walk their input at once. It also adds a
 * lazy DistinctUntilChanged, which yields items only while its result is enumerated.
 */
using System;
using System.Collections.Generic;

namespace ElveDex.Imaging
{
    /// <summary>
    /// Sequence helpers used across the imaging code.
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

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Drops each item that equals the one before it.
        /// </summary>
        public static IEnumerable<T> DistinctUntilChanged<T>(this IEnumerable<T> source)
        {
            var comparer = EqualityComparer<T>.Default;
            // hasPrevious lets the first item through even when it equals default(T).
            var hasPrevious = false;
            var previous = default(T);
            foreach (var item in source)
            {
                // For the input 1, 1, 2, 1 this yields 1, 2, 1: only adjacent repeats are dropped,
                // unlike Distinct.
                if (!hasPrevious || !comparer.Equals(previous, item))
                {
                    yield return item;
                }

                hasPrevious = true;
                previous = item;
            }
        }
    }
}
