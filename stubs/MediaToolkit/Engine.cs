// Stands in for MediaToolkit's Engine and MediaFile metadata: GetMetadata reads duration, frame
// rate, bit rate, codec and frame size from the header of an AVI file, through the AviHeader of the
// Code Pack stand-in (compiled in here too); any other file gets empty metadata.
using System;
using System.Text;
using MediaToolkit.Model;
using Microsoft.WindowsAPICodePack.Shell;

namespace MediaToolkit
{
    public class Engine : IDisposable
    {
        public void GetMetadata(MediaFile inputFile)
        {
            inputFile.Metadata = new Metadata { VideoData = new Metadata.Video() };
            var avi = AviHeader.Read(inputFile.Filename);
            if (avi == null)
            {
                return;
            }

            var video = inputFile.Metadata.VideoData;
            video.Format = Encoding.ASCII.GetString(BitConverter.GetBytes(avi.Handler)).Trim();
            video.Fps = avi.Scale == 0 ? 0 : (double)avi.Rate / avi.Scale;
            video.BitRateKbs = (int)(avi.MaxBytesPerSec * 8L / 1000);
            video.FrameSize = avi.Width + "x" + Math.Abs(avi.Height);
            inputFile.Metadata.Duration = avi.Rate == 0 ? TimeSpan.Zero : TimeSpan.FromTicks((long)avi.Length * avi.Scale * TimeSpan.TicksPerSecond / avi.Rate);
        }

        public void Dispose()
        {
        }
    }
}

namespace MediaToolkit.Model
{
    using System;

    public class MediaFile
    {
        public string Filename { get; set; }

        public Metadata Metadata { get; internal set; }
    }

    public class Metadata
    {
        public TimeSpan Duration { get; internal set; }

        public Video VideoData { get; internal set; }

        public class Video
        {
            public double Fps { get; internal set; }

            public int? BitRateKbs { get; internal set; }

            public string Format { get; internal set; }

            /// <summary>
            /// Width and height as "640x480".
            /// </summary>
            public string FrameSize { get; internal set; }
        }
    }
}
