// Stands in for ParallelExtensionsExtras' StaTaskScheduler: a task scheduler that runs its tasks
// on a fixed number of STA threads.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace System.Threading.Tasks.Schedulers
{
    public sealed class StaTaskScheduler : TaskScheduler, IDisposable
    {
        private readonly BlockingCollection<Task> tasks = new BlockingCollection<Task>();

        private readonly List<Thread> threads;

        public StaTaskScheduler(int numberOfThreads)
        {
            if (numberOfThreads < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(numberOfThreads));
            }

            this.threads = Enumerable.Range(0, numberOfThreads).Select(i =>
            {
                var thread = new Thread(() =>
                {
                    foreach (var task in this.tasks.GetConsumingEnumerable())
                    {
                        this.TryExecuteTask(task);
                    }
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                return thread;
            }).ToList();

            this.threads.ForEach(t => t.Start());
        }

        public override int MaximumConcurrencyLevel => this.threads.Count;

        protected override void QueueTask(Task task)
        {
            this.tasks.Add(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return this.tasks.ToArray();
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return Thread.CurrentThread.GetApartmentState() == ApartmentState.STA && this.TryExecuteTask(task);
        }

        /// <summary>
        /// A second Dispose is not guarded here, so it reaches the already disposed queue; the
        /// library class sets its queue to null after the first Dispose and skips a repeat call.
        /// </summary>
        public void Dispose()
        {
            this.tasks.CompleteAdding();
            this.threads.ForEach(t => t.Join());
            this.tasks.Dispose();
        }
    }
}
