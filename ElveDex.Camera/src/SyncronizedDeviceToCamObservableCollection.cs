/*
 * Closes ObservableCollectionAggregator over camera devices and their read-only collections. It
 * hands the collections directly to the base constructor and adds no behaviour of its own.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElveDex.Camera.Interfaces;
using ElveDex.Common;

namespace ElveDex.Camera
{
    public class SyncronizedDeviceToCamObservableCollection : ObservableCollectionAggregator<ICameraDevice, ReadOnlyObservableCollection<ICameraDevice>>
    {
        public SyncronizedDeviceToCamObservableCollection(IEnumerable<ReadOnlyObservableCollection<ICameraDevice>> collections) : base(collections)
        {
        }
    }
}
