/*
 * Declares a renderer that turns incoming frames into a WPF ImageSource. It can be started,
 * stopped and cleared, and exposes a view port, a visibility switch, display and acquisition frame
 * rates, and events for view port and frame resolution changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ElveDex.Camera.Interfaces
{
    public interface IRenderer : INotifyPropertyChanged, IDisposable
	{
		ImageSource Image { get; }
		IRenderingFrame RenderingFrame { get; }

        int DisplayFramesPerSecond { get; }

        int AcquisitionFramesPerSecond { get; }

        bool IsVisible { get; set; }

        ViewPort ViewPort { get; set; }

        void StartRendering();
		void Render(IFrame frame);

		void StopRendering();
		void Clear();

		/// <summary>
		/// This overload takes a frame that is already byte aligned and returns the bitmap through
		/// an out parameter.
		/// </summary>
		void Render(IRenderingFrame frame, out BitmapSource b);

        event EventHandler ViewPortChanged;
        event EventHandler<SizeChangedEventArgs> FrameResolutionChanged;
    }
}
