/*
 * Event data holding one camera, set by the constructor; the private setter stops outside code
 * from replacing it.
 */
using System;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.Control
{
    public partial class CameraEventArgs : EventArgs
    {
        public CameraEventArgs(ICamera camera)
        {
            Camera = camera;
        }

        public ICamera Camera { get; private set; }
    }
}
