/*
 * An ICommand that forwards to a TargetCommand that can be swapped at runtime. The optional
 * execute and canExecute delegates take precedence, and each receives the current target with the
 * parameter. It re-raises the target's CanExecuteChanged as its own and raises it again on every
 * target swap, so bound controls re-query.
 */
using System;
using System.Windows.Input;

namespace ElveDex.Common.Behaviors
{
    public class TunnelCommand : ICommand
    {
        public ICommand TargetCommand
        {
            get
            {
                return targetCommand;
            }
            set
            {
                // Assigning the same reference raises no event and changes no subscription.
                if (value == targetCommand)
                {
                    return;
                }
                if (targetCommand != null)
                {
                    targetCommand.CanExecuteChanged -= targetCommandCanExecuteChangedHandler;
                }
                targetCommand = value;
                if (targetCommand != null)
                {
                    targetCommand.CanExecuteChanged += targetCommandCanExecuteChangedHandler;
                }
                // Raised after each real swap, including to or from null, so CanExecute is asked
                // again against the new target.
                OnCanExecuteChanged();
            }
        }

        public TunnelCommand()
        {
            // The handler is created once and reused for both subscribe and unsubscribe.
            targetCommandCanExecuteChangedHandler = OnTargetCommandCanExecuteChanged;
        }

        public TunnelCommand(Action<ICommand, object> execute, 
                             Func<ICommand, object, bool> canExecute)
            : this()
        {
            executeHandler = execute;
            canExecuteHandler = canExecute;
        }

        private void OnTargetCommandCanExecuteChanged(object sender, EventArgs e)
        {
            OnCanExecuteChanged();
        }

        #region ICommand Memebers

        public bool CanExecute(object parameter)
        {
            // Copying the target to a local means the checks and the call below all use one
            // instance, even if it is swapped meanwhile.
            var target = targetCommand;

            // The delegate decides even when no target is set; without a delegate, a null target
            // yields false.
            if (canExecuteHandler != null)
            {
                return canExecuteHandler(target, parameter);
            }

            if (target == null)
            {
                return false;
            }

            return target.CanExecute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        private void OnCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            this.OnCanExecuteChanged();
        }

        public void Execute(object parameter)
        {
            var target = targetCommand;

            // The delegate runs even when the target is null; without one, the target runs only if
            // set, else nothing happens.
            if (executeHandler != null)
            {
                executeHandler(target, parameter);
            }
            else if (target != null)
            {
                target.Execute(parameter);
            }
        }

        #endregion // ICommand Memebers

        private ICommand targetCommand;

        private readonly Action<ICommand, object> executeHandler;
        private readonly Func<ICommand, object, bool> canExecuteHandler;
        private readonly EventHandler targetCommandCanExecuteChangedHandler;
    }
}
