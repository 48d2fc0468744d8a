namespace Basler.Pylon.Controls.WPF
{
    using System.Windows;

    /// <summary>
    /// A camera routed event arguments.
    /// </summary>
    public class CameraRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the CameraRoutedEventArgs class with the specified camera instance.
        /// </summary>
        /// <param name="routedEvent">A routed event instance.</param>
        /// <param name="camera">The camera instance to use.</param>
        public CameraRoutedEventArgs(RoutedEvent routedEvent, ICamera camera)
            : base(routedEvent)
        {
            // Stored as given, because the constructor does not reject null.
            this.Camera = camera;
        }
        
        /// <summary>
        /// Gets camera instance.
        /// </summary>
        public ICamera Camera { get; private set; }
    }
}
