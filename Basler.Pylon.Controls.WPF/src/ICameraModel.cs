/*
 * Defines what a camera list entry exposes: the wrapped ICamera and its CameraState, selection and
 * info-visibility flags, an open/close command, RefreshState, and SetBusy, which returns an
 * IDisposable.
 */
namespace Basler.Pylon.Controls.WPF
{
    using System;
    using System.Windows.Input;
    using Basler.Pylon.Controls.Common.Cameras;

    /// <summary>
    /// A camera as the camera lister shows it.
    /// </summary>
    public interface ICameraModel
    {
        ICamera Camera { get; }

        CameraState CameraState { get; }

        bool IsSelected { get; set; }

        bool IsCameraInfoShown { get; set; }

        bool IsOpenCameraSwitcherOn { get; }

        ICommand OpenCloseCameraCommand { get; }

        void RefreshState();

        IDisposable SetBusy();
    }
}
