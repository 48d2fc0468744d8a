// Stands in for Nito.AsyncEx 4's non-generic TaskCompletionSource, which the served 5.1.2 dropped:
// a TaskCompletionSource<object> whose Task is a plain Task.
using System;
using System.Threading.Tasks;

namespace Nito.AsyncEx
{
    public sealed class TaskCompletionSource
    {
        private readonly TaskCompletionSource<object> source = new TaskCompletionSource<object>();

        public Task Task
        {
            get { return this.source.Task; }
        }

        public bool TrySetResult()
        {
            return this.source.TrySetResult(null);
        }

        public bool TrySetException(Exception exception)
        {
            return this.source.TrySetException(exception);
        }
    }
}
