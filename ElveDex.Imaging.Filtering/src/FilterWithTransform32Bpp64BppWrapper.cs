/*
 * Runs any parameterless AForge filter type TFilter on an image. 32bpp and 64bpp ARGB images go
 * through the FilterWithTransform32BppBase or FilterWithTransform64BppBase wrappers, and every
 * other format gets a plain TFilter. The filter is rebuilt from the image's format on each call,
 * and the new() constraint lets it be created without arguments.
 */
using System.Drawing.Imaging;

using AForge.Imaging;

using ElveDex.Imaging.Filtering.Extensions;
using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering
{
    public class FilterWithTransform32Bpp64BppWrapper<TFilter> : IFilter, IInPlaceFilter
        where TFilter : AForge.Imaging.Filters.IFilter, AForge.Imaging.Filters.IInPlaceFilter, new()
    {
        private object filter;

        public UnmanagedImage Apply(UnmanagedImage image)
        {
            this.EnsureFilterCreated(image.PixelFormat);

            return ((AForge.Imaging.Filters.IFilter)this.filter).Apply(image);
        }

        public void ApplyInPlace(UnmanagedImage image)
        {
            this.EnsureFilterCreated(image.PixelFormat);

            ((AForge.Imaging.Filters.IInPlaceFilter)this.filter).ApplyInPlace(image);
        }

        private void EnsureFilterCreated(PixelFormat pixelFormat)
        {
            if (pixelFormat == PixelFormat.Format32bppArgb)
            {
                this.filter = new FilterWithTransform32BppBase<TFilter>();
            }
            else if (pixelFormat == PixelFormat.Format64bppArgb)
            {
                this.filter = new FilterWithTransform64BppBase<TFilter>();
            }
            else
            {
                // 32bpp RGB and premultiplied 64bpp also land here, since only the two ARGB
                // formats are matched above.
                this.filter = new TFilter();
            }
        }
    }
}
