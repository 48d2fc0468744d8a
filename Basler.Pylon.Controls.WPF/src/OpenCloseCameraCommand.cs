/*
 * Toggles a camera from its current state, delegating to the separate open and close commands,
 * then marks the model selected and refreshes its bound state.
 */
namespace Basler.Pylon.Controls.WPF
{
    using System;
    using System.Windows.Input;
    using Basler.Pylon.Controls.Common.Cameras;
    using Basler.Pylon.Controls.Common.ErrorHandling;

    /// <summary>
    /// A command to handle camera open/close events.
    /// </summary>
    internal class OpenCloseCameraCommand : ICommand
    {
        private readonly ICommand openCameraCommand = new OpenCameraCommand();
        private readonly ICommand closeCameraCommand = new CloseCameraCommand();

        /// <summary>
        /// Build command parameters for command reference
        /// </summary>
        public static object BuildCommandParameter(bool isOpenCommand, ICameraModel model)
        {
            // Pairs the open or close flag with the model in a Tuple.
            return new Tuple<bool, ICameraModel>(isOpenCommand, model);
        }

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
            // A direct cast, so a non-null parameter of another type throws InvalidCastException
            // before the null check.
            var model = (ICameraModel)parameter;

            if (model == null)
            {
                throw new InvalidOperationException("Can't execute open/close camera because of null command parameter.");
            }

            try
            {
                // Only Open and Idle act; a Busy or Unavailable camera is left alone but is still
                // selected and refreshed below.
                if (model.CameraState == CameraState.Open)
                {
                    closeCameraCommand.Execute(model);
                }
                else if (model.CameraState == CameraState.Idle)
                {
                    openCameraCommand.Execute(model);
                }
            }
            catch (Exception ex)
            {
                // The inner commands handle their own camera errors, so this catches failures
                // outside them, such as reading CameraState.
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
            // CanExecute is always true, so handlers are dropped and never raised.
            add { }
            remove { }
        }
#pragma warning restore 0067
#endregion
    }
}
