using System;

namespace Basler.Pylon.Controls.Common.ImageProcessing
{
    /// <summary>
    /// Reuses bufferCount arrays in turn. With 3 buffers, successive calls get slots 0, 1, 2, 0.
    /// </summary>
    internal class CircularBufferProvider : IBufferProvider
    {
        private readonly byte[][] buffers;
        private readonly int bufferCount;
        private int currentBuffer = -1;

        public CircularBufferProvider(int bufferCount)
        {
            this.bufferCount = bufferCount;

            if(bufferCount < 2)
            {
                // need at least 2 buffers otherwise we could overwrite the buffer that is being used to fill the current image we are providing
                throw new ArgumentOutOfRangeException("bufferCount");
            }

            buffers = new byte[bufferCount][];
        }

        public byte[] GetBuffer(long size)
        {
            // move to the next buffer
            currentBuffer = ++currentBuffer % bufferCount;

            var buffer = buffers[currentBuffer];
            // A size change reallocates. A same-size request reuses the array with its previous
            // contents.
            if(buffer == null || buffer.Length != size)
            {
                buffer = new byte[size];
                buffers[currentBuffer] = buffer;
            }

            return buffer;
        }

        public void Dispose()
        {
            // Only drops the references; arrays already handed out stay usable.
            Array.Clear(buffers, 0, buffers.Length);
        }
    }
}
