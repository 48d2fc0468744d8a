/*
 * Applies gamma correction to an UnmanagedImage by building a new filter for the image's pixel
 * format on every Apply or ApplyInPlace call and then handing the image to it. The filter is
 * stored untyped and cast to the AForge filter interfaces when used.
 */
using System.Drawing.Imaging;

using AForge.Imaging;

using ElveDex.Imaging.Filtering.Extensions;
using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering
{
    /// <summary>
    /// Chooses a gamma filter per pixel format, reading GammaParameter on each call.
    /// </summary>
    public class Gamma : IFilter, IInPlaceFilter
    {
        /// <summary>
        /// Holds the filter built by the latest call; a later call with another format replaces it.
        /// </summary>
        private object filter;
        
        /// <summary>
        /// Read only when a filter is built, so a change takes effect on the next call; zero makes
        /// the 24bpp reciprocal infinite.
        /// </summary>
        public double GammaParameter
        {
            get;
            set;
        }

        public UnmanagedImage Apply(UnmanagedImage image)
        {
            // Builds the filter first, so it always matches this image's format.
            this.EnsureFilterCreated(image.PixelFormat);

            return((AForge.Imaging.Filters.IFilter)this.filter).Apply(image);
        }
  
        public void ApplyInPlace(UnmanagedImage image)
        {
            // Same rebuild as Apply, so in-place use never reuses a filter made for another
            // format.
            this.EnsureFilterCreated(image.PixelFormat);

            ((AForge.Imaging.Filters.IInPlaceFilter)this.filter).ApplyInPlace(image);
        }

        private void EnsureFilterCreated(PixelFormat pixelFormat)
        {
            if (pixelFormat == PixelFormat.Format24bppRgb)
            {
                // The AForge filter gets the reciprocal here, while the other branches pass
                // GammaParameter itself.
                this.filter = new AForge.Imaging.Filters.GammaCorrection(1.0 / this.GammaParameter);
            }
            else if (pixelFormat == PixelFormat.Format16bppGrayScale)
            {
                this.filter = new GammaCorrection16Gray(this.GammaParameter);
            }
            else if (pixelFormat == PixelFormat.Format32bppArgb)
            {
                this.filter = new GammaCorrection32Bpp(this.GammaParameter);
            }
            else if (pixelFormat == PixelFormat.Format48bppRgb)
            {
                this.filter = new GammaCorrection48Bpp(this.GammaParameter);
            }
            else if (pixelFormat == PixelFormat.Format64bppArgb || pixelFormat == PixelFormat.Format64bppPArgb)
            {
                // Formats not listed are rejected below.
                this.filter = new GammaCorrection64Bpp(this.GammaParameter);
            }
            else
            {
                // Clearing the field before throwing leaves no filter from an earlier format
                // behind after a failed call.
                this.filter = null;
                throw new System.ArgumentException("Unsupported pixel format of the source image.", "pixelFormat");
            }
        }
    }
}
