using System;
using System.Diagnostics.Contracts;
using System.Linq.Expressions;

namespace ElveDex.Camera.Interfaces
{
    /// <summary>
    /// Contains dynamicly constructed math operators base 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class Operator<T>
    {
        #region Static methods

        /// <summary>
        /// Built once per closed type T by the static constructor and shared afterwards.
        /// </summary>
        private static readonly Func<T, T, T> add;
        private static readonly Func<T, T, T> subtract;

        static Operator()
        {
            // For a type without + or -, this does not throw; it stores a delegate that throws
            // InvalidOperationException when called.
            add = CreateExpression<T, T, T>(Expression.Add);
            subtract = CreateExpression<T, T, T>(Expression.Subtract);
        }

        /// <summary>
        /// Add method.
        /// </summary>
        /// <value>The add.</value>
        public static Func<T, T, T> Add
        {
            get
            {
                return add;
            }
        }

        /// <summary>
        /// Subtract method.
        /// </summary>
        /// <value>The subtract.</value>
        public static Func<T, T, T> Subtract
        {
            get
            {
                return subtract;
            }
        }

        /// <summary>
        /// Creates an expression used for quick caluclation between two complex objects.
        /// </summary>
        /// <typeparam name="TArg1">Argument type 1</typeparam>
        /// <typeparam name="TArg2">Argument type 2</typeparam>
        /// <typeparam name="TResult">Result type</typeparam>
        /// <param name="body">The expression to compile as calcalation fomula</param>
        /// <returns>Method for calcaulation between two objects</returns>
        public static Func<TArg1, TArg2, TResult> CreateExpression<TArg1, TArg2, TResult>(
            Func<Expression, Expression, BinaryExpression> body)
        {
            // The one-argument form never retries with casts.
            return CreateExpression<TArg1, TArg2, TResult>(body, false);
        }

        /// <summary>
        /// Method for calcaulation between two objects
        /// </summary>
        /// <typeparam name="TArg1">Argument type 1</typeparam>
        /// <typeparam name="TArg2">Argument type 2</typeparam>
        /// <typeparam name="TResult">Result type</typeparam>
        /// <param name="body">The expression to compile as calcalation fomula</param>
        /// <param name="castArgsToResultOnFailure">Indicates whether arguments should be cast to <typeparamref name="TResult"/> on failure</param>
        /// <returns>
        /// variable method that do calculations processing an expression as a calcaultion fomula;
        /// if no expression can be compiled, a method that throws <see cref="InvalidOperationException"/> when invoked
        /// </returns>
        public static Func<TArg1, TArg2, TResult> CreateExpression<TArg1, TArg2, TResult>(
            Func<Expression, Expression, BinaryExpression> body,
            bool castArgsToResultOnFailure)
        {
            // Create an expression such as 
            //     (lhs, rhs) => lhs op rhs
            ParameterExpression lhsArg = Expression.Parameter(typeof(TArg1), "lhs");
            ParameterExpression rhsArg = Expression.Parameter(typeof(TArg2), "rhs");

            try
            {
                // The inner catch only handles operator lookup failures; whatever else goes wrong,
                // the retry included, reaches the outer fallback.
                try
                {
                    return Expression.Lambda<Func<TArg1, TArg2, TResult>>
                        (
                            body.Invoke(lhsArg, rhsArg),
                            new[] { lhsArg, rhsArg }
                        ).Compile();
                }
                catch (InvalidOperationException)
                {
                    // Try the expression again with appropriate cast arguments to Result type
                    //     (lhs, rhs) => (TResult)lhs op (TResult)rhs
                    if (!castArgsToResultOnFailure
                        || (typeof(TArg1) == typeof(TResult) && typeof(TArg2) == typeof(TResult)))
                    {
                        throw;
                    }

                    // Only the arguments whose type differs are converted. Example: int with long
                    // giving long converts only the int argument.
                    Expression castLhsArg = typeof(TArg1) == typeof(TResult)
                        ? lhsArg
                        : Expression.Convert(lhsArg, typeof(TResult));
                    Expression castRhsArg = typeof(TArg2) == typeof(TResult)
                        ? rhsArg
                        : Expression.Convert(rhsArg, typeof(TResult));

                    return Expression.Lambda<Func<TArg1, TArg2, TResult>>
                        (
                            body.Invoke(castLhsArg, castRhsArg),
                            new[] { lhsArg, rhsArg }
                        ).Compile();
                }
            }
            catch (Exception exc)
            {
                // Final fallback - compile a lambda expression that will throw InvalidOperationException whenever invoked
                string message = exc.Message;
                Func<TArg1, TArg2, TResult> result = delegate
                {
                    throw new InvalidOperationException(message);
                };
                Contract.Assume(result != null);
                return result;
            }
        }
        #endregion
    }
}
