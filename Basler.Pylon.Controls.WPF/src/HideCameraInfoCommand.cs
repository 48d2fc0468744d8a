namespace Basler.Pylon.Controls.WPF
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Command for execute hide camera info panel.
    /// </summary>
    public class HideCameraInfoCommand : ICommand
    {
        #region ICommand implementation

        /// <summary>
        /// Can execute method.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        /// <returns>True.</returns>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Execute method.
        /// </summary>
        /// <param name="parameter">ICameraModel.</param>
        public void Execute(object parameter)
        {
            // Throws for a null parameter or one that is not an ICameraModel. The command holds no
            // state, so one instance can serve many models.
            var model = parameter as ICameraModel;

            if (model == null)
            {
                throw new InvalidOperationException("Model is not implements ICameraModel interface or null.");
            }

            // A CameraModel raises IsCameraInfoShown on this set even when the flag was already
            // false.
            model.IsCameraInfoShown = false;
        }

#pragma warning disable 0067
        /// <summary>
        /// Can execute changed event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // CanExecute never changes, so handlers are not stored.
            add { }
            remove { }
        }
#pragma warning restore 0067
#endregion
    }
}
