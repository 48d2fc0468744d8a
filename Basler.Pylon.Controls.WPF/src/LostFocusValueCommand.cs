using System;
using System.Windows;
using System.Windows.Input;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Defines the command to move the focus to a new control after lost focus (or value).
    /// </summary>
    /// <typeparam name="T">The type of the control. Must be derived from DependencyObject.</typeparam>
    internal class LostFocusValueCommand<T> : ICommand where T : DependencyObject
    {
        #region Methods from Interface
        /// <summary>
        /// Determines whether this <see cref="LostFocusValueCommand{T}"/> can execute in its current state.
        /// </summary>
        /// <param name="parameter">The control need to move to the new control.</param>
        /// <returns>Always True.</returns>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Defines the method to be called when changing the focus.
        /// </summary>
        /// <param name="parameter">The control need to move to the new control.</param>
        public void Execute(object parameter)
        {
            // Anything that is not a T, including null, is ignored without error.
            T element = parameter as T;
            if (element == null)
            {
                return;
            }

            // Setting the logical focus in the element's own focus scope also works when that
            // scope is not currently active, where a plain Focus call may not.
            DependencyObject scopeObject = FocusManager.GetFocusScope( element );
            FocusManager.SetFocusedElement(scopeObject, (IInputElement) element);
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // CanExecute is constant, so there is never a change to announce and handlers need not
            // be stored.
            add
            {
            }

            remove
            {
            }
        }
        #endregion Methods from Interface
    }
}
