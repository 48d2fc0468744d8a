// Stands in for the Basler pylon .NET SDK (Basler.Pylon): cameras, camera info and the device
// finder. This machine has no pylon camera, so CameraFinder.Enumerate finds none.
using System;
using System.Collections.Generic;

namespace Basler.Pylon
{
    public interface ICameraInfo : IEnumerable<KeyValuePair<string, string>>
    {
        string this[string key] { get; }

        string GetValueOrDefault(string key, string defaultValue);
    }

    public interface ICamera : IDisposable
    {
        ICameraInfo CameraInfo { get; }

        IParameterCollection Parameters { get; }

        IStreamGrabber StreamGrabber { get; }

        bool IsConnected { get; }

        bool IsOpen { get; }

        event EventHandler<EventArgs> ConnectionLost;

        event EventHandler<EventArgs> CameraClosed;

        event EventHandler<EventArgs> CameraOpened;

        bool Open(int timeoutMs, TimeoutHandling timeoutHandling);

        ICamera Open();

        void Close();
    }

    public enum TimeoutHandling
    {
        ThrowException
    }

    public enum DeviceAccessibilityInfo
    {
        Ok,
        Opened,
        OpenedExclusively,
        NotReachable
    }

    public static class CameraInfoKey
    {
        public const string DeviceType = "DeviceClass";
        public const string FullName = "FullName";
        public const string FriendlyName = "FriendlyName";
        public const string UserDefinedName = "UserDefinedName";
        public const string ModelName = "ModelName";
        public const string VendorName = "VendorName";
        public const string SerialNumber = "SerialNumber";
        public const string DeviceIpAddress = "IpAddress";
        public const string DeviceMacAddress = "MacAddress";
        public const string DeviceGUID = "DeviceGUID";
        public const string SpeedSupportBitmask = "SpeedSupportBitmask";
    }

    public static class DeviceType
    {
        public const string GigE = "BaslerGigE";
        public const string Usb = "BaslerUsb";
        public const string CameraLink = "BaslerCameraLink";
    }

    /// <summary>
    /// Finds the cameras attached to this machine: there are none.
    /// </summary>
    public static class CameraFinder
    {
        public static List<ICameraInfo> Enumerate()
        {
            return new List<ICameraInfo>();
        }

        public static DeviceAccessibilityInfo GetDeviceAccessibilityInfo(ICameraInfo cameraInfo)
        {
            // This is a fixed value for every camera info; pylon asks the device itself and can
            // also report Ok, Opened or OpenedExclusively.
            return DeviceAccessibilityInfo.NotReachable;
        }
    }

    /// <summary>
    /// A camera for a camera info. Without a device behind it, it cannot be opened.
    /// </summary>
    public class Camera : ICamera
    {
        public Camera(ICameraInfo cameraInfo)
        {
            CameraInfo = cameraInfo;
        }

        public ICameraInfo CameraInfo { get; private set; }

        /// <summary>
        /// This returns null where pylon returns the camera's parameter collection, so any
        /// parameter lookup through this stub's camera throws NullReferenceException.
        /// </summary>
        public IParameterCollection Parameters { get { return null; } }

        public IStreamGrabber StreamGrabber { get { return null; } }

        public bool IsConnected { get { return false; } }

        public bool IsOpen { get { return false; } }

        public event EventHandler<EventArgs> ConnectionLost;

        public event EventHandler<EventArgs> CameraClosed;

        public event EventHandler<EventArgs> CameraOpened;

        public bool Open(int timeoutMs, TimeoutHandling timeoutHandling)
        {
            // This always throws, whatever the timeout, where pylon opens the device or waits up
            // to the timeout.
            throw new InvalidOperationException("The camera device is not reachable.");
        }

        public ICamera Open()
        {
            Open(0, TimeoutHandling.ThrowException);
            return this;
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}
