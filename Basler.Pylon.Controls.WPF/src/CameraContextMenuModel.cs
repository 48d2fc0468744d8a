namespace Basler.Pylon.Controls.WPF
{
    using System.Windows.Input;

    /// <summary>
    /// A model for the camera context menu.
    /// </summary>
    public class CameraContextMenuModel: ICameraContextMenuModel
    {
        /// <summary>
        /// Initializes a new instance of the CameraContextMenuModel class with the specified camera instance.
        /// </summary>
        /// <param name="camera">The camera instance to use.</param>
        public CameraContextMenuModel(ICamera camera)
        {
            // Each model gets its own command instances. The commands hold no state and act on the
            // ICameraModel passed as the command parameter.
            OpenCameraCommand = new OpenCameraCommand();
            CloseCameraCommand = new CloseCameraCommand();
        }
        /// <summary>
        /// Gets or sets instance of ICommand used to open camera.
        /// </summary>
        public ICommand OpenCameraCommand { get; set; }

        /// <summary>
        /// Gets or sets instance of ICommand used to close camera.
        /// </summary>
        public ICommand CloseCameraCommand { get; set; }

    }
}
