// Stands in for Nito.AsyncEx 4's NotifyTaskCompletion and INotifyTaskCompletion(<T>), which the
// served 5.1.2 dropped: a bindable wrapper that raises PropertyChanged when its task completes.
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Nito.AsyncEx
{
    public interface INotifyTaskCompletion : INotifyPropertyChanged
    {
        Task Task { get; }

        /// <summary>
        /// Completes when Task completes, whatever its outcome; it never faults.
        /// </summary>
        Task TaskCompleted { get; }

        TaskStatus Status { get; }

        bool IsCompleted { get; }

        bool IsNotCompleted { get; }

        bool IsSuccessfullyCompleted { get; }

        bool IsCanceled { get; }

        bool IsFaulted { get; }

        AggregateException Exception { get; }

        Exception InnerException { get; }

        string ErrorMessage { get; }
    }

    public interface INotifyTaskCompletion<TResult> : INotifyTaskCompletion
    {
        new Task<TResult> Task { get; }

        /// <summary>
        /// The task's result once it has run to completion, else default(TResult).
        /// </summary>
        TResult Result { get; }
    }

    public static class NotifyTaskCompletion
    {
        public static INotifyTaskCompletion Create(Task task)
        {
            return new NotifyTaskCompletionImplementation(task);
        }

        public static INotifyTaskCompletion<TResult> Create<TResult>(Task<TResult> task)
        {
            return new NotifyTaskCompletionImplementation<TResult>(task);
        }

        public static INotifyTaskCompletion<TResult> Create<TResult>(Func<Task<TResult>> asyncAction)
        {
            return Create(asyncAction());
        }

        private class NotifyTaskCompletionImplementation : INotifyTaskCompletion
        {
            public NotifyTaskCompletionImplementation(Task task)
            {
                this.Task = task;
                if (task.IsCompleted)
                {
                    this.TaskCompleted = System.Threading.Tasks.Task.FromResult(0);
                    return;
                }

                // Notifies on the creator's synchronization context (the UI thread for bindings),
                // or on the current scheduler where there is none.
                var scheduler = SynchronizationContext.Current == null ? TaskScheduler.Current : TaskScheduler.FromCurrentSynchronizationContext();
                this.TaskCompleted = task.ContinueWith(t => this.NotifyCompleted(), CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, scheduler);
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public Task Task { get; }

            public Task TaskCompleted { get; }

            public TaskStatus Status
            {
                get { return this.Task.Status; }
            }

            public bool IsCompleted
            {
                get { return this.Task.IsCompleted; }
            }

            public bool IsNotCompleted
            {
                get { return !this.Task.IsCompleted; }
            }

            public bool IsSuccessfullyCompleted
            {
                get { return this.Task.Status == TaskStatus.RanToCompletion; }
            }

            public bool IsCanceled
            {
                get { return this.Task.IsCanceled; }
            }

            public bool IsFaulted
            {
                get { return this.Task.IsFaulted; }
            }

            public AggregateException Exception
            {
                get { return this.Task.Exception; }
            }

            public Exception InnerException
            {
                get { return this.Exception == null ? null : this.Exception.InnerException; }
            }

            public string ErrorMessage
            {
                get { return this.InnerException == null ? null : this.InnerException.Message; }
            }

            protected virtual void NotifyCompleted()
            {
                this.OnPropertyChanged("Status");
                this.OnPropertyChanged("IsCompleted");
                this.OnPropertyChanged("IsNotCompleted");
                if (this.Task.IsCanceled)
                {
                    this.OnPropertyChanged("IsCanceled");
                }
                else if (this.Task.IsFaulted)
                {
                    this.OnPropertyChanged("IsFaulted");
                    this.OnPropertyChanged("Exception");
                    this.OnPropertyChanged("InnerException");
                    this.OnPropertyChanged("ErrorMessage");
                }
                else
                {
                    this.OnPropertyChanged("IsSuccessfullyCompleted");
                }
            }

            protected void OnPropertyChanged(string propertyName)
            {
                var handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        private sealed class NotifyTaskCompletionImplementation<TResult> : NotifyTaskCompletionImplementation, INotifyTaskCompletion<TResult>
        {
            public NotifyTaskCompletionImplementation(Task<TResult> task)
                : base(task)
            {
            }

            public new Task<TResult> Task
            {
                get { return (Task<TResult>)base.Task; }
            }

            public TResult Result
            {
                get { return this.Task.Status == TaskStatus.RanToCompletion ? this.Task.Result : default(TResult); }
            }

            protected override void NotifyCompleted()
            {
                base.NotifyCompleted();
                if (this.Task.Status == TaskStatus.RanToCompletion)
                {
                    this.OnPropertyChanged("Result");
                }
            }
        }
    }
}
