// Stands in for Microsoft.Bcl.Async's awaiters (Microsoft.Runtime.CompilerServices) and its
// AwaitExtensions, wrapping the framework's own awaiters.
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Microsoft.Runtime.CompilerServices
{
    public struct YieldAwaitable
    {
        public YieldAwaiter GetAwaiter()
        {
            return new YieldAwaiter();
        }

        public struct YieldAwaiter : ICriticalNotifyCompletion
        {
            public bool IsCompleted
            {
                get { return false; }
            }

            public void OnCompleted(System.Action continuation)
            {
                Task.Yield().GetAwaiter().OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(System.Action continuation)
            {
                Task.Yield().GetAwaiter().UnsafeOnCompleted(continuation);
            }

            public void GetResult()
            {
            }
        }
    }

    public struct TaskAwaiter<TResult> : ICriticalNotifyCompletion
    {
        private readonly System.Runtime.CompilerServices.TaskAwaiter<TResult> awaiter;

        private TaskAwaiter(System.Runtime.CompilerServices.TaskAwaiter<TResult> awaiter)
        {
            this.awaiter = awaiter;
        }

        public bool IsCompleted
        {
            get { return this.awaiter.IsCompleted; }
        }

        public static implicit operator TaskAwaiter<TResult>(System.Runtime.CompilerServices.TaskAwaiter<TResult> awaiter)
        {
            return new TaskAwaiter<TResult>(awaiter);
        }

        public void OnCompleted(System.Action continuation)
        {
            this.awaiter.OnCompleted(continuation);
        }

        public void UnsafeOnCompleted(System.Action continuation)
        {
            this.awaiter.UnsafeOnCompleted(continuation);
        }

        public TResult GetResult()
        {
            return this.awaiter.GetResult();
        }
    }
}

namespace System
{
    public static class AwaitExtensions
    {
        /// <summary>
        /// Unlike Microsoft.Bcl.Async, which also gives plain Task a GetAwaiter, only
        /// Task&lt;TResult&gt; gets one here. Since Task&lt;TResult&gt; has its own GetAwaiter
        /// instance method, which C# picks over an extension, await uses the framework's awaiter,
        /// and this runs only when called by name.
        /// </summary>
        public static Microsoft.Runtime.CompilerServices.TaskAwaiter<TResult> GetAwaiter<TResult>(this Task<TResult> task)
        {
            return task.GetAwaiter();
        }
    }
}
