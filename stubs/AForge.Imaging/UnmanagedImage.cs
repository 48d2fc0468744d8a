// Stands in for AForge.Imaging's UnmanagedImage: an image over a block of unmanaged memory, either
// borrowed from the caller or allocated (and freed) by the image itself.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AForge.Imaging
{
    public class UnmanagedImage : IDisposable
    {
        private bool ownsData;

        public UnmanagedImage(IntPtr imageData, int width, int height, int stride, PixelFormat pixelFormat)
        {
            ImageData = imageData;
            Width = width;
            Height = height;
            Stride = stride;
            PixelFormat = pixelFormat;
        }

        ~UnmanagedImage()
        {
            Dispose(false);
        }

        public IntPtr ImageData { get; private set; }

        public int Width { get; }

        public int Height { get; }

        public int Stride { get; }

        public PixelFormat PixelFormat { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (ownsData && ImageData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(ImageData);
                ImageData = IntPtr.Zero;
                ownsData = false;
            }
        }

        /// <summary>A zeroed image that owns its buffer; rows are not padded.</summary>
        internal static UnmanagedImage Create(int width, int height, PixelFormat pixelFormat)
        {
            // Unlike AForge's Create, which is public, rejects unsupported pixel formats and pads
            // the stride to a multiple of four bytes, this stub accepts any format and uses width
            // times bytes per pixel as the stride.
            int stride = width * (Image.GetPixelFormatSize(pixelFormat) / 8);
            IntPtr data = Marshal.AllocHGlobal(Math.Max(1, stride * height));
            Marshal.Copy(new byte[stride * height], 0, data, stride * height);
            return new UnmanagedImage(data, width, height, stride, pixelFormat) { ownsData = true };
        }

        internal unsafe void CopyTo(UnmanagedImage target, int x, int y)
        {
            int rowBytes = Math.Min(target.Width, Width - x) * (Image.GetPixelFormatSize(PixelFormat) / 8);
            for (int row = 0; row < target.Height && y + row < Height; row++)
            {
                byte* source = (byte*)ImageData + ((y + row) * Stride) + (x * (Image.GetPixelFormatSize(PixelFormat) / 8));
                Buffer.MemoryCopy(source, (byte*)target.ImageData + (row * target.Stride), target.Stride, rowBytes);
            }
        }

        internal UnmanagedImage Clone()
        {
            UnmanagedImage copy = Create(Width, Height, PixelFormat);
            CopyTo(copy, 0, 0);
            return copy;
        }
    }
}
