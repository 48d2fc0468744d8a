/*
 * Loads camera device managers from DLLs in the entry assembly's folder through MEF, initializes
 * each one separately, and merges their device lists into one list of Camera objects. A dictionary
 * keyed by serial number keeps one Camera per physical camera. A device that reappears is
 * reattached to its existing Camera. A serial that leaves the merged list has its Camera
 * disconnected and forgotten.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using Catel;
using Catel.Collections;
using Catel.Logging;
using ElveDex.Camera.Interfaces;
using ElveDex.Common;
using ElveDex.Common.Composition;
using ElveDex.Common.Services.Settings;


namespace ElveDex.Camera.Services
{
    public class CameraAggregatorService : ICameraAggregatorService
    {
        #region Fields
        private readonly CompositionContainer container;

        /// <summary>
        /// Filled by ComposeParts in the constructor. Lazy defers building each manager to
        /// TryInitializeManager, so one failing manager can be caught on its own.
        /// </summary>
        [ImportMany (RequiredCreationPolicy = CreationPolicy.Shared)]
        private IEnumerable<Lazy<ICameraDeviceManager>> lazyManagers;

        private readonly ILog log;

        private readonly IEnumerable<ICameraDeviceManager> managers;
        private readonly Dictionary<string, Camera> serialToCamera = new Dictionary<string, Camera>();

        /// <summary>
        /// Exported from this composed part, so imported parts can receive the settings service.
        /// </summary>
        [Export]
        private ISettingsService settingsService;
        #endregion

        #region Ctors
        public CameraAggregatorService(ISettingsService settingsService)
        {
            this.log = LogManager.GetCurrentClassLogger();
            this.settingsService = settingsService;

            try
            {
                var directoryCatalog = new SafeDirectoryCatalog(
                 Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                 "ElveDex.Camera.*.dll",
                 delegate(Exception exception, string file)
                 {
                     // Logs each file that fails to load and returns true.
                     this.log.ErrorWithData(exception, $"Failed to load assembly catalog \"{file}\" for camera aggregator service.");
                     return true;
                 });

                this.container = new CompositionContainer(directoryCatalog);

                AttributedModelServices.ComposeParts(this.container, this);

                this.managers = this.InitializeManagers();
            }
            catch (Exception e)
            {
                this.log.ErrorWithData(e, "Failed to initialize CameraAggregatorService.");
                // Any failure here leaves no managers, so the code below still builds an empty
                // camera list.
                this.managers = Enumerable.Empty<ICameraDeviceManager>();
            }

            var observableCollections = this.managers.Select(x => x.AvailableDevices);

            SyncronizedDeviceToCamObservableCollection observableManagersCameras = new SyncronizedDeviceToCamObservableCollection(observableCollections);
            ((INotifyCollectionChanged)observableManagersCameras).CollectionChanged += (sender, args)=>
            {
                // Serials known to the dictionary but absent from the merged devices. Example: the
                // dictionary holds A and B and the devices now list only A; B's Camera is
                // disconnected, which disposes its device, and then removed.
                var toDel = serialToCamera.Select(x => x.Key).Where(x => observableManagersCameras.All(y => y.SerialNumber != x)).ToArray();
                if (toDel.Any())
                    toDel.ForEach(x=>
                    {
                        this.serialToCamera[x].DisconnectDevice();
                        this.serialToCamera.Remove(x);
                    });
            };


            // Maps each device to a Camera. A known serial reuses its Camera through
            // ConnectDevice, which does nothing when the device is unchanged. A new serial gets a
            // new Camera that is recorded here.
            this.AvailableCameras = observableManagersCameras.ToSyncronizedObservableCollection<ICameraDevice, ICamera>(x =>
            {
                var serialNumber = x.SerialNumber;
                if (this.serialToCamera.ContainsKey(serialNumber))
                {
                    var camera = this.serialToCamera[serialNumber];
                    camera.ConnectDevice(x);
                    return camera;
                }

                var newCamera = new Camera(x);
                this.serialToCamera.Add(newCamera.SerialNumber, newCamera);

                return newCamera;
            });
        }
        #endregion

        #region Properties

        public ReadOnlyObservableCollection<ICamera> AvailableCameras { get; }

        #endregion

        #region Methods
        public void Refresh()
        {
            this.managers.ForEach(x => x.Refresh());

            foreach (var manager in this.managers)
                manager.Refresh();
        }
        #endregion

        #region IDisposable implemetation
        public void Dispose()
        {
            this.managers.ForEach(x=>x.Dispose());
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Managers whose creation or Initialize throws are logged and dropped; the rest are
        /// returned as a read-only list.
        /// </summary>
        private IEnumerable<ICameraDeviceManager> InitializeManagers()
        {
            var initializedManagers = new List<ICameraDeviceManager>();
            foreach (var lazyManager in this.lazyManagers)
                this.TryInitializeManager(initializedManagers, lazyManager);
         
            return initializedManagers.AsReadOnly();
        }

        /// <summary>
        /// On .NET Framework, this attribute lets the catch below also handle corrupted-state
        /// exceptions such as access violations raised by a manager.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void TryInitializeManager(List<ICameraDeviceManager> initializedManagers,
          Lazy<ICameraDeviceManager> lazyManager)
        {
            try
            {
                var manager = lazyManager.Value;
                manager.Initialize();
                initializedManagers.Add(manager);
            }
            catch (Exception e)
            {
                this.log.ErrorWithData(e, "Failed to initialize ICameraDeviceManager.");
            }
        }
        #endregion
    }
}
