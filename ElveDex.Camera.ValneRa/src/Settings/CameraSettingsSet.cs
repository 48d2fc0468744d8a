/*
 * Pairs a default and a last-used set of camera settings, both created with the object, and
 * disposes them together.
 */
using System;

namespace ElveDex.Camera.ValneRa.Settings
{
    [Serializable()]
    public class CameraSettingsSet : IDisposable
    {
        public CameraSettings Default = new CameraSettings();
        public CameraSettings Last = new CameraSettings();

        private bool disposed = false;

        ~CameraSettingsSet()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            try
            {
                // The flag lets Dispose be called more than once while disposing the two settings
                // only once.
                if (!disposed)
                {
                    Default.Dispose();
                    Last.Dispose();
                }

                disposed = true;
            }
            finally
            {
                GC.SuppressFinalize(this);
            }
        }
    }
}
