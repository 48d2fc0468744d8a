/*
 * Adapts a SharpShell ComStream to System.IO.Stream so that stream-based readers can consume it.
 * Every member forwards to the wrapped stream. The wrapped stream's Read and Write are only ever
 * called with offset 0, so a caller's nonzero offset is handled by copying through a temporary
 * array.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SharpShell.Helpers;

namespace ElveDex.ShellExtensions
{
    [ComVisible(false)]
    public class ComStreamDecorator : Stream
    {
        private readonly ComStream comStream;

        public ComStreamDecorator(ComStream comStream)
        {
            this.comStream = comStream;
        }

        public override void Flush()
        {
            comStream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return comStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            comStream.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // With offset 0, the caller's buffer is passed straight through and no copy is made.
            if (offset == 0)
            {
                return comStream.Read(buffer, 0, count);
            }
            else
            {
                // A temporary array receives the data and then only the bytes actually read are
                // copied into place; for example, offset 10 and count 4 yielding 3 bytes fills
                // buffer[10..12] and returns 3.
                byte[] request = new byte[count];
                int read = comStream.Read(request, 0, count);
                Buffer.BlockCopy(request, 0, buffer, offset, read);
                return read;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (offset == 0)
            {
                comStream.Write(buffer, 0, count);
            }
            else
            {
                // The caller's slice starting at offset is copied into a zero-based array of count
                // bytes before it is written.
                byte[] request = new byte[count];
                Buffer.BlockCopy(buffer, offset, request, 0, count);
                comStream.Write(request, 0, count);
            }
        }

        public override bool CanRead
        {
            get { return comStream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return comStream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return comStream.CanWrite; }
        }

        public override long Length
        {
            get { return comStream.Length; }
        }

        public override long Position
        {
            get
            {
                // Seeking by zero from the current position moves nothing and returns the
                // position.
                return comStream.Seek(0, SeekOrigin.Current);
            }
            set
            {
                // Setting the position is an absolute seek from the start.
                comStream.Seek(value, SeekOrigin.Begin);
            }
        }
    }
}
