/*
 * Keeps a list of Camera objects in step with the devices CameraFinder enumerates, on Actualize
 * calls or on a self-rearming timer. Each refresh drops vanished cameras and adds new ones. It
 * also compares each known device's accessibility with the value stored under its serial number,
 * then raises CameraListChanged and CameraChanged. A camera's ConnectionLost removes it at once
 * and raises CameraDisconnected. The list and state dictionary share cameraListSync; the period
 * and the on-flag each have their own lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Basler.Pylon;

namespace Basler.Pylon.Controls.Common.Cameras
{
    public class CameraProvider : ICameraProvider, IDisposable
    {
        /// <summary>
        /// Default refresh period in milliseconds, i.e. 10 s.
        /// </summary>
        private const long DefaultAutoActualizationPeriod = 10000;

        private readonly object cameraListSync = new object();
        private readonly object autoActualizationPeriodSync = new object();
        private readonly object autoActualizationFlagSync = new object();

        private readonly IList<ICamera> cameras = new List<ICamera>();
        private readonly Timer actualizationTimer;

        private bool disposed;
        private long autoActualizationPeriod;
        private bool isAutoActualizationOn;
        /// <summary>
        /// Last known accessibility per serial number, changed together with cameras under
        /// cameraListSync.
        /// </summary>
        private Dictionary<string, DeviceAccessibilityInfo> cameraStates;

        public CameraProvider()
        {
            cameraStates = new Dictionary<string, DeviceAccessibilityInfo>();
            autoActualizationPeriod = DefaultAutoActualizationPeriod;
            // An Infinite due time creates the timer stopped; only StartActualizationTimer arms
            // it.
            actualizationTimer = new Timer(OnActualizationTimerTick, null, Timeout.Infinite, autoActualizationPeriod);
        }

        public CameraProvider(bool isAutoActualize) : this()
        {
            // Goes through the property setter so the timer starts when true is passed.
            IsAutoActualizationOn = isAutoActualize;
        }

        public bool IsAutoActualizationOn
        {
            get
            {
                bool result;
                lock (autoActualizationFlagSync)
                    result = isAutoActualizationOn;
                return result;
            }
            set
            {
                lock (autoActualizationFlagSync)
                {
                    // Setting the current value again neither restarts nor stops the timer.
                    if ( isAutoActualizationOn == value )
                        return;
                    isAutoActualizationOn = value;
                    // StartActualizationTimer reads the flag again through the getter; the lock is
                    // re-entrant, so this does not deadlock.
                    if (isAutoActualizationOn)
                        StartActualizationTimer();
                    else
                        StopActualizationTimer();
                }
            }
        }

        public long AutoActualizePeriod
        {
            get
            {
                long result;
                lock (autoActualizationPeriodSync)
                    result = autoActualizationPeriod;
                return result;
            }
            // A new period takes effect the next time the timer is armed, not for a wait already
            // running.
            set
            {
                lock (autoActualizationPeriodSync)
                    autoActualizationPeriod = value;
            }
        }


        /// <summary>
        /// Returns a copy of the internal list taken under the lock.
        /// </summary>
        public IList<ICamera> Cameras
        {
            get
            {
                IList<ICamera> result;
                lock (cameraListSync)
                {
                    // A copy, so callers can iterate while Actualize or OnCameraRemoved change the
                    // list.
                    result = new List<ICamera>(cameras);
                }
                return result;
            }
        }

        public void Actualize()
        {
            // The scan runs before the lock is taken, so a slow enumeration does not block readers
            // of Cameras.
            var cameraResult = CameraFinder.Enumerate();

            Boolean isChanged = false;

            IList<ICamera> changedCameraList = new List<ICamera>();
            lock (cameraListSync)
            {
            
                // Known cameras whose serial number is absent from the scan.
                var disconnectedCameraInfos = cameras.Select(x => x.CameraInfo).Except(cameraResult, new CameraInfoEqualityComparer()).ToList();
                
                foreach (var unavailableCamInfo in disconnectedCameraInfos)
                {
                    isChanged = true;
                    var camera = cameras.SingleOrDefault(x => x.CameraInfo[CameraInfoKey.SerialNumber] == unavailableCamInfo[CameraInfoKey.SerialNumber]);
                    if (camera != null)
                    {
                        // Unsubscribed so the removed camera no longer reaches OnCameraRemoved.
                        camera.ConnectionLost -= OnCameraRemoved;
                        cameraStates.Remove(unavailableCamInfo[CameraInfoKey.SerialNumber]);
                        cameras.Remove(camera);
                    }
                }

                // Each scanned entry is removed once handled, so the loop ends when cameraResult
                // is empty. Example: a scan of serials A and B against a list holding B and C
                // removes C, adds A and only state-checks B.
                while (cameraResult.Count > 0)
                {
                    var camInfo = cameraResult[0];
                    var camera = cameras.SingleOrDefault(x => x.CameraInfo[CameraInfoKey.SerialNumber] == camInfo[CameraInfoKey.SerialNumber]);
                    if (camera == null)
                    {
                        // For a new device, its accessibility is stored before the Camera is
                        // created and subscribed to ConnectionLost.
                        var state = CameraFinder.GetDeviceAccessibilityInfo(camInfo);
                        cameraStates.Add(camInfo[CameraInfoKey.SerialNumber], state);
                        isChanged = true;
                        var cam = new Camera(camInfo);
                        cam.ConnectionLost += OnCameraRemoved;
                        cameras.Add(cam);
                    }
                    else if (IsCameraStateChanged(camInfo))
                    {
                        // The state is queried again and stored, and the camera is queued for
                        // CameraChanged; a state change alone does not set isChanged.
                        cameraStates[camInfo[CameraInfoKey.SerialNumber]] =
                            CameraFinder.GetDeviceAccessibilityInfo(camInfo);
                        changedCameraList.Add(camera);
                    }

                    cameraResult.Remove(camInfo);
                }
            }
           
            // Events are raised after the lock is released, so handlers run without holding
            // cameraListSync; CameraListChanged fires at most once per call, before any
            // CameraChanged.
            if (isChanged)
                CameraListChangedNotify();

            foreach (var camera in changedCameraList)
            {
                CameraChangedNotify(camera);
            }

        }

        /// <summary>
        /// Disposes and forgets every camera and its state without raising any event.
        /// </summary>
        public void Clear()
        {
            lock (cameraListSync)
            {
                foreach (var camera in cameras)
                {
                    camera.Dispose();
                }

                cameraStates.Clear();
                cameras.Clear();
            }
        }

         #region Finalizing
         ~CameraProvider()
         {
             Dispose(false);
         }

         public void Dispose()
         {
             Dispose(true);
             GC.SuppressFinalize(this);
         }

         protected virtual void Dispose(bool disposing)
         {
             if (disposed)
                 return;

             if (disposing)
             {
                 // The timer goes first so no new tick starts Actualize; a tick already running
                 // ends when its re-arm throws ObjectDisposedException.
                 actualizationTimer.Dispose();

                 lock (cameraListSync)
                 {
                     // Cameras yields a copy; this thread can re-enter the cameraListSync lock it
                     // already holds.
                     if (Cameras != null)
                     {
                         foreach (ICamera camera in Cameras)
                         {
                             camera.Dispose();
                         }
                     }
                 }
             }

             disposed = true;
             GC.SuppressFinalize(this);
         }
         #endregion

        private void CameraListChangedNotify()
        {
            var handler = CameraListChanged;
            if (handler != null)
                handler(this, new EventArgs());
        }

        private void CameraDisconnectedNotify(ICamera camera)
        {
            var handler = CameraDisconnected;
            if (handler != null)
                handler(this, new CameraEventArgs(camera));
        }

        private void CameraChangedNotify(ICamera camera)
        {
            var handler = CameraChanged;
            if (handler != null)
                handler(this, new CameraEventArgs(camera));
        }
        
        private void OnActualizationTimerTick(Object state)
        {
            try
            {
                Actualize();
            }
            catch (Exception)
            {
                // A failed refresh is retried on the next tick.
            }

            try
            {
                // Re-arming only after Actualize returns keeps ticks from overlapping and starts
                // the next wait when this refresh ends. If the flag was switched off meanwhile,
                // nothing is armed and the chain stops.
                StartActualizationTimer();
            }
            catch (ObjectDisposedException)
            {
                // The provider was disposed during the tick.
            }
        }

        private void StartActualizationTimer()
        {
            // The period is the due time and Infinite the interval, so each arming fires exactly
            // once.
            if (IsAutoActualizationOn)
                actualizationTimer.Change(AutoActualizePeriod, Timeout.Infinite);
        }

        private void StopActualizationTimer()
        {
            actualizationTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Handles a camera's ConnectionLost; a sender that is not an ICamera is ignored, and
        /// CameraListChanged is not raised here.
        /// </summary>
        private void OnCameraRemoved(Object sender, EventArgs e)
        {
            var cam = sender as ICamera;
            if (cam == null)
                return;

            cam.ConnectionLost -= OnCameraRemoved;
            lock (cameraListSync)
            {
                if (cameraStates.ContainsKey(cam.CameraInfo[CameraInfoKey.SerialNumber]))
                {
                    cameraStates.Remove(cam.CameraInfo[CameraInfoKey.SerialNumber]);
                }
                if (cameras.Contains(cam))
                {
                    cameras.Remove(cam);
                }
            }

            CameraDisconnectedNotify(cam);
        }

        private bool IsCameraStateChanged(ICameraInfo cameraInfo)
        {
            // A serial with no stored state counts as unchanged.
            if (!cameraStates.ContainsKey(cameraInfo[CameraInfoKey.SerialNumber]))
                return false;

            var camState = cameraStates[cameraInfo[CameraInfoKey.SerialNumber]];
            var newState = CameraFinder.GetDeviceAccessibilityInfo(cameraInfo);
            if (camState == newState)
                return false;

            return true;
        }

        #region Events
        /// <summary>
        /// Raised by Actualize when cameras were added or removed.
        /// </summary>
        public event EventHandler<EventArgs> CameraListChanged;

        /// <summary>
        /// Raised when a camera's ConnectionLost removes it from the list.
        /// </summary>
        public event EventHandler<CameraEventArgs> CameraDisconnected;

        /// <summary>
        /// Raised by Actualize for each known camera whose accessibility changed.
        /// </summary>
        public event EventHandler<CameraEventArgs> CameraChanged;
        #endregion
   }
}
