/*
 * Pairs two independent CameraSettings instances, Default and Last, and disposes both, which stops
 * their change timers; the disposed flag keeps a repeated Dispose call from disposing them twice.
 */
using System;

namespace ElveDex.Camera.DS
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
