namespace Basler.Pylon.Controls.WPF
{
    using System;
    using System.Windows.Input;
    using Basler.Pylon.Controls.Common.ErrorHandling;

    /// <summary>
    /// A command to close camera.
    /// </summary>
    internal class CloseCameraCommand : ICommand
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

            try
            {
                // The busy handle is disposed before the catch runs, so IsBusy drops back even
                // when Close throws.
                using (model.SetBusy())
                {
                    model.Camera.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors go to the shared handler and are not rethrown, so the selection and the
                // state refresh below still happen.
                ErrorHandlerHolder.HandleError(model.Camera, ex);
            }

            model.IsSelected = true;

            // refresh control state
            model.RefreshState();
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
