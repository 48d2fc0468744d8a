/*
 * Keeps a live list of connected ToupCam cameras whose model names are enabled in an embedded
 * resource list, and exposes each one as an ICameraDevice. The constructor enumerates the cameras
 * once. Initialize hooks USB arrival and removal events, and those events and Refresh all run the
 * same reconciliation pass. That pass swaps in fresh instances for ids still present, then removes
 * vanished cameras and adds new ones on the dispatcher. The synchronized collection mirrors those
 * edits into CameraDevice wrappers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Subjects;
using System.Text;
using Catel.Collections;
using Catel.IoC;
using Catel.Services;
using ElveDex.Camera.Alverel.CCI;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.Interfaces.CameraInfo;
using ElveDex.Camera.Alverel.Resources;
using ElveDex.Common;
using ElveDex.Common.Services.Settings;
using ElveDex.DeviceWatcher;

namespace ElveDex.Camera.Alverel
{
    [Export(typeof(ICameraDeviceManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CameraDeviceManager : ICameraDeviceManager, IDisposable
    {
        /// <summary>
        /// Resource name stored as UTF-8 bytes; it is decoded and appended to the SettingsWindow
        /// type's namespace to locate the embedded camera model list.
        /// </summary>
        private static byte[] camerasListFileName = new byte[] { 115, 99, 108, 46, 100, 97, 116 };

        /// <summary>
        /// Raw instances that the reconciliation edits; AvailableDevices is the wrapped read-only
        /// view of this collection.
        /// </summary>
        private readonly ObservableCollection<ToupCam.Instance> camerasObservable;
        private readonly UsbWatcher deviceWatcher;

        [ImportingConstructor]
        public CameraDeviceManager([Import(RequiredCreationPolicy = CreationPolicy.Shared)] ISettingsService settingsService)
        {
            var cameras = EnumerateAvailableCameras();
            camerasObservable = new ObservableCollection<ToupCam.Instance>(cameras);
            AvailableDevices = new SynchronizedObservableCollection<ToupCam.Instance, ICameraDevice, ObservableCollection<ToupCam.Instance>>(
                camerasObservable,
                x =>
                {
                    // The resource is reread for every wrapped camera; an enabled entry for the
                    // model always exists here because EnumerateAvailableCameras filters on the
                    // same condition.
                    var displayName = Helper.ReadFromResource(typeof(SettingsWindow).Namespace + "." + Encoding.UTF8.GetString(camerasListFileName))
                        .First(i => i.Enabled && i.ModelName == x.model.name).DisplayName;
                    return new CameraDevice(x, settingsService, displayName);
                });

            // Created here, but its events are only subscribed in Initialize, so USB changes go
            // untracked until Initialize is called.
            deviceWatcher = new UsbWatcher();
        }

        public ReadOnlyObservableCollection<ICameraDevice> AvailableDevices { get; private set; }

        /// <summary>
        /// Each call adds another pair of handlers, so calling it twice makes every USB event
        /// reconcile twice.
        /// </summary>
        public void Initialize()
        {
            // Track devices changes
            deviceWatcher.DeviceArrival += (sender, e) =>
            {
                TrackCameraListChanges();
            };
            deviceWatcher.DeviceRemoveComplete += (sender, e) =>
            {
                TrackCameraListChanges();
            };
        }

        public void Refresh()
        {
            TrackCameraListChanges();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Enumerates cameras on request.
        /// </summary>
        private static IEnumerable<ToupCam.Instance> EnumerateAvailableCameras()
        {
            // A set of enabled model names; duplicate entries in the resource collapse to one.
            var cameras = new HashSet<string>(
                Helper.ReadFromResource(
                    typeof (SettingsWindow).Namespace + "." + Encoding.UTF8.GetString(camerasListFileName))
                        .Where(x => x.Enabled)
                        .Select(x => x.ModelName));

            // With no enabled models, the hardware is not enumerated at all.
            if (cameras.Count == 0)
            {
                return Enumerable.Empty<ToupCam.Instance>();
            }

            return ToupCam.Enum().Where(x => cameras.Contains(x.model.name));
        }

        /// <summary>
        /// Tracks cameras list changes.
        /// </summary>
        private void TrackCameraListChanges()
        {
            // Materialized so the hardware is enumerated only once per pass.
            var actualCamerasList = EnumerateAvailableCameras().ToArray();
            var comparer = new InstanceEqualityComparer();
            var dispatcherService = ServiceLocator.Default.ResolveType<IDispatcherService>();

            // Update all the cameras with the same Id
            GetUpdatedCameras(actualCamerasList).ToArray().ForEach(x =>
            {
                dispatcherService.Invoke(() => camerasObservable[x.Item1] = x.Item2, true);
            });

            // Remove missing cameras
            var removedCameras = camerasObservable.Except(actualCamerasList, comparer).ToArray();

            // Add new cameras
            var addedCameras = actualCamerasList.Except(camerasObservable, comparer).ToArray();

            // Removals and additions are applied together in one dispatcher call, removals first.
            dispatcherService.Invoke(() =>
            {
                removedCameras.ForEach(x => camerasObservable.Remove(x));
                addedCameras.ForEach(x => camerasObservable.Add(x));
            }, true);
        }

        /// <summary>
        /// Determines whether any actual camera had been updated.
        /// </summary>
        /// <param name="actualCamerasList">Actual camera list.</param>
        /// <returns>All of updated cameras.</returns>
        private IEnumerable<Tuple<int, ToupCam.Instance>> GetUpdatedCameras(ToupCam.Instance[] actualCamerasList)
        {
            // Zero matches means no update; that entry is left for the removal step. Two or more
            // matches abort the pass.
            for (var index = 0; index < camerasObservable.Count; index++)
            {
                var availableCameraInstance = camerasObservable[index];
                var cameras = actualCamerasList.Where(y => y.id == availableCameraInstance.id).ToArray();
                if (cameras.Length == 1)
                {
                    yield return new Tuple<int, ToupCam.Instance>(index, cameras[0]);
                }

                if (cameras.Length > 1)
                {
                    throw new Exception("Found more than one camera instance with the same Id.");
                }
            }
        }
    }
}
