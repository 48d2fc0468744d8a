/*
 * Event data carrying the single camera an event concerns, fixed at construction.
 */
using System;

namespace Basler.Pylon.Controls.Common.Cameras{
    public sealed class CameraEventArgs : EventArgs
    {
        public CameraEventArgs(ICamera camera)
        {
            Camera = camera;
        }

        public ICamera Camera { get; private set; }
    }
}
