/*
 * Pairs a Default and a Last CameraSettings instance and disposes both together, either from
 * Dispose or from the finalizer.
 */
using System;

namespace ElveDex.Camera.ZENNOZA
{
    [Serializable]
    public class CameraSettingsSet : IDisposable
    {
        public CameraSettings Default = new CameraSettings();
        public CameraSettings Last = new CameraSettings();

        private bool disposed;

        ~CameraSettingsSet()
        {
            Dispose();
        }

        public void Dispose()
        {
            try
            {
                // The flag disposes each instance only once across repeated calls.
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
