/*
 * Wraps one fixed camera as an ICameraSource; the camera is set once and cannot be replaced.
 */
using System;

namespace Basler.Pylon.Controls.Common.Cameras
{
    public sealed class ImmediateCameraSource : ICameraSource
    {
        ICamera ICameraSource.Camera
        {
            get { return camera; }
            set { throw new NotSupportedException("ImmediateDeviceSource does not support changing the camera."); }
        }

        /// <summary>
        /// The camera never changes, so handlers are accepted, discarded and never called.
        /// </summary>
        event EventHandler<CameraEventArgs> ICameraSource.CameraChanged { add { } remove { } }

        public ImmediateCameraSource(ICamera camera)
        {
            // A source must always have a camera.
            if (camera == null)
                throw new ArgumentNullException("camera");
            this.camera = camera;
        }

        public ICamera Camera
        {
            get { return camera; }
        }

        private readonly ICamera camera;
    }
}
