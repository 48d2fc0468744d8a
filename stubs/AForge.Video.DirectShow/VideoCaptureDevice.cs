// Stands in for AForge.Video.DirectShow's capture device. Without DirectShow the device behind
// the moniker reports no video or snapshot capabilities and never delivers a frame.
using System.Drawing;
using AForge.Video;

namespace AForge.Video.DirectShow
{
    public class VideoCapabilities
    {
        public Size FrameSize { get; private set; }
    }

    public class VideoCaptureDevice
    {
        public VideoCaptureDevice(string deviceMoniker)
        {
            this.VideoCapabilities = new VideoCapabilities[0];
            this.SnapshotCapabilities = new VideoCapabilities[0];
        }

        public event NewFrameEventHandler NewFrame;

        public event NewFrameEventHandler SnapshotFrame;

        public VideoCapabilities[] VideoCapabilities { get; private set; }

        public VideoCapabilities[] SnapshotCapabilities { get; private set; }

        public VideoCapabilities VideoResolution { get; set; }

        public VideoCapabilities SnapshotResolution { get; set; }

        public bool ProvideSnapshots { get; set; }

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}
