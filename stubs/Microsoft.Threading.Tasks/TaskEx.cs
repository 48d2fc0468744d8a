// Stands in for Microsoft.Bcl.Async's TaskEx (assembly Microsoft.Threading.Tasks): the .NET 4.0
// helpers, forwarded to the framework's Task.
using Microsoft.Runtime.CompilerServices;

namespace System.Threading.Tasks
{
    public static class TaskEx
    {
        /// <summary>
        /// The library's TaskEx.Delay also takes a TimeSpan or a CancellationToken; only the int
        /// overload is here.
        /// </summary>
        public static Task Delay(int millisecondsDelay)
        {
            return Task.Delay(millisecondsDelay);
        }

        public static Task Run(Action action)
        {
            return Task.Run(action);
        }

        public static Task<TResult> Run<TResult>(Func<TResult> function)
        {
            return Task.Run(function);
        }

        public static Task Run(Func<Task> function)
        {
            return Task.Run(function);
        }

        public static Task<TResult> Run<TResult>(Func<Task<TResult>> function)
        {
            return Task.Run(function);
        }

        public static Task<TResult> FromResult<TResult>(TResult result)
        {
            return Task.FromResult(result);
        }

        public static Task WhenAll(params Task[] tasks)
        {
            return Task.WhenAll(tasks);
        }

        public static YieldAwaitable Yield()
        {
            return new YieldAwaitable();
        }
    }
}
