/*
 * Lets the COM task interfaces be awaited as .NET Tasks. AsTask registers a private ComAction
 * wrapper as the completion callback. When the COM side executes it, the outcome of GetResult, or
 * its exception, is copied into a TaskCompletionSource. The GetAwaiter extensions call AsTask, so
 * each await creates a fresh Task and registers another callback.
 */
using System;
using System.Threading.Tasks;

namespace ElveDex.Common.Com.Interfaces
{
    public static class TaskExtensions
    {
        public static Task AsTask(this ITask comTask)
        {
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            // The result is read only inside the callback, so the returned Task stays pending
            // until the COM side calls Execute.
            comTask.OnCompleted(new ComAction(() =>
            {
                try
                {
                    comTask.GetResult();
                    tcs.TrySetResult(null);
                }
                catch (OperationCanceledException)
                {
                    // An OperationCanceledException yields a canceled Task rather than a faulted
                    // one, and the Try setters ignore repeat callbacks.
                    tcs.TrySetCanceled();
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                }
            }));
            return tcs.Task;
        }

        public static Task<object> AsTask(this ITaskWithResult comTask)
        {
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            comTask.OnCompleted(new ComAction(() =>
            {
                try
                {
                    var result = comTask.GetResult();
                    tcs.TrySetResult(result);
                }
                catch (OperationCanceledException)
                {
                    tcs.TrySetCanceled();
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                }
            }));
            return tcs.Task;  
        }

        /// <summary>
        /// Lets an ITask be awaited directly.
        /// </summary>
        public static System.Runtime.CompilerServices.TaskAwaiter GetAwaiter(this ITask comTask)
        {
            var task = comTask.AsTask();
            return task.GetAwaiter();
        }

        public static System.Runtime.CompilerServices.TaskAwaiter<object> GetAwaiter(this ITaskWithResult comTask)
        {
            var task = comTask.AsTask();
            return task.GetAwaiter();
        }

        /// <summary>
        /// Adapts a managed delegate to IAction so a lambda can be handed to COM.
        /// </summary>
        private class ComAction : IAction
        {
            private readonly Action action;

            public ComAction(Action action)
            {
                this.action = action;
            }

            public void Execute()
            {
                action();
            }
        }
    }
}
