// Stands in for MediaToolkit's Engine and MediaFile metadata: GetMetadata reads duration, frame
// rate, bit rate, codec and frame size from the header of an AVI file (avih, the first 'vids' strh
// and its strf); any other file gets empty metadata.
using System;
using System.IO;
using System.Text;
using MediaToolkit.Model;

namespace MediaToolkit
{
    public class Engine : IDisposable
    {
        public void GetMetadata(MediaFile inputFile)
        {
            inputFile.Metadata = new Metadata { VideoData = new Metadata.Video() };
            using (var reader = new BinaryReader(File.OpenRead(inputFile.Filename)))
            {
                if (reader.BaseStream.Length < 12 || Id(reader) != "RIFF" || reader.ReadInt32() < 4 || Id(reader) != "AVI ")
                {
                    return;
                }

                var maxBytesPerSec = 0;
                var inVideoStream = false;
                var video = inputFile.Metadata.VideoData;
                while (reader.BaseStream.Length - reader.BaseStream.Position >= 8)
                {
                    var id = Id(reader);
                    var size = reader.ReadInt32();
                    var end = reader.BaseStream.Position + size + (size & 1);
                    if (id == "LIST")
                    {
                        var type = Id(reader);
                        if (type == "movi")
                        {
                            break;
                        }

                        if (type == "hdrl" || type == "strl")
                        {
                            continue; // read the chunks inside
                        }
                    }
                    else if (id == "avih")
                    {
                        reader.ReadInt32(); // microseconds per frame
                        maxBytesPerSec = reader.ReadInt32();
                    }
                    else if (id == "strh")
                    {
                        inVideoStream = video.Format == null && Id(reader) == "vids";
                        if (inVideoStream)
                        {
                            video.Format = Id(reader).Trim();
                            reader.ReadBytes(12); // flags, priority, language, initial frames
                            var scale = reader.ReadInt32();
                            var rate = reader.ReadInt32();
                            reader.ReadInt32(); // start
                            var length = reader.ReadInt32();
                            video.Fps = scale == 0 ? 0 : (double)rate / scale;
                            video.BitRateKbs = (int)(maxBytesPerSec * 8L / 1000);
                            inputFile.Metadata.Duration = rate == 0 ? TimeSpan.Zero : TimeSpan.FromTicks((long)length * scale * TimeSpan.TicksPerSecond / rate);
                        }
                    }
                    else if (id == "strf" && inVideoStream)
                    {
                        reader.ReadInt32(); // BITMAPINFOHEADER size
                        var width = reader.ReadInt32();
                        video.FrameSize = width + "x" + Math.Abs(reader.ReadInt32());
                        inVideoStream = false;
                    }

                    reader.BaseStream.Position = end;
                }
            }
        }

        public void Dispose()
        {
        }

        private static string Id(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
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
