/*
 * Wraps a replaceable camera device in a stable object identified by serial number, so callers
 * keep one Camera while the device behind it is attached, detached or swapped. The device is held
 * in two places: the device field, and a BehaviorSubject that also drives FrameStream.
 * ConnectDevice hooks the device's events and publishes it to the subject. DisconnectDevice
 * publishes null, unhooks the events, disposes the device and clears the field. Device events are
 * re-raised with this Camera as sender, and two device property names are mapped to this class's
 * names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera
{
    public class Camera : ICamera
    {
        #region Fields
        [SuppressMessage(
          "Microsoft.Reliability",
          "CA2213:DisposableFieldsShouldBeDisposed",
          Justification = "Framework design.")]
        private ICameraDevice device;
        private bool disposed;
        private readonly IObservable<IFrame> frameSource;
        /// <summary>
        /// Holds the current device, or null while none is attached; being a BehaviorSubject, it
        /// replays the latest value to the frame pipeline built in the constructor.
        /// </summary>
        private readonly ISubject<ICameraDevice> deviceObserver = new BehaviorSubject<ICameraDevice>(null);
        #endregion

        #region Events
        /// <summary>
        /// Events start with an empty delegate, so the class can raise them without a null check.
        /// </summary>
        public event EventHandler<EventArgs> ResolutionChanged = delegate { };
        public event EventHandler<EventArgs> Disconnected = delegate { };
        public event EventHandler<EventArgs> Connected = delegate { };
        public event EventHandler<ButtonPressedEventArgs> ButtonPressed = delegate { };
        #endregion

        #region Ctors
        public Camera(ICameraDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");


            // Runs before frameSource is built; the BehaviorSubject keeps the device just
            // published, so the pipeline below still starts on it.
            ConnectDevice(device);
            SerialNumber = device.SerialNumber;
            // Switch drops the previous device's frames each time a new value arrives. Null maps
            // to Never, so subscribers receive nothing but stay subscribed. Example: device A
            // attached gives A's frames; disconnect gives silence; ConnectDevice(B) gives B's
            // frames on the same subscription.
            frameSource = this.deviceObserver.Select(x => x == null ? Observable.Never<IFrame>() : x.FrameStream).Switch();
        }
        #endregion

        #region Properties
        public string SerialNumber { get; }

        public IObservable<IFrame> FrameStream => this.frameSource ?? Observable.Empty<IFrame>();
        public String Name => this.device?.FriendlyName;
        public float Fps => this.device?.CurrentFps ?? 0;
        public IResolution Resolution => device?.Resolution;
        public PixelFormat PixelFormat => this.device?.PixelFormat ?? PixelFormats.Rgb24;

        public bool IsVideoStreamingOn => device != null && device.IsVideoStreamingOn;
        public bool IsAvailable => device != null && device.IsAvailable;
        /// <summary>
        /// With no device, a fresh empty collection is returned, so anything added to it is not
        /// kept.
        /// </summary>
        public ICollection<ICameraSettingItem> CameraSettingItems
        {
            get
            {
                if (device != null)
                    return device.CameraSettingItems;

                ICollection<ICameraSettingItem> collection = new Collection<ICameraSettingItem>();
                return collection;
            }
        } 

        #endregion

        #region Methods

        public void ShowSettingsModalDialog(IntPtr winHandle)
        {
            this.device?.ShowSettingsWindow(winHandle);
        }
        #endregion
      
        #region IDisposable implementation
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public override bool Equals(object obj)
        {
            var cam = obj as Camera;

            if (cam == null)
                return false;

            // Equality depends only on the serial number; two cameras with null serials count as
            // equal.
            return (cam.SerialNumber == null) ? SerialNumber == null : cam.SerialNumber.Equals(SerialNumber);
        }

        public override int GetHashCode() => SerialNumber == null ? 0 : SerialNumber.GetHashCode();


        #region Virtuals
        /// <summary>
        /// Only an explicit Dispose detaches and disposes the device; the flag is set either way,
        /// so later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
                return;


            if (disposing)
                this.DisconnectDevice();

            this.disposed = true;
        }
        #endregion

        #region Resource management
        /// <summary>
        /// Returning early for the same device stops its handlers being attached twice. Any other
        /// current device is first fully disconnected, which disposes it and raises Disconnected.
        /// </summary>
        internal void ConnectDevice(ICameraDevice newDevice)
        { 
            if (device == newDevice)
                return;

            if (this.device != null)
                this.DisconnectDevice();

            this.device = newDevice;
            this.device.ResolutionChanged += this.DeviceResolutionChanged;

            this.device.Disconnected += this.DeviceDisconnected;
            this.device.Initialized += this.DeviceInitialized;
            this.device.ButtonPressed += this.DeviceOnButtonPressed;

            this.Connected(this, EventArgs.Empty);
            // Publishing the device moves every FrameStream subscriber onto this device's frames.
            this.deviceObserver.OnNext(this.device);

            this.device.PropertyChanged += this.DeviceOnPropertyChanged;
        }

        /// <summary>
        /// Translates device property names into this class's names, for example FriendlyName into
        /// Name; any other name is ignored.
        /// </summary>
        private void DeviceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVideoStreamingOn")
            {
                this.OnPropertyChanged("IsVideoStreamingOn");    
            }
            else if (e.PropertyName == "FriendlyName")
            {
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The null check lets this run more than once, from the device's own Disconnected event,
        /// from the aggregator and from Dispose. Null is published first so frame subscribers leave
        /// the device before it is disposed.
        /// </summary>
        internal void DisconnectDevice()
        {
            if (device == null)
                return;
            this.deviceObserver.OnNext(null);

            this.device.PropertyChanged -= this.DeviceOnPropertyChanged;
            this.device.ResolutionChanged -= this.DeviceResolutionChanged;

            this.device.Disconnected -= this.DeviceDisconnected;
            this.device.Initialized -= this.DeviceInitialized;
            this.device.ButtonPressed -= this.DeviceOnButtonPressed;

            this.device.Dispose();
            this.device = null;

            this.Disconnected(this, EventArgs.Empty);
        }

        /// <summary>
        /// Re-raises the change with this Camera as sender and also signals a Resolution property
        /// change.
        /// </summary>
        private void DeviceResolutionChanged(object sender, EventArgs e)
        {
            this.ResolutionChanged(this, e);
            this.OnPropertyChanged("Resolution");
        }

        private void DeviceOnButtonPressed(object sender, ButtonPressedEventArgs e)
        {
            this.ButtonPressed(this, e);
        }

        /// <summary>
        /// A device that reports its own disconnection is unhooked and disposed like any other.
        /// </summary>
        private void DeviceDisconnected(object sender, EventArgs e)
        {
            this.DisconnectDevice();
        }

        /// <summary>
        /// Connected can therefore fire both when a device is attached and when it later reports
        /// initialization.
        /// </summary>
        private void DeviceInitialized(object sender, EventArgs e)
        {
            this.Connected(this, e);
        }
        #endregion

        [field:NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            var handler = this.PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
