/*
 * Declares what a camera device exposes: its identity and availability, the current and selectable
 * resolutions and pixel formats, a push stream of frames, its setting items and capability flags.
 * Events report resolution changes, disconnection, initialization and button presses. Devices
 * raise property change notifications and must be disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace ElveDex.Camera.Interfaces
{
    public enum CameraButtons
    {
        Snapshot
    }

    [Flags]
    public enum CameraCapabilities
    {
        None = 0,
        /// <summary>
        /// Each capability is a separate bit so that capabilities can be combined. None is zero and
        /// carries no bit.
        /// </summary>
        WhiteBalanceSnapshot = 1
    }
    public interface ICameraDevice : INotifyPropertyChanged, IDisposable
    {
        string FriendlyName { get; }

        string ManufacturerDeviceName { get; }

        bool IsVideoStreamingOn { get; }

        IResolution Resolution { get; set; }

        PixelFormat PixelFormat { get; }

        float CurrentFps { get; }

        /// <summary>
        /// Frames are pushed to subscribers, not pulled. Each frame carries its own size, stride
        /// and pixel format.
        /// </summary>
        IObservable<IFrame> FrameStream { get; }

        IEnumerable<IResolution> AvailableResolutions { get; }

        IEnumerable<PixelFormat> AvailablePixelFormats { get; }

        bool IsAutoWhiteBalanceRunning { get; }

        bool IsAutoExposureRunning { get; }

        string SerialNumber { get; }

        bool IsAvailable { get; }

        /// <summary>
        /// Takes the native handle of the window that owns the settings window.
        /// </summary>
        void ShowSettingsWindow(nint parentWindowHandle);

        event EventHandler<System.EventArgs> ResolutionChanged;

        event EventHandler<System.EventArgs> Disconnected;

        event EventHandler<System.EventArgs> Initialized;

        event EventHandler<ButtonPressedEventArgs> ButtonPressed;

        ICollection<ICameraSettingItem> CameraSettingItems { get; }

        /// <summary>
        /// Test WhiteBalanceSnapshot with a flag check, since more flags can be combined.
        /// </summary>
        CameraCapabilities Capabilities { get; }

        void Reset();

        void SetAsDefault();
    }
}
