/*
 * Supplies the members that WPF reads to treat a managed class as a bitmap: size, resolution,
 * format, palette and pixel copies. A subclass overrides these members to describe real content.
 * Width and Height are derived from the pixel size and the DPI, so they follow any overrides.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ElveDex.Imaging
{
    /// <summary>
    /// A bitmap source written in managed code: WPF reads its size, format and pixels through the
    /// virtual members below. Without overrides it is a single transparent pixel at 96 DPI.
    /// </summary>
    public abstract class CustomBitmap : BitmapSource
    {
        public override int PixelWidth
        {
            get { return 1; }
        }

        public override int PixelHeight
        {
            get { return 1; }
        }

        public override double DpiX
        {
            get { return 96; }
        }

        public override double DpiY
        {
            get { return 96; }
        }

        public override PixelFormat Format
        {
            get { return PixelFormats.Bgra32; }
        }

        public override BitmapPalette Palette
        {
            get { return null; }
        }

        public override double Width
        {
            // Width in device-independent units: 1 pixel at 96 DPI gives 1.0. A 200-pixel subclass
            // at 192 DPI gives 200 × 96 / 192 = 100.
            get { return this.PixelWidth * 96.0 / this.DpiX; }
        }

        public override double Height
        {
            get { return this.PixelHeight * 96.0 / this.DpiY; }
        }

        public override void CopyPixels(Int32Rect sourceRect, Array pixels, int stride, int offset)
        {
            // Clears from offset to the end of the array whatever sourceRect and stride are, so
            // the caller gets zeroed Bgra32 bytes, which are transparent black.
            Array.Clear(pixels, offset, pixels.Length - offset);
        }

        public override void CopyPixels(Int32Rect sourceRect, IntPtr buffer, int bufferSize, int stride)
        {
            // Zeroes all bufferSize bytes, one byte at a time.
            for (int i = 0; i < bufferSize; i++)
            {
                System.Runtime.InteropServices.Marshal.WriteByte(buffer, i, 0);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning needs a fresh instance of the runtime type, so each subclass needs
            // a public parameterless constructor.
            return (Freezable)Activator.CreateInstance(this.GetType());
        }
    }
}
