namespace ElveDex.Camera.DS
{
    using ICamera = global::ElveDex.Camera.Interfaces.ICameraDevice;
    using ICameraDeviceManager = global::ElveDex.Camera.Interfaces.ICameraDeviceManager;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    using AForge.Video.DirectShow;

    using Catel;
    using Catel.Collections;
    using Catel.IoC;
    using Catel.Services;

    using ElveDex.Camera.Interfaces.CameraInfo;
    using ElveDex.Common;
    using ElveDex.Common.Services.Settings;
    using ElveDex.DeviceWatcher;

    /// <summary>
    /// Defines the camera device manager that discovers all accessible camera devices in the machine and providing
    /// the instance of the device by its id (unique id property).
    /// </summary>
    [Export(typeof(ICameraDeviceManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CameraDeviceManager : ICameraDeviceManager, IDisposable
    {
        #region Fields

        /// <summary>
        /// The name of the resource holding the supported cameras list.
        /// </summary>
        private static byte[] bytesCL = new byte[] { 115, 99, 108, 46, 100, 97, 116 };

        /// <summary>
        /// The list of camera descriptors in observable mode.
        /// </summary>
        private readonly ObservableCollection<CamDescriptor> camerasObservable;

        /// <summary>
        /// The USB device manager object.
        /// </summary>
        private readonly UsbWatcher deviceWatcher;

        /// <summary>
        /// The disposable handling the USB device status change tracking.
        /// </summary>
        private IDisposable subscriptionUsbDevicesStatus;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraDeviceManager"/> class.
        /// </summary>
        /// <param name="settingsService">The settings service instance.</param>
        [ImportingConstructor]
        public CameraDeviceManager([Import(RequiredCreationPolicy = CreationPolicy.Shared)] ISettingsService settingsService)
        {
            // Camera discovery runs once here, so AvailableDevices is already filled before
            // Initialize starts listening for USB changes.
            var supportedCamera = EnumerateAvailableCameras();
            // The observable list is the only source the synchronized collection follows; changing
            // it adds or removes CameraDevice instances in AvailableDevices.
            this.camerasObservable = new ObservableCollection<CamDescriptor>(supportedCamera);
            this.AvailableDevices =
                new SynchronizedObservableCollection<CamDescriptor, ICamera, ObservableCollection<CamDescriptor>>(
                    this.camerasObservable,
                    x => new CameraDevice(x, settingsService));

            // The watcher is created here but nothing is subscribed until Initialize, so plug and
            // unplug events before that call are not tracked.
            this.deviceWatcher = new UsbWatcher();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the available cameras observable collection - contains devices' id's handled by the system.
        /// </summary>
        /// <remarks>
        /// Doesn't contain devices that are physically plugged in the system and not initialized.
        /// </remarks>
        public ReadOnlyObservableCollection<ICamera> AvailableDevices { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Starts tracking the USB device changes.
        /// </summary>
        public void Initialize()
        {
            // Each notification triggers a full re-enumeration, not an incremental update based on
            // the event payload.
            this.subscriptionUsbDevicesStatus =
                this.deviceWatcher.DevicesChange.Subscribe(this.TrackCameraListChanges);
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public void Refresh()
        {
            // A manual refresh passes no change info, so the removal retry loop in
            // TrackCameraListChanges never runs for it.
            this.TrackCameraListChanges();
        }

        /// <summary>
        /// Stops tracking the USB device changes.
        /// </summary>
        public void Dispose()
        {
            // The null check and reset make repeated Dispose calls harmless.
            if (this.subscriptionUsbDevicesStatus != null)
            {
                this.subscriptionUsbDevicesStatus.Dispose();
                this.subscriptionUsbDevicesStatus = null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Enumerates the available camera in the system.
        /// </summary>
        /// <returns>
        /// Returns available cameras in the system.
        /// </returns>
        private static IEnumerable<CamDescriptor> EnumerateAvailableCameras()
        {
            // The resource name is the namespace of the SettingsWindow type plus a name built from
            // the byte field, so moving that type to another namespace changes which resource is
            // read.
            var filepath = typeof(ElveDex.Camera.DS.Resources.SettingsWindow).Namespace + "." + Encoding.UTF8.GetString(bytesCL);

            var supportedCamerasList = Helper.ReadFromResource(filepath);
            // With an empty supported list nothing can match, so DirectShow enumeration is skipped
            // entirely.
            if (!supportedCamerasList.Any())
            {
                return Enumerable.Empty<CamDescriptor>();
            }

            // Only enabled entries become keys, so every Item2 in this dictionary is true.
            // ToDictionary throws if two enabled entries share the same VID and PID.
            Dictionary<VidPidDescriptor, Tuple<string, bool>> supportedCamerasByDescriptor = (
                from info in supportedCamerasList
                where info.Enabled
                select new
                {
                    Descriptor = new VidPidDescriptor((ushort)info.Vid, (ushort)info.Pid),
                    Details = new Tuple<string, bool>(info.DisplayName, info.Enabled)
                }).ToDictionary(x => x.Descriptor, y => y.Details);

            // Lists every DirectShow video input device; unsupported ones are filtered out below
            // by their VID and PID.
            var filterInfoCollection = new FilterInfoCollection(FilterCategory.VideoInputDevice).OfType<FilterInfo>();

            // The query is lazy: each enumeration of the returned sequence queries DirectShow
            // again and calls ExtractSerialNumber again, so callers should materialize it once.
            var availableCameras = filterInfoCollection
                .Select(availableCamera =>
                {
                    VidPidDescriptor descriptor;
                    var descriptorAvailable = VidPidDescriptor.TryParse(availableCamera.MonikerString, out descriptor);
                    return new
                    {
                        availableCamera.MonikerString,
                        DescriptorAvailable = descriptorAvailable,
                        SupportedAndEnabled = descriptorAvailable && supportedCamerasByDescriptor.ContainsKey(descriptor) && supportedCamerasByDescriptor[descriptor].Item2,
                        Descriptor = descriptor,
                        Name = descriptorAvailable && supportedCamerasByDescriptor.ContainsKey(descriptor) ? supportedCamerasByDescriptor[descriptor].Item1 : null
                    };
                })
                .Where(x => x.SupportedAndEnabled)
                .Select(x => new CamDescriptor(
                    x.MonikerString, CameraDeviceManager.ExtractSerialNumber(x.MonikerString), x.Descriptor, x.Name));

            return availableCameras;
        }

        /// <summary>
        /// Extract serial number from moniker string, if success <para/>
        /// generate a new ID (GUID) is failure.
        /// </summary>
        /// <param name="monikerString">
        /// The moniker string. <para/>
        /// format: @"^(.+?)vid_(?<vid>\w{4})&amp;pid_(?<pid>\w{4})(&amp;.+?&amp;)(?<serial>\w+)&amp;.*$";
        /// </param>
        /// <returns>
        /// Return VID_PID_SerialNumber if extraction is success;
        /// otherwise return a random generated uuid;
        /// </returns>
        private static string ExtractSerialNumber(string monikerString)
        {
            // format: @"^(.+?)vid_(?<vid>\w{4})&pid_(?<pid>\w{4})(&.+?&)(?<serial>\w+)&.*$";
            string[] keys = new string[] { "vid", "pid", "serial" };
            // For a moniker such as "...usb#vid_045c&pid_076e&mi_00#6&17034458&0&0000#..." the
            // groups give vid 045c, pid 076e and serial 17034458, so the result is
            // "045c-076e-17034458".
            string pattern = @"^(.+?)vid_(?<vid>\w{4})&pid_(?<pid>\w{4})(&.+?&)(?<serial>\w+)&.*$";
            var regexMatch = Regex.Match(monikerString, pattern);
            var matchGroups = regexMatch.Groups;

            var count = matchGroups.Count;
            if (count <= 1)
            {
                return Guid.NewGuid().ToString();
            }

            return string.Join("-", keys.Select(n =>
            {
                var group = matchGroups[n];
                // When the match fails, every named group fails, so the result is three freshly
                // generated GUIDs joined by "-", different on every call.
                if (!group.Success)
                {
                    return Guid.NewGuid().ToString();
                }

                return group.Value;
            }));
        }

        /// <summary>
        /// Tracks the camera device list changes - removes non-existing cameras and adds the camera when they are
        /// plugged in.
        /// </summary>
        /// <param name="deviceChangeInfo">The device change information.</param>
        private void TrackCameraListChanges(DeviceChangeInfo deviceChangeInfo = null)
        {
            var actualCamerasList = EnumerateAvailableCameras().ToArray();
            
            // on device removal event bypass.
            if (deviceChangeInfo != null && deviceChangeInfo.ChangeEvent == DeviceChangeEvent.DeviceRemovalComplete)
            {
                // Right after a removal the device can still be listed, so the list is re-read up
                // to three times, 2 s apart, until it becomes shorter. This blocks the calling
                // thread for up to about 6 s.
                var refreshedCamerasList = actualCamerasList;
                for (int retriesLeft = 3; refreshedCamerasList.Count() <= actualCamerasList.Count() && retriesLeft > 0; retriesLeft--)
                {
                    Thread.Sleep(2000);
                    refreshedCamerasList = EnumerateAvailableCameras().ToArray();
                }
                actualCamerasList = refreshedCamerasList;
            }

            var comparer = new CamDescriptorEqualityComparer();
            IDispatcherService dispatcherService = ServiceLocator.Default.ResolveType<IDispatcherService>();

            // Replacements are applied by index before anything is removed, because removals would
            // shift the indices that GetUpdatedCameras computed. ToArray also runs the iterator
            // here, which is where its duplicate-moniker exception surfaces.
            this.GetUpdatedCameras(actualCamerasList).ToArray().ForEach(
                x => dispatcherService.Invoke(() => this.camerasObservable[x.Item1] = x.Item2, true));

            // Both differences are computed with the descriptor comparer against the list as it
            // stands after the in-place updates.
            var removedCameras = this.camerasObservable.Except(actualCamerasList, comparer).ToArray();

            var addedCameras = actualCamerasList.Except(this.camerasObservable, comparer).ToArray();

            // The collection is bound to the UI through AvailableDevices, so removals and
            // additions are sent to the dispatcher together as a single batch.
            dispatcherService.Invoke(
                () =>
                {
                    removedCameras.ForEach(x => this.camerasObservable.Remove(x));
                    addedCameras.ForEach(x => this.camerasObservable.Add(x));
                }, true);
        }

        /// <summary>
        /// Gets the updated cameras assembled as camera descriptor, and indices of the cameras at the currently available cameras.
        /// </summary>
        /// <param name="actualCamerasList">The actual cameras list (currently available descriptors).</param>
        /// <returns>
        /// Returns the index of @camera and @camera itself.
        /// </returns>   
        private IEnumerable<Tuple<int, CamDescriptor>> GetUpdatedCameras(CamDescriptor[] actualCamerasList)
        {
            // intersects descriptor id (monikerstring) coinciding with another camera available camera id.
            // If Yes, the camera is working and the cameraDevice not is updated.
            // Otherwise, update the camera with new camera descriptor.
            for (int index = 0; index < this.camerasObservable.Count; index++)
            {
                // Cameras with no matching moniker are skipped here and left for the removal step
                // in TrackCameraListChanges.
                var availableCameraInstance = this.camerasObservable[index];
                var details = actualCamerasList.Where(y => y.MonikerString == availableCameraInstance.MonikerString).ToArray();
                if (details.Length == 1)
                {
                    yield return new Tuple<int, CamDescriptor>(index, details[0]);
                    continue;
                }

                if (details.Length > 1)
                {
                    // Monikers are expected to be unique among enumerated devices; a duplicate
                    // aborts the whole update.
                    throw new Exception("Found more than one camera instance with the same Id.");
                }
            }
        }

        #endregion
    }
}
