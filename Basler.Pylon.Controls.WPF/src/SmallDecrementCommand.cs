using System;
using System.Windows.Input;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Defines the command to decrease the value of a numeric control by the small steering wheel, pressing the down key...
    /// </summary>
    internal class SmallDecrementCommand : ICommand
    {
        #region Methods from Interface
        /// <summary>
        /// Determines whether this <see cref="SmallDecrementCommand"/> can execute in its current state.
        /// </summary>
        /// <param name="parameter">
        /// The numeric parameter model whose small decrement should be performed.
        /// Must be an <see cref="INumericParameter"/>. Otherwise, the command will not have any effect.
        /// </param>
        /// <returns>Always True.</returns>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Defines the method to be called when performing a small decrement. Basically, this will decrease the value by
        /// the "small decrement value" of the parameter. Whether the value will change depends on if the new value would be
        /// within the camera specs’ defined boundaries.
        /// </summary>
        /// <param name="parameter">
        /// The numeric parameter model whose small decrement should be performed.
        /// Must be an <see cref="INumericParameter"/>. Otherwise, the command will not have any effect.
        /// </param>
        public void Execute(object parameter)
        {
            // Only a numeric model reacts; any other parameter, including null, does nothing.
            INumericParameter numericModel = parameter as INumericParameter;
            if (numericModel == null)
            {
                return;
            }

            // Range checking is left to the model, so this command never checks limits itself.
            numericModel.SmallDecrement();
        }
        #endregion Methods from Interface

        #region Events from Interface
        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // CanExecute always returns true, so subscribers are dropped on purpose and never
            // raised.
            add
            {
            }

            remove
            {
            }
        }
        #endregion Events from Interface
    }
}
