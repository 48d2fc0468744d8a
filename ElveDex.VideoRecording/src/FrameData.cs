using System;
using System.Drawing;

namespace ElveDex.VideoRecording
{
    /// <summary>
    /// A queued frame whose time stamp is already relative to the recording start, ready to be
    /// passed to the writer.
    /// </summary>
    internal class FrameData
    {
        internal Bitmap Frame { get; private set; }
        internal TimeSpan TimeStamp { get; private set; }
        // Set when Frame is the recorder's own scaled copy, which it disposes once written.
        internal bool Scaled { get; private set; }

        internal FrameData( Bitmap frame, TimeSpan ts, bool scaled )
        {
            Frame = frame;
            TimeStamp = ts;
            Scaled = scaled;
        }
    }
}
