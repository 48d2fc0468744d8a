/*
 * Exports a single shared camera device manager whose device list is filled once, in the
 * constructor, with emulated cameras. The number of cameras comes from the "EmulatorCameraCount"
 * setting, which defaults to 3. Initialize, Refresh and Dispose do nothing, so the list stays the
 * same for the life of the manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Catel.IoC;
using ElveDex.Camera.Interfaces;
using ElveDex.Common.Services.Settings;

namespace ElveDex.Camera.Emulator {
    [Export(typeof(ICameraDeviceManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EmulatorCameraDeviceManager : ICameraDeviceManager, IDisposable {
        public EmulatorCameraDeviceManager() {
            // The ObservableCollection constructor enumerates the lazy Select right away, so every
            // device is created here.
            var cameraDevices = new ObservableCollection<ICameraDevice>(GetEmulators());
            // Only the read-only wrapper is kept, so no code can add or remove devices after
            // construction.
            AvailableDevices = new ReadOnlyObservableCollection<ICameraDevice>(cameraDevices);
        }

        #region Properties

        public ReadOnlyObservableCollection<ICameraDevice> AvailableDevices { get; }

        #endregion

        public void Initialize() {}

        private static IEnumerable<ICameraDevice> GetEmulators() {
            var settingsSvc = typeof(EmulatorCameraDeviceManager).GetDependencyResolver().Resolve<ISettingsService>();
            var emulatorCount = settingsSvc.GetSettingOrDefault("EmulatorCount", 3);
            // Cameras are named "Emulator 1" through "Emulator N". A negative count makes
            // Enumerable.Range throw during construction.
            return Enumerable.Range(1, emulatorCount)
                .Select(i => new EmulatorCameraDevice("Emulator " + i));
        }

        public void Refresh() {}

        public void Dispose() {}
    }
}
