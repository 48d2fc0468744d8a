/*
 * An UnmanagedImage that allocates its own pixel buffer of stride * height bytes from the
 * unmanaged heap and reports that size to the garbage collector as memory pressure. On disposal it
 * frees the buffer and removes the same amount of pressure.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using AForge.Imaging;

namespace ElveDex.Imaging.Filtering
{
    public class UnmanagedImageWithDataManagement : UnmanagedImage
    {
        private bool mustBeDisposed;

        public UnmanagedImageWithDataManagement(int width, int height, int stride, PixelFormat pixelFormat)
            : base(AllocateMemory(height, stride), width, height, stride, pixelFormat)
        {
            mustBeDisposed = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (this.mustBeDisposed && this.ImageData != IntPtr.Zero)
            {
                // Cleared before freeing, so a second Dispose skips both the free and the pressure
                // removal.
                this.mustBeDisposed = false;

                Marshal.FreeHGlobal(this.ImageData);
                GC.RemoveMemoryPressure(this.Stride * this.Height);
            }

            base.Dispose(disposing);
        }

        private static IntPtr AllocateMemory(int height, int stride)
        {
            // Computed in int, so stride * height must fit in an int.
            int size = (stride * height);
            IntPtr chunk = Marshal.AllocHGlobal(size);

            GC.AddMemoryPressure(size);

            return chunk;
        }
    }
}
