/*
 * Holds the camera collection supplied by the aggregator service, plus the single current
 * selection that other services follow through CurrentCameraChanged. It watches the collection and
 * clears the selection when the selected camera is removed, which in turn raises the change event.
 */
using System;
using System.Linq;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.Services;

using System.Collections.Specialized;

namespace ElveDex.Camera.UI.Services
{
    using System.Collections.ObjectModel;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;

    public class CameraManager : ICameraManager
    {
        #region Constructors
        public CameraManager(ICameraAggregatorService cameraAggregatorService)
        {
            this.Cameras = cameraAggregatorService.AvailableCameras;

            // ReadOnlyObservableCollection implements INotifyCollectionChanged explicitly, so this
            // cast is needed to reach CollectionChanged.
            var collectionChangedNotifier = this.Cameras as INotifyCollectionChanged;
            Observable
                .FromEventPattern<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
                    x => collectionChangedNotifier.CollectionChanged += x,
                    x => collectionChangedNotifier.CollectionChanged -= x)
                .Subscribe(x => this.OnCamerasCollectionChanged(x.EventArgs));
        }
        #endregion

        #region Properties
        public ReadOnlyObservableCollection<ICamera> Cameras
        {
            get;
            private set;
        }

        public ICamera CurrentCamera
        {
            get { return this.currentCamera; }
            set
            {
                // Static Equals treats two nulls as equal and otherwise uses the camera's Equals.
                // Re-selecting the same camera therefore raises no event.
                if (Equals(this.currentCamera, value))
                {
                    return;
                }

                this.currentCamera = value;
                this.OnCurrentCameraChanged();
            }
        }
        #endregion

        #region Events
        public event EventHandler CurrentCameraChanged;

        private void OnCurrentCameraChanged()
        {
            var eventHandler = this.CurrentCameraChanged;
            eventHandler?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Methods
        private void OnCamerasCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // OldItems is filled for Remove and Replace actions. A Reset leaves it null, so the
            // selection survives a reset. The match uses reference comparison.
            if (this.CurrentCamera != null && e.OldItems != null && e.OldItems.OfType<ICamera>().Any(x => x == this.CurrentCamera))
            {
                this.CurrentCamera = null;
            }
        }
        #endregion

        #region Fields
        private ICamera currentCamera;
        #endregion
    }
}
