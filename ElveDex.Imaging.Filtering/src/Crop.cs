/*
 * Cuts an image down to Rectangle with AForge's Crop filter, built anew on each Apply so that the
 * current Rectangle is used. ApplyInPlace always throws InvalidOperationException, so callers must
 * use Apply and take the new image it returns.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using AForge.Imaging;

using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering
{
    public class Crop : IFilter, IInPlaceFilter
    {
        private object filter;
        
        public Rectangle Rectangle
        {
            get;
            set;
        }

        public Crop()
        {
        }

        public Crop(Rectangle r)
        {
            this.Rectangle = r;
        }

        public UnmanagedImage Apply(UnmanagedImage image)
        {
            this.EnsureFilterCreated(image.PixelFormat);

            return((AForge.Imaging.Filters.IFilter)this.filter).Apply(image);
        }
  
        public void ApplyInPlace(UnmanagedImage image)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// The pixel format plays no part here; only Rectangle shapes the filter.
        /// </summary>
        private void EnsureFilterCreated(PixelFormat pixelFormat)
        {
            this.filter = new AForge.Imaging.Filters.Crop(this.Rectangle);
        }
    }
}
