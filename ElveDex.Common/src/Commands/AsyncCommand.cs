/*
 * Provides ICommand objects for async methods. ExecuteAsync converts the binding parameter to T,
 * starts the method, publishes the task as Execution (raising PropertyChanged) and raises
 * CanExecuteChanged both before and after awaiting it, so bound controls re-query CanExecute when
 * a run starts and again when it ends. The non-generic AsyncCommand maps parameterless delegates
 * onto AsyncCommand<object> by ignoring the parameter.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Nito.AsyncEx;

namespace ElveDex.Common.Commands
{
    /// <summary>
    /// Runs an asynchronous method taking a typed parameter. Execution reports the last run.
    /// With disableWhileExecuting, CanExecute is false until that run has finished.
    /// </summary>
    public class AsyncCommand<T> : IAsyncCommand
    {
        private readonly Func<T, Task> execute;

        private readonly Func<T, bool> canExecute;

        private readonly bool disableWhileExecuting;

        /// <summary>
        /// Replaced on each run, so when runs overlap it tracks only the most recent one.
        /// </summary>
        private INotifyTaskCompletion execution;

        private EventHandler canExecuteChanged;

        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool disableWhileExecuting = false)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            this.execute = execute;
            this.canExecute = canExecute;
            this.disableWhileExecuting = disableWhileExecuting;
        }

        public AsyncCommand(Func<T, Task> execute, bool disableWhileExecuting)
            : this(execute, null, disableWhileExecuting)
        {
        }

        public INotifyTaskCompletion Execution
        {
            get
            {
                return this.execution;
            }

            private set
            {
                this.execution = value;
                this.OnPropertyChanged("Execution");
            }
        }

        /// <summary>
        /// False before the first run.
        /// </summary>
        private bool IsExecuting
        {
            get
            {
                return this.execution != null && !this.execution.IsCompleted;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers are also re-queried whenever WPF's CommandManager suggests it.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers go both to the private list that RaiseCanExecuteChanged invokes and to
            // CommandManager.RequerySuggested, which WPF raises by itself, e.g. after input.
            add
            {
                this.canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                this.canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            // Checked before the user's predicate, so a running command is disabled even when
            // canExecute would allow it.
            if (this.disableWhileExecuting && this.IsExecuting)
            {
                return false;
            }

            return this.canExecute == null || this.canExecute(ConvertParameter(parameter));
        }

        /// <summary>
        /// Errors of the run are rethrown to the dispatcher; Execution holds them too.
        /// </summary>
        public async void Execute(object parameter)
        {
            await this.ExecuteAsync(parameter);
        }

        /// <summary>
        /// A method that returns no task counts as done at once.
        /// </summary>
        public async Task ExecuteAsync(object parameter)
        {
            // The method runs synchronously up to its first await before Execution is set. An
            // exception thrown before it returns a task escapes from here and leaves Execution
            // unchanged.
            var task = this.execute(ConvertParameter(parameter)) ?? Task.FromResult<object>(null);
            this.Execution = NotifyTaskCompletion.Create(task);
            // Raised after Execution is set, so a disableWhileExecuting command reports false from
            // this point on.
            this.RaiseCanExecuteChanged();
            try
            {
                await task;
            }
            finally
            {
                // In finally, so the command is re-enabled even when the task faults or is
                // cancelled.
                this.RaiseCanExecuteChanged();
            }
        }

        public void RaiseCanExecuteChanged()
        {
            var handler = this.canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// E.g. with T = int and parameter "5": it is not an int and not null, so
        /// Convert.ChangeType yields 5; for T = int? the conversion targets int. A null parameter
        /// gives default(T), and with T = object any non-null parameter passes the first check.
        /// </summary>
        private static T ConvertParameter(object parameter)
        {
            if (parameter is T)
            {
                return (T)parameter;
            }

            if (parameter == null || typeof(T) == typeof(object))
            {
                return default(T);
            }

            return (T)Convert.ChangeType(parameter, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// An <see cref="AsyncCommand{T}"/> whose method takes no parameter.
    /// </summary>
    public class AsyncCommand : AsyncCommand<object>
    {
        /// <summary>
        /// The parameterless predicate is wrapped only when one is given, so a null canExecute
        /// stays null and the command is enabled whenever no run blocks it.
        /// </summary>
        public AsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool disableWhileExecuting = false)
            : base(WrapExecute(execute), canExecute == null ? null : new Func<object, bool>(parameter => canExecute()), disableWhileExecuting)
        {
        }

        public AsyncCommand(Func<Task> execute, bool disableWhileExecuting)
            : this(execute, null, disableWhileExecuting)
        {
        }

        /// <summary>
        /// Checked here because the wrapping lambda is never null, so the base constructor's null
        /// check could not catch a missing method.
        /// </summary>
        private static Func<object, Task> WrapExecute(Func<Task> execute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            return parameter => execute();
        }
    }
}
