/*
 * Keeps an observable list of attached DirectShow cameras whose USB vendor and product ids are
 * enabled in a supported-camera list read from an embedded resource, and exposes each one as a
 * CameraDevice. The constructor enumerates the cameras once. After Initialize, every USB device
 * change re-enumerates the cameras and reconciles the list, and Refresh does the same on demand.
 * Reconciliation first replaces entries whose monikers still match, then removes vanished
 * descriptors and adds new ones, all through the dispatcher service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using AForge.Video.DirectShow;
using Catel.Collections;
using Catel.IoC;
using Catel.Services;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.DS;
using ElveDex.Camera.Interfaces.CameraInfo;
using ElveDex.Common;
using ElveDex.Common.Services.Settings;
using ElveDex.DeviceWatcher;


using Enumerable = System.Linq.Enumerable;
using Resources = ElveDex.Camera.ValneRa.Resources;

namespace ElveDex.Camera.ValneRa
{
    /// <summary>
    /// Shared export, so importers from the same container get one manager and one device list.
    /// </summary>
    [Export(typeof (ICameraDeviceManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CameraDeviceManager : ICameraDeviceManager, IDisposable
    {
        #region fields

        /// <summary>
        /// Decoded as UTF-8 and appended to the resource namespace to name the embedded
        /// supported-camera resource.
        /// </summary>
        private static byte[] bytesCL = { 0x73, 0x63, 0x6c, 0x2e, 0x64, 0x61, 0x74 };

        /// <summary>
        /// Source of AvailableDevices; after construction only TrackCameraListChanges changes it.
        /// </summary>
        private readonly ObservableCollection<CamDescriptor> camerasObservable;        

        private readonly UsbWatcher deviceWatcher;
        private IDisposable subscriptionUsbDevicesStatus;

        #endregion

        [ImportingConstructor]
        public CameraDeviceManager(
            [Import(RequiredCreationPolicy = CreationPolicy.Shared)] ISettingsService settingsService)
        {
            var availableDevices = EnumerateAvailableCameras();
            camerasObservable = new ObservableCollection<CamDescriptor>(availableDevices);
            
            // Each descriptor is wrapped in a CameraDevice that shares the one injected settings
            // service.
            AvailableDevices = new SynchronizedObservableCollection<CamDescriptor, ICameraDevice, ObservableCollection<CamDescriptor>>(
                camerasObservable, 
                x => (ICameraDevice)new CameraDevice(x, settingsService));

            deviceWatcher = new UsbWatcher();
        }

        #region public methods

        public ReadOnlyObservableCollection<ICameraDevice> AvailableDevices { get; private set; }

        public void Initialize()
        {            
            // Without this call the list stays as it was enumerated in the constructor.
            subscriptionUsbDevicesStatus = deviceWatcher.DevicesChange.Subscribe(TrackCameraListChanges);
        }

        public void Refresh()
        {
            this.TrackCameraListChanges();
        }

        public void Dispose()
        {
            // The null check makes repeated Dispose calls, or Dispose without Initialize, do
            // nothing.
            if (subscriptionUsbDevicesStatus != null)
            {
                subscriptionUsbDevicesStatus.Dispose();
                subscriptionUsbDevicesStatus = null;
            }
        }

        #endregion

        #region private methods

        private static IEnumerable<CamDescriptor> EnumerateAvailableCameras()
        {
            var supportedCamerasInfo = Helper.ReadFromResource(typeof(Resources.SettingsWindow).Namespace + "." + System.Text.Encoding.UTF8.GetString(bytesCL));

            if (!supportedCamerasInfo.Any())
            {
                return Enumerable.Empty<CamDescriptor>();
            }

            // Keys rely on VidPidDescriptor value equality, so two entries with the same Vid and
            // Pid make ToDictionary throw.
            var supportedCamerasByDescriptor = supportedCamerasInfo.ToDictionary(
                x => new VidPidDescriptor(
                    (UInt16) x.Vid,
                    (UInt16) x.Pid),
                x => new { x.DisplayName, x.Enabled });

            var camFilters = new FilterInfoCollection(FilterCategory.VideoInputDevice);

            var availableDevices = camFilters.OfType<FilterInfo>()
                .Select(
                    x =>
                    {
                        VidPidDescriptor vidPid;
                        var parseSucceed = VidPidDescriptor.TryParse(x.MonikerString, out vidPid);

                        // A device is kept only when its moniker parses to a Vid/Pid pair that is
                        // present in the supported list and marked Enabled; its name comes from
                        // that entry.
                        return new { x.MonikerString, ParseSucceed = parseSucceed, Enabled = (parseSucceed && supportedCamerasByDescriptor.ContainsKey(vidPid) && supportedCamerasByDescriptor[vidPid].Enabled), Descriptor = vidPid, Name = (parseSucceed && supportedCamerasByDescriptor.ContainsKey(vidPid)? supportedCamerasByDescriptor[vidPid].DisplayName : null)};
                    })
                .Where(x => x.Enabled)
                .Select( 
                    x => new CamDescriptor(
                        x.MonikerString,
                        ExtractSerialNumber(x.MonikerString), x.Descriptor, x.Name));

            // The result is deferred: filtering and mapping rerun on every enumeration of it, so
            // callers materialize it once.
            return availableDevices;
        }

        /// <summary>
        /// Builds 'vid-pid-serial' from the moniker; for one containing
        /// 'vid_1a2b&amp;pid_0c3d&amp;mi_00#6&amp;abc1&amp;0' it returns '1a2b-0c3d-abc1', because
        /// the lazy ampersand group takes '&amp;mi_00#6&amp;' and the serial runs up to the next
        /// ampersand.
        /// </summary>
        private static string ExtractSerialNumber(string monikerString)
        {
            var serialNumberRegexGroups = new []{"vid", "pid", "serial"};
            var quseryString = @"^(.+?)vid_(?<vid>\w{4})&pid_(?<pid>\w{4})(&.+?&)(?<serial>\w+)&.*$";
            var matchGroups = Regex.Match(monikerString, quseryString).Groups;

            if (matchGroups.Count <= 1)
            {
                return Guid.NewGuid().ToString();
            }

            return String.Join(@"-", serialNumberRegexGroups.Select(n =>
                                        {
                                            var group = matchGroups[n];
                                            // A group that did not match becomes a fresh GUID, so
                                            // that part differs on every enumeration.
                                            return group.Success ? group.Value : Guid.NewGuid().ToString();
                                        }));
        }

        /// <summary>
        /// Receives change info from the watcher subscription and null from Refresh; only arrival
        /// events trigger the retry wait below.
        /// </summary>
        private void TrackCameraListChanges(DeviceChangeInfo deviceChangeInfo = null)
        {
            var actualCamerasList = EnumerateAvailableCameras().ToArray();

            /* 
            for Arrival event, add delay to avoid incomplete device listing during device enumerating 
            sometimes system notified incomplete devices list after a new device arrival
            */
            if (deviceChangeInfo != null && deviceChangeInfo.ChangeEvent == DeviceChangeEvent.DeviceArrival)
            {
                var initialCamerasList = actualCamerasList;
                // Retries up to three times, two seconds apart, while the count has not grown past
                // the first read, blocking the caller for at most six seconds; if a second camera
                // shows up on the first retry, the loop stops after one sleep.
                for (int i = 3; actualCamerasList.Count() <= initialCamerasList.Count() && (i > 0); i--)
                {
                    Thread.Sleep(2000);
                    actualCamerasList = EnumerateAvailableCameras().ToArray();                    
                }
            }

            var camIdEqualityComparer = new CamDescriptorEqualityComparer();

            var dispatcherService = ServiceLocator.Default.ResolveType<IDispatcherService>();

            // ToArray takes every index/descriptor pair from the pre-update list before any slot
            // is replaced; each replacement refreshes a still-present camera without a remove and
            // add.
            GetUpdatedCameras(actualCamerasList).ToArray().ForEach(
                x => dispatcherService.Invoke(() => camerasObservable[x.Item1] = x.Item2, true));

            // Compared with the comparer above rather than by MonikerString, and snapshotted
            // before the dispatcher call.
            var removedCameras = camerasObservable.Except(actualCamerasList, camIdEqualityComparer).ToArray();
            var addedCameras = actualCamerasList.Except(camerasObservable, camIdEqualityComparer).ToArray();

            dispatcherService.Invoke(
                () =>
                    {
                        removedCameras.ForEach(x => camerasObservable.Remove(x));
                        addedCameras.ForEach(x => camerasObservable.Add(x));
                    }, true);
        }

        /// <summary>
        /// Pairs each slot index with the new descriptor of the same MonikerString; unmatched slots
        /// yield nothing and are left for the removal step.
        /// </summary>
        private IEnumerable<Tuple<int, CamDescriptor>> GetUpdatedCameras(CamDescriptor[] actualCamerasList)
        {
            for (var i = 0; i < camerasObservable.Count; i++)
            {
                var availableCameraInstance = camerasObservable[i];

                var actualCameraInstance = actualCamerasList.Where(y => y.MonikerString == availableCameraInstance.MonikerString).ToArray();

                if (actualCameraInstance.Length == 1)
                {
                    yield return new Tuple<int, CamDescriptor>(i, actualCameraInstance[0]);
                }
                else if (actualCameraInstance.Length > 1)
                {
                    // Thrown during the caller's ToArray, before any change is made, so
                    // camerasObservable stays as it was.
                    throw new Exception("Found more than one camera instance with the same Id.");
                }
            }
        }

        #endregion
    }
}
