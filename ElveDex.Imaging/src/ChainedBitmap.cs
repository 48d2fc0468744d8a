/*
 * Forwards each query for size, resolution, format, palette and pixels to the BitmapSource held in
 * the Source dependency property. A subclass overrides only the members it changes, and the rest
 * come from the source. Source must be set before any of these members is read, because each
 * getter reads it without a null check.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ElveDex.Imaging
{
    /// <summary>
    /// A bitmap that passes its source bitmap's size, format and pixels through; subclasses
    /// change what they override. Disposing it lets go of the source.
    /// </summary>
    public abstract class ChainedBitmap : CustomBitmap, IDisposable
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            "Source", typeof(BitmapSource), typeof(ChainedBitmap));

        public BitmapSource Source
        {
            get { return (BitmapSource)this.GetValue(SourceProperty); }
            set { this.SetValue(SourceProperty, value); }
        }

        public override int PixelWidth
        {
            get { return this.Source.PixelWidth; }
        }

        public override int PixelHeight
        {
            get { return this.Source.PixelHeight; }
        }

        public override double DpiX
        {
            get { return this.Source.DpiX; }
        }

        public override double DpiY
        {
            get { return this.Source.DpiY; }
        }

        public override PixelFormat Format
        {
            get { return this.Source.Format; }
        }

        public override BitmapPalette Palette
        {
            get { return this.Source.Palette; }
        }

        /// <summary>
        /// Both CopyPixels overloads hand the caller's buffer straight to the source, so
        /// CustomBitmap's zero fill is never used here.
        /// </summary>
        public override void CopyPixels(Int32Rect sourceRect, Array pixels, int stride, int offset)
        {
            this.Source.CopyPixels(sourceRect, pixels, stride, offset);
        }

        public override void CopyPixels(Int32Rect sourceRect, IntPtr buffer, int bufferSize, int stride)
        {
            this.Source.CopyPixels(sourceRect, buffer, bufferSize, stride);
        }

        public void Dispose()
        {
            // A frozen Freezable can't be changed, and ClearValue on it would throw, so a frozen
            // instance keeps its source.
            if (!this.IsFrozen)
            {
                this.ClearValue(SourceProperty);
            }
        }
    }
}
