/*
 * Adjusts the hue, saturation and lightness of an UnmanagedImage by handing the work to a worker
 * filter chosen for its pixel format. Each Apply or ApplyInPlace call first rebuilds that worker
 * from the current H, S and L values and the image's format. It then casts the worker to the
 * AForge filter interface it needs and runs it. A property change therefore takes effect on the
 * next call.
 */
using System.Drawing.Imaging;

using AForge.Imaging;

using ElveDex.Imaging.Filtering.Extensions;
using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering
{
    public class AdjustHSL : IFilter, IInPlaceFilter
    {
        /// <summary>
        /// Holds the worker built by the latest call; the casts in Apply and ApplyInPlace throw
        /// InvalidCastException if a worker lacks the needed AForge interface.
        /// </summary>
        private object filter;

        public float H
        {
            get;
            set;
        }

        public float S
        {
            get;
            set;
        }

        public float L
        {
            get;
            set;
        }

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
            if (pixelFormat == PixelFormat.Format24bppRgb)
            {
                this.filter = new AdjustHSL24Bpp(this.H, this.S, this.L);
            }
            else if (pixelFormat == PixelFormat.Format32bppArgb || pixelFormat == PixelFormat.Format32bppRgb)
            {
                this.filter = new AdjustHSL32Bpp(this.H, this.S, this.L);
            }
            else if (pixelFormat == PixelFormat.Format48bppRgb)
            {
                this.filter = new AdjustHSL48Bpp(this.H, this.S, this.L);
            }
            else if (pixelFormat == PixelFormat.Format64bppArgb)
            {
                this.filter = new AdjustHSL64Bpp(this.H, this.S, this.L);
            }
            else
            {
                // Qualified with the namespace because inside this class the bare name AdjustHSL
                // would mean this class itself; every format not matched above lands here.
                this.filter = new Extensions.AdjustHSL(this.H, this.S, this.L);
            }
        }
    }
}
