/*
 * Adjusts brightness and contrast through a format-specific worker built on each Apply or
 * ApplyInPlace call from the current Brightness and Contrast. 24bpp RGB and 32bpp ARGB share one
 * worker. 16bpp greyscale, 48bpp and 64bpp (plain or premultiplied) each have their own. Any other
 * format throws NotSupportedException before the image is touched.
 */
using System;
using System.Drawing.Imaging;

using AForge.Imaging;

using ElveDex.Imaging.Filtering.Extensions;
using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering
{
    public class BrightnessContrast : IFilter, IInPlaceFilter
    {
        private object filter;

        public float Brightness
        {
            get;
            set;
        }

        public float Contrast
        {
            get;
            set;
        }

        public UnmanagedImage Apply(UnmanagedImage image)
        {
            this.EnsureFilterCreated(image.PixelFormat);

            return((AForge.Imaging.Filters.IFilter)this.filter).Apply(image);
        }
  
        public void ApplyInPlace(UnmanagedImage image)
        {
            this.EnsureFilterCreated(image.PixelFormat);

            ((AForge.Imaging.Filters.IInPlaceFilter)this.filter).ApplyInPlace(image);
        }

        /// <summary>
        /// Every worker receives half the Contrast value, so Contrast 0.6 is passed as 0.3, while
        /// Brightness is passed unchanged.
        /// </summary>
        private void EnsureFilterCreated(PixelFormat pixelFormat)
        {
            if (pixelFormat == PixelFormat.Format24bppRgb || pixelFormat == PixelFormat.Format32bppArgb)
            {
                this.filter =
                    new BrightnessContrast24bpp32bpp(this.Brightness, this.Contrast / 2);
            }
            else if (pixelFormat == PixelFormat.Format16bppGrayScale)
            {
                this.filter =
                    new BrightnessContrast16Gray(
                        this.Brightness,
                        this.Contrast / 2);
            }
            else if (pixelFormat == PixelFormat.Format48bppRgb)
            {
                this.filter =
                    new BrightnessContrast48Bpp(
                        this.Brightness,
                        this.Contrast / 2);
            }
            else if (pixelFormat == PixelFormat.Format64bppArgb || pixelFormat == PixelFormat.Format64bppPArgb)
            {
                this.filter =
                    new BrightnessContrast64Bpp(
                        this.Brightness,
                        this.Contrast / 2);
            }
            else
            {
                // This filter has no fallback worker, so formats such as 32bpp RGB or any indexed
                // format end up here.
                throw new NotSupportedException();
            }
        }
    }
}
