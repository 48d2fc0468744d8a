/*
 * Inverts colours through a worker chosen on each call from the pixel format. 32bpp ARGB and RGB
 * use Invert32Bpp, and 64bpp ARGB uses Invert64Bpp. Every other format, 64bpp premultiplied
 * included, goes to AForge's Invert filter. The worker then runs through the AForge interface that
 * matches Apply or ApplyInPlace.
 */
using System.Drawing.Imaging;

using AForge.Imaging;

using ElveDex.Imaging.Filtering.Extensions;
using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering
{
    public class Invert : IFilter, IInPlaceFilter
    {
        private object filter;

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

        private void EnsureFilterCreated(PixelFormat pixelFormat)
        {
            if (pixelFormat == PixelFormat.Format32bppArgb || pixelFormat == PixelFormat.Format32bppRgb)
            {
                this.filter = new Invert32Bpp();
            }
            else if (pixelFormat == PixelFormat.Format64bppArgb)
            {
                this.filter = new Invert64Bpp();
            }
            else
            {
                this.filter = new AForge.Imaging.Filters.Invert();
            }
        }
    }
}
