/*
 * Pairs a Default and a Last CameraSettings and disposes them together. Dispose, whether called
 * directly or by the finalizer, disposes Default and then Last unless the disposed flag is already
 * set.
 */
using System;
using ElveDex.Camera.Alverel.Settings;

namespace ElveDex.Camera.Alverel.Settings
{
    [Serializable]
    public class CameraSettingsSet : IDisposable
    {
        #region Fields
        public CameraSettings Default = new Alverel.Settings.CameraSettings();
        public CameraSettings Last = new Alverel.Settings.CameraSettings();

        private bool disposed = false;
        #endregion

        #region Destructor
        ~CameraSettingsSet() { Dispose(); }
        #endregion

        #region Public methods

        public void Dispose()
        {
            try
            {
                if (!disposed)
                {
                    Default.Dispose();
                    Last.Dispose();
                }
                disposed = true;
            }
            finally
            {
                // This runs in finally, so even when disposing Default or Last throws,
                // finalization is suppressed and the finalizer does not call Dispose again.
                GC.SuppressFinalize(this);
            }
        }
        #endregion
    }
}
