using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Controls the streaming shown in an image viewer.
    /// </summary>
    public class StreamController : Control
    {
        /// <summary>
        /// Starts streaming.
        /// </summary>
        public static readonly RoutedCommand StartStreamingCommand = new RoutedCommand("StartStreaming", typeof(StreamController));

        /// <summary>
        /// Identifies the <see cref="ActiveViewer"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ActiveViewerProperty = DependencyProperty.Register(
            "ActiveViewer", typeof(ImageViewer), typeof(StreamController), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the image viewer that shows the stream.
        /// </summary>
        public ImageViewer ActiveViewer
        {
            get { return (ImageViewer)GetValue(ActiveViewerProperty); }
            set { SetValue(ActiveViewerProperty, value); }
        }
    }
}
