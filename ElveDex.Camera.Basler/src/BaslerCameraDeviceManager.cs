/*
 * Keeps an observable list of Basler cameras that are open or can be opened, and exposes it as
 * camera devices. The constructor fills the list from the pylon camera provider. After that,
 * provider events re-sync the list on the dispatcher, and so do USB arrival and removal events
 * once Initialize has run. Each camera maps to one device object held in a weak table.
 */
namespace ElveDex.Camera.Basler
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using global::Basler.Pylon;
    using global::Basler.Pylon.Controls.Common.Cameras;

    using Catel.Collections;
    using Catel.IoC;
    using Catel.Services;

    using ElveDex.Camera.Interfaces;
    using ElveDex.Common;
    using ElveDex.DeviceWatcher;

    [Export(typeof(ICameraDeviceManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BaslerCameraDeviceManager : ICameraDeviceManager, IDisposable
    {
        /// <summary>
        /// Passed to camera.Open in TryOpen; an open that takes longer throws, and that camera is
        /// skipped.
        /// </summary>
        private const int CameraOpenTimeoutMs = 3000;

        private readonly ObservableCollection<ICamera> camerasObservable;

        private readonly UsbWatcher deviceWatcher;

        private readonly SynchronizedObservableCollection<ICamera, ICameraDevice, ObservableCollection<ICamera>> externalInterfaceCameras;
        /// <summary>
        /// Keyed weakly on the camera object, so an entry lives as long as its ICamera and repeated
        /// lookups return the same device.
        /// </summary>
        private readonly ConditionalWeakTable<ICamera, ICameraDevice> devices = new ConditionalWeakTable<ICamera, ICameraDevice>();
        private readonly ICameraProvider provider = new CameraProvider(true);

        public BaslerCameraDeviceManager()
        {
            provider.Actualize();

            // This query is lazy: TryOpen runs when the ObservableCollection constructor
            // enumerates it, and cameras that cannot be opened are left out.
            var cameras = provider.Cameras.Where(c => c.IsOpen || TryOpen(c));
            
            camerasObservable = new ObservableCollection<ICamera>(cameras);
            InitCamerasChangeTracking();
            
            externalInterfaceCameras = new SynchronizedObservableCollection<ICamera, ICameraDevice, ObservableCollection<ICamera>>(camerasObservable, GetDevice);

            deviceWatcher = new UsbWatcher();
        }

        public ReadOnlyObservableCollection<ICameraDevice> AvailableDevices => externalInterfaceCameras;

        public void Initialize()
        {
            // Until this is called, USB plug and unplug events trigger no re-sync; each further
            // call adds another pair of handlers.
            deviceWatcher.DeviceArrival += (sender, e) => { TrackCameraListChanges(); };
            deviceWatcher.DeviceRemoveComplete += (sender, e) => { TrackCameraListChanges(); };
        }

        public void Refresh()
        {
            provider.Actualize();
        }

        public void Dispose()
        {
            ((IDisposable)AvailableDevices).Dispose();
        }

        private void InitCamerasChangeTracking()
        {
            provider.CameraDisconnected += (sender, args) => { this.RemoveCamera(args); };
            provider.CameraListChanged += (sender, args) => { this.TrackCameraListChanges(); };
        }

        private void RemoveCamera(CameraEventArgs args)
        {
            // Queued asynchronously, so the collection and anything bound to it change only on the
            // dispatcher thread.
            ServiceLocator.Default.ResolveType<IDispatcherService>().BeginInvoke(() => camerasObservable.Remove(args.Camera));
        }

        private void TrackCameraListChanges()
        {
            ServiceLocator.Default.ResolveType<IDispatcherService>().BeginInvoke(
                () =>
                    {
                        var cameras = provider.Cameras;
                        var equalityComparer = new CameraEqualityComparer();
                        // Diffs by CameraEqualityComparer: with {A, B} listed and {B, C} from the
                        // provider, A is removed and C is added if it is or can be opened.
                        var remove =
                            camerasObservable.Except(cameras, equalityComparer)
                                .ToArray();
                        var add =
                            cameras.Except(camerasObservable, equalityComparer)
                                .Where(c => c.IsOpen || TryOpen(c))
                                .ToArray();

                        // Both arrays are built first, so the collection is not modified while
                        // Except enumerates it.
                        remove.ForEach(x => camerasObservable.Remove(x));
                        add.ForEach(x => camerasObservable.Add(x));
                    });
        }

        private ICameraDevice GetDevice(ICamera camera)
        {
            return devices.GetValue(camera, c => new BaslerCameraDevice(c));
        }

        private bool TryOpen(ICamera camera)
        {
            // Cameras not reported as accessible are rejected without an open attempt.
            if (CameraFinder.GetDeviceAccessibilityInfo(camera.CameraInfo) != DeviceAccessibilityInfo.Ok)
            {
                return false;
            }
            try
            {
                camera.Open(CameraOpenTimeoutMs, TimeoutHandling.ThrowException);
            }
            catch (Exception)
            {
                return false;
            }
            // IsOpen decides the result even when Open returned without throwing.
            return camera.IsOpen;
        }
    }
}
