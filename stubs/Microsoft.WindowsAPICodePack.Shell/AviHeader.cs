// Part of the stand-ins for the Windows API Code Pack's shell properties and MediaToolkit's metadata
// (this file is compiled into both): reads the header of an AVI file, the main header (avih), the first
// 'vids' stream header (strh) and its format (strf).
using System.IO;
using System.Text;

namespace Microsoft.WindowsAPICodePack.Shell
{
    /// <summary>
    /// The AVI main header and the first video stream's header and format.
    /// </summary>
    internal sealed class AviHeader
    {
        public int MaxBytesPerSec, Scale, Rate, Length, Width, Height;
        public uint Handler;

        /// <summary>
        /// Null for a file that is not a RIFF AVI with a video stream.
        /// </summary>
        public static AviHeader Read(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                if (reader.BaseStream.Length < 12 || Id(reader) != "RIFF" || reader.ReadInt32() < 4 || Id(reader) != "AVI ")
                {
                    return null;
                }

                AviHeader avi = null;
                var maxBytesPerSec = 0;
                var inVideoStream = false;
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
                        inVideoStream = avi == null && Id(reader) == "vids";
                        if (inVideoStream)
                        {
                            avi = new AviHeader { MaxBytesPerSec = maxBytesPerSec, Handler = reader.ReadUInt32() };
                            reader.ReadBytes(12); // flags, priority, language, initial frames
                            avi.Scale = reader.ReadInt32();
                            avi.Rate = reader.ReadInt32();
                            reader.ReadInt32(); // start
                            avi.Length = reader.ReadInt32();
                        }
                    }
                    else if (id == "strf" && inVideoStream)
                    {
                        reader.ReadInt32(); // BITMAPINFOHEADER size
                        avi.Width = reader.ReadInt32();
                        avi.Height = reader.ReadInt32();
                        inVideoStream = false;
                    }

                    reader.BaseStream.Position = end;
                }

                return avi;
            }
        }

        private static string Id(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }
    }
}
