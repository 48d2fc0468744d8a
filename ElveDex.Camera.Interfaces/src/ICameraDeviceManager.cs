/*
 * Declares a disposable manager that lists cameras as a read-only observable collection.
 */
using System;
using System.Collections.ObjectModel;

namespace ElveDex.Camera.Interfaces
{
    public interface ICameraDeviceManager : IDisposable
    {
        ReadOnlyObservableCollection<ICameraDevice> AvailableDevices { get; }

        void Initialize();

        void Refresh();

    }
}
