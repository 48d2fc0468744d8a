// Stands in for SharpShell's ComStream: a Stream over the COM IStream that the shell hands a
// handler. IStream reads into and writes from the start of an array, so the offset is not used.
using System;
using System.IO;
using System.Runtime.InteropServices;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using System.Runtime.InteropServices.ComTypes;

namespace SharpShell.Helpers
{
    public class ComStream : Stream
    {
        private readonly IStream comStream;

        public ComStream(IStream comStream)
        {
            this.comStream = comStream;
        }

        public override bool CanRead => true;
        public override bool CanSeek => true;
        public override bool CanWrite => true;

        public override long Length
        {
            get
            {
                STATSTG stat;
                comStream.Stat(out stat, 1); // STATFLAG_NONAME
                return stat.cbSize;
            }
        }

        public override long Position
        {
            get { return Seek(0, SeekOrigin.Current); }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override void Flush()
        {
            comStream.Commit(0);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            IntPtr read = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                comStream.Read(buffer, count, read);
                return Marshal.ReadInt32(read);
            }
            finally
            {
                Marshal.FreeCoTaskMem(read);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            comStream.Write(buffer, count, IntPtr.Zero);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            IntPtr position = Marshal.AllocCoTaskMem(sizeof(long));
            try
            {
                comStream.Seek(offset, (int)origin, position);
                return Marshal.ReadInt64(position);
            }
            finally
            {
                Marshal.FreeCoTaskMem(position);
            }
        }

        public override void SetLength(long value)
        {
            comStream.SetSize(value);
        }
    }
}
