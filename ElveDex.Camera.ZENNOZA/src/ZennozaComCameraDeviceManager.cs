/*
 * Keeps an observable list of camera interfaces reported by a COM camera environment and exposes
 * camera devices built from them. The constructor creates and initializes the environment from its
 * ProgID, ties it to the current process and seeds the lists. Initialize hooks USB arrival and
 * removal so each event re-reads the camera list, which Refresh also does on demand. A re-read
 * replaces entries whose serial number is still reported, then removes and adds interfaces using
 * CameraInterfaceEqualityComparer, with collection changes passed through the dispatcher service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using Catel;
using Catel.Collections;
using Catel.IoC;
using ElveDex.DeviceWatcher;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.ZENNOZA.Com.Interfaces;
using ElveDex.Common;
using Catel.Logging;
using Catel.Services;
using ElveDex.Common.Services.Settings;

namespace ElveDex.Camera.ZENNOZA
{
    /// <summary>
    /// Exported to MEF as a shared ICameraDeviceManager, so one instance serves every importer.
    /// </summary>
    [Export(typeof(ICameraDeviceManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ZennozaComCameraDeviceManager : ICameraDeviceManager, IDisposable
    {
        // We need this secondary collection here because SynchronizedObservableCollection shows its data source as read-only collection.
        private readonly ObservableCollection<ICameraInterface> camerasObservable;
        private readonly UsbWatcher deviceWatcher;
        private readonly ICameraEnvironment environment;
        private readonly ISettingsService settingsService;

        [ImportingConstructor]
        public ZennozaComCameraDeviceManager([Import(RequiredCreationPolicy = CreationPolicy.Shared)] ISettingsService settingsService)
        {
            this.settingsService = settingsService;

            // Create environment object
            var environmentProgType = Type.GetTypeFromProgID("ElveDex.Camera.ZENNOZA.Com.RzCameraEnvironment", true);

            // The ProgID lookup above throws when that COM class is not registered, because
            // throwOnError is true.
            this.environment = (ICameraEnvironment)Activator.CreateInstance(environmentProgType);
            // A false result aborts construction with a CameraException whose inner exception
            // carries the environment's InitializationError text.
            if (!this.environment.Initialize())
                throw new CameraException($"Failed to initialize {GetType().FullName}.", new Exception(this.environment.InitializationError));
            this.environment.AssociateWithProcess(Process.GetCurrentProcess().Id);

            // Create observable collection of camera interfaces
            var cameraInterfaces = this.environment.CameraInterfaces.Cast<ICameraInterface>();
            this.camerasObservable = new ObservableCollection<ICameraInterface>(cameraInterfaces);
            this.AvailableDevices =
                new SynchronizedObservableCollection<ICameraInterface, ICameraDevice, ObservableCollection<ICameraInterface>>(this.camerasObservable, CreateCameraDevice);

            // Create USB watcher
            this.deviceWatcher = new UsbWatcher();
        }

        public ReadOnlyObservableCollection<ICameraDevice> AvailableDevices { get; }

        /// <summary>
        /// This must be called for hot-plug tracking: the watcher exists from construction, but
        /// nothing is subscribed until here. Each call adds another pair of handlers.
        /// </summary>
        public void Initialize()
        {
            this.deviceWatcher.DeviceArrival += (sender, e) => this.TrackCameraListChanges();
            this.deviceWatcher.DeviceRemoveComplete += (sender, e) => this.TrackCameraListChanges();
        }

        public void Refresh()
        {
            this.TrackCameraListChanges();
        }

        public void Dispose()
        {
            ((IDisposable)this.AvailableDevices).Dispose();
        }

        /// <summary>
        /// The environment is refreshed first because every later step reads its CameraInterfaces.
        /// The removed and added sets are computed after the in-place replacements, so they compare
        /// against the updated entries.
        /// </summary>
        private void TrackCameraListChanges()
        {
            // Refresh camera environment data
            this.environment.Refresh();

            // Create lookup list of actual cameras, based on environment's refreshed data
            var actualCamerasList = this.environment.CameraInterfaces.Cast<ICameraInterface>().ToArray();
            var comparer = new CameraInterfaceEqualityComparer();

            var dispatcher = ServiceLocator.Default.ResolveType<IDispatcherService>();

            // Check for cameras mismatch and refresh collection data
            var pairs = this.GetUpdatedCameras(actualCamerasList).ToArray();
            pairs.ForEach(x =>
            {
                dispatcher.Invoke(() => this.camerasObservable[x.Item1] = x.Item2, true);
            });

            // Camera found but not available anymore
            var removedCameras = this.camerasObservable.Except(actualCamerasList, comparer).ToArray();

            // Cameras availabe but not managed
            var addedCameras = actualCamerasList.Except(this.camerasObservable, comparer).ToArray();

            dispatcher.Invoke(() =>
            {
                removedCameras.ForEach(x => this.camerasObservable.Remove(x));
                addedCameras.ForEach(x => this.camerasObservable.Add(x));
            }, true);
        }

        /// <summary>
        /// Yields an (index, fresh interface) pair for each managed entry whose serial number
        /// appears in the refreshed list, taking the first match. For example, managed entries [A
        /// with serial 1, B with serial 2] and a refreshed list [X with serial 2] yield only (1,
        /// X).
        /// </summary>
        private IEnumerable<Tuple<int, ICameraInterface>> GetUpdatedCameras(ICameraInterface[] actualCamerasList)
        {
            for (int i = 0; i < this.camerasObservable.Count; i++)
            {
                var availableDevice = this.camerasObservable[i];
                // Find corresponding camera interface
                var cameraInterface = actualCamerasList.FirstOrDefault(y => y.SerialNumber == availableDevice.SerialNumber);
                if (cameraInterface != null)
                    yield return new Tuple<int, ICameraInterface>(i, cameraInterface);
            }
        }

        /// <summary>
        /// Any exception while building the device is swallowed, and null is returned for that
        /// interface.
        /// </summary>
        private ICameraDevice CreateCameraDevice(ICameraInterface cameraInterface)
        {
            try
            {

                return new ZennozaComCameraDevice(cameraInterface, this.settingsService);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
