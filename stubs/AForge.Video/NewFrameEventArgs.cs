// Stands in for AForge.Video's new-frame event: the frame a video source hands to its handlers.
using System;
using System.Drawing;

namespace AForge.Video
{
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame)
        {
            this.Frame = frame;
        }

        public Bitmap Frame { get; private set; }
    }
}
