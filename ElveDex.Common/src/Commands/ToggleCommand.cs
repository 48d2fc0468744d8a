/*
 * Combines ICommand with a bindable on/off flag. Execute checks CanExecute itself, flips Toggled
 * (raising PropertyChanged) and then calls the action. CanExecuteChanged handlers fire on
 * RaiseCanExecuteChanged and on WPF's own requery.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace ElveDex.Common.Commands
{
    /// <summary>
    /// A command with an on/off state: each execution flips Toggled first and then runs the
    /// action, so the action sees the new state.
    /// </summary>
    public class ToggleCommand : ICommand, INotifyPropertyChanged
    {
        private readonly Action execute;

        private readonly Func<bool> canExecute;

        private bool toggled;

        public ToggleCommand(Action execute, Func<bool> canExecute = null)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool Toggled
        {
            get
            {
                return this.toggled;
            }

            private set
            {
                // The guard keeps PropertyChanged quiet for an unchanged value; since Execute
                // always negates the flag, every accepted run raises it.
                if (this.toggled != value)
                {
                    this.toggled = value;
                    this.OnPropertyChanged("Toggled");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private EventHandler canExecuteChanged;

        /// <summary>
        /// Handlers are also re-queried whenever WPF's CommandManager suggests it.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers go both to the private list that RaiseCanExecuteChanged invokes and to
            // CommandManager.RequerySuggested.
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
            return this.canExecute == null || this.canExecute();
        }

        public void Execute(object parameter)
        {
            // Re-checked because Execute can be called directly, without a control querying
            // CanExecute first; a refused call leaves Toggled unchanged.
            if (!this.CanExecute(parameter))
            {
                return;
            }

            this.Toggled = !this.Toggled;
            // If the action throws, Toggled has already flipped and stays flipped.
            this.execute();
        }

        public void RaiseCanExecuteChanged()
        {
            var handler = this.canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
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
}
