/*
 * Contract for turning grab results into a bindable WPF image, reporting display and acquisition
 * frame rates, with start, per-result render, stop and clear calls.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Basler.Pylon.Controls.WPF
{
    public interface IRenderer : INotifyPropertyChanged, IDisposable
    {
        ImageSource Image { get; }
        IImage NativeImage { get; }

        int DisplayFramesPerSecond { get; }
        int AcquisitionFramesPerSecond { get; }

        Boolean IsVisible { get; set; }

        void StartRendering();
        void Render(IGrabResult grabResult);
        void StopRendering();
        void Clear();
    }
}
