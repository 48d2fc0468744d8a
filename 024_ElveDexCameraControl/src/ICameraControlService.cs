using System;
using System.ComponentModel;

namespace ElveDex.Camera.Control
{
    public interface ICameraControlService : INotifyPropertyChanged
    {
        bool IsPreviewActive { get; }

        /// <summary>
        /// Raised when preview turns on or off; handlers read IsPreviewActive for the new state.
        /// </summary>
        event EventHandler<CameraEventArgs> PreviewStateChanged;
    }
}
