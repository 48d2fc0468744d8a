/*
 * Shifts the output levels of the red, green and blue channels through AForge's linear levels
 * filters. Each call rebuilds the filter from the current R, G and B offsets. Grey16, 48bpp and
 * 64bpp images get the 16-bit-per-channel variant, and every other format gets the 8-bit one. The
 * filter is then run through the matching AForge interface.
 */
using System.Drawing.Imaging;

using AForge.Imaging;

using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering
{
    public class AdjustRGB : IFilter, IInPlaceFilter
    {
        private object filter;

        public float R
        {
            get;
            set;
        }

        public float G
        {
            get;
            set;
        }

        public float B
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

        private void EnsureFilterCreated(PixelFormat pixelFormat)
        {
            // FiltersHelper turns each offset into an output range: R = 0.5 gives 0.5..1, which
            // becomes 127..255 for 8-bit channels (0.5 * 255 = 127.5, truncated) and 32767..65535
            // for 16-bit ones.
            switch (pixelFormat)
            {
                // These formats have 16 bits per channel, so their ranges must be scaled to
                // 0..65535 and handled by LevelsLinear16bpp.
                case PixelFormat.Format16bppGrayScale:
                case PixelFormat.Format48bppRgb:
                case PixelFormat.Format64bppPArgb:
                case PixelFormat.Format64bppArgb:
                    {
                        this.filter = new AForge.Imaging.Filters.LevelsLinear16bpp
                                          {
                                              OutRed = FiltersHelper.GetInt16Range(this.R),
                                              OutGreen = FiltersHelper.GetInt16Range(this.G),
                                              OutBlue = FiltersHelper.GetInt16Range(this.B)
                                          };
                        break;
                    }

                default:
                    {
                        this.filter = new AForge.Imaging.Filters.LevelsLinear
                                          {
                                              OutRed = FiltersHelper.GetInt8Range(this.R),
                                              OutGreen = FiltersHelper.GetInt8Range(this.G),
                                              OutBlue = FiltersHelper.GetInt8Range(this.B)
                                          };
                        break;
                    }
            }
        }
    }
}
