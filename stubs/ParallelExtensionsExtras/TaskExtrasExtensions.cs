// Stands in for ParallelExtensionsExtras' TaskExtrasExtensions.WithTimeout: a task that mirrors the
// given one, or is canceled once the timeout passes first.
namespace System.Threading.Tasks
{
    public static class TaskExtrasExtensions
    {
        public static Task WithTimeout(this Task task, TimeSpan timeout)
        {
            return Task.WhenAny(task, Task.Delay(timeout)).ContinueWith(
                t => t.Result == task ? task : Task.FromCanceled(new CancellationToken(true)),
                TaskContinuationOptions.ExecuteSynchronously).Unwrap();
        }
    }
}
