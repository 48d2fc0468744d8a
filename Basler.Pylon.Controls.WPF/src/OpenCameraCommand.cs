namespace Basler.Pylon.Controls.WPF
{
    using System;
    using System.Windows.Input;
    using Basler.Pylon.Controls.Common.ErrorHandling;

    /// <summary>
    /// A command to open camera.
    /// </summary>
    internal class OpenCameraCommand : ICommand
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
            var model = parameter as ICameraModel;

            if (model == null)
            {
                throw new InvalidOperationException("Can't execute open/close camera because of null command parameter.");
            }

            // Selected before opening, so the camera is marked selected while Open runs and also
            // when it fails.
            model.IsSelected = true;

            try
            {
                // The busy handle is disposed before the catch runs, so IsBusy drops back even
                // when Open throws.
                using (model.SetBusy())
                {
                    model.Camera.Open();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and not rethrown, so the state refresh below still happens.
                ErrorHandlerHolder.HandleError(model.Camera, ex);
            }

            //refresh control state
            model.RefreshState();
        }

#pragma warning disable 0067
        /// <summary>
        /// Can execute changed event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }
#pragma warning restore 0067
#endregion
    }
}
