using System;

namespace Basler.Pylon.Controls.Common.Helpers
{
    /// <summary>
    /// Enables the efficient, dynamic composition of query predicates for delegates.
    /// </summary>
    public static class DelegatePredicateBuilder
    {
        /// <summary>
        /// Creates a predicate that evaluates to true.
        /// </summary>
        public static Func<T, bool> True<T>()
        {
            // Seed value for chained Or calls; False is the matching seed for And, so the neutral
            // start never decides the result.
            return (f => true);
        }

        /// <summary>
        /// Creates a predicate that evaluates to false.
        /// </summary>
        public static Func<T, bool> False<T>()
        {
            return (f => false);
        }

        /// <summary>
        /// Creates a predicate expression that represents a conditional OR operation.
        /// </summary>
        public static Func<T, bool> Or<T>(this Func<T, bool> expr1, Func<T, bool> expr2)
        {
            // Both predicates are captured, not evaluated, and expr2 runs only when expr1 returns
            // false. A null argument fails only when the result is called.
            return t => expr1.Invoke(t) || expr2.Invoke(t);
        }

        /// <summary>
        /// Creates a predicate expression that represents a conditional AND operation.
        /// </summary>
        public static Func<T, bool> And<T>(this Func<T, bool> expr1, Func<T, bool> expr2)
        {
            // expr2 runs only when expr1 returns true.
            return t => expr1.Invoke(t) && expr2.Invoke(t);
        }
    }
}
