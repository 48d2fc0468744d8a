/*
 * Runs the thumbnail handler outside Explorer. The input file is wrapped in a read-only COM stream
 * and passed to the handler's Initialize. The bitmap handle that GetThumbnail returns for the
 * given maximum size is then saved as a PNG. Exit code 2 means a wrong argument count, 1 means
 * GetThumbnail returned nonzero, and 0 means the PNG was written.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ElveDex.ShellExtensions;
using SharpShell.Interop;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace MvisxThumbnailExample
{
    /// <summary>
    /// Does Explorer's part: hands the thumbnail handler a .mvisx file as a COM stream, asks for
    /// a thumbnail of the given size and writes the bitmap to a PNG file.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: MvisxThumbnailExample input.mvisx size output.png");
                return 2;
            }

            // The file stays open for the whole block, because the handler may still read from the
            // stream during GetThumbnail.
            using (var file = File.OpenRead(args[0]))
            {
                var handler = new MvisxThumbnailHandler();
                ((IInitializeWithStream)handler).Initialize(new FileComStream(file), 0); // STGM_READ
                IntPtr hbitmap;
                WTS_ALPHATYPE alphaType;
                // uint.Parse throws on a size that is not a non-negative integer. Any nonzero
                // HRESULT, S_FALSE included, counts as no thumbnail.
                if (((IThumbnailProvider)handler).GetThumbnail(uint.Parse(args[1]), out hbitmap, out alphaType) != 0)
                {
                    Console.Error.WriteLine("No thumbnail.");
                    return 1;
                }
                using (Image image = Image.FromHbitmap(hbitmap))
                    image.Save(args[2], ImageFormat.Png);
                return 0;
            }
        }

        /// <summary>The COM IStream over a file, as Explorer hands it to the handler.</summary>
        private class FileComStream : IStream
        {
            private readonly Stream stream;

            public FileComStream(Stream stream)
            {
                this.stream = stream;
            }

            /// <summary>
            /// Fills pv from its start. Stream.Read may return fewer than cb bytes, and 0 at end of
            /// file; the count goes through pcbRead, which a COM caller may pass as null.
            /// </summary>
            public void Read(byte[] pv, int cb, IntPtr pcbRead)
            {
                int read = stream.Read(pv, 0, cb);
                if (pcbRead != IntPtr.Zero) Marshal.WriteInt32(pcbRead, read);
            }

            /// <summary>
            /// The cast holds because STREAM_SEEK_SET, STREAM_SEEK_CUR and STREAM_SEEK_END are 0, 1
            /// and 2, the same values as SeekOrigin's Begin, Current and End.
            /// </summary>
            public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
            {
                long position = stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
                if (plibNewPosition != IntPtr.Zero) Marshal.WriteInt64(plibNewPosition, position);
            }

            /// <summary>
            /// Only the type and the length are filled in. grfStatFlag is ignored and no name is
            /// returned.
            /// </summary>
            public void Stat(out STATSTG pstatstg, int grfStatFlag)
            {
                pstatstg = new STATSTG { type = 2, cbSize = stream.Length }; // STGTY_STREAM
            }

            /// <summary>
            /// Only reading, seeking and Stat are supported. These members throw
            /// NotSupportedException, and Commit has nothing to flush.
            /// </summary>
            public void Write(byte[] pv, int cb, IntPtr pcbWritten) { throw new NotSupportedException(); }
            public void SetSize(long libNewSize) { throw new NotSupportedException(); }
            public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
            public void Commit(int grfCommitFlags) { }
            public void Revert() { throw new NotSupportedException(); }
            public void LockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
            public void UnlockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
            public void Clone(out IStream ppstm) { throw new NotSupportedException(); }
        }
    }
}
