/*
 * Each GetBuffer call allocates a new zeroed array; nothing is pooled, so Dispose releases
 * nothing.
 */
namespace Basler.Pylon.Controls.Common.ImageProcessing
{
    internal class SimpleBufferProvider : IBufferProvider
    {
        public byte[] GetBuffer(long size)
        {
            return new byte[size];
        }

        public void Dispose()
        {
            // do nothing
        }
    }
}
