/*
 * Maps WPF pixel formats to System.Drawing ones and back through one lookup table. It also builds
 * sample offset arrays between two formats from their sample layouts, and the image copy routines
 * use those arrays to reorder samples.
 */
namespace ElveDex.Imaging.Filtering.UI
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;
    using Imaging;
    using ImagingPixelFormat = System.Drawing.Imaging.PixelFormat;

    public static class PixelFormatConvertExtension
    {
        private static readonly Dictionary<PixelFormat, ImagingPixelFormat> MediaToDrawingDictionary;

        static PixelFormatConvertExtension()
        {
            // Several WPF formats share a target, for example Rgb24 and Bgr24 both map to
            // Format24bppRgb, so the reverse lookup cannot tell them apart.
            MediaToDrawingDictionary = new Dictionary<PixelFormat, ImagingPixelFormat>
                                           {
                                               { PixelFormats.Gray8, ImagingPixelFormat.Format16bppGrayScale },
                                               { PixelFormats.Gray16, ImagingPixelFormat.Format16bppGrayScale },
                                               { PixelFormats.Rgb24, ImagingPixelFormat.Format24bppRgb },
                                               { PixelFormats.Rgb48, ImagingPixelFormat.Format48bppRgb },
                                               { PixelFormats.Bgr24, ImagingPixelFormat.Format24bppRgb },
                                               { PixelFormats.Bgra32, ImagingPixelFormat.Format32bppArgb },
                                               { PixelFormats.Bgr32, ImagingPixelFormat.Format32bppRgb },
                                               { PixelFormats.Rgba64, ImagingPixelFormat.Format64bppArgb }
                                           };
        }

        public static ImagingPixelFormat ToDrawing(this PixelFormat mediaFormat)
        {
            // Throws KeyNotFoundException for any WPF format not in the table, such as Indexed8.
            return MediaToDrawingDictionary[mediaFormat];
        }

        public static PixelFormat ToMedia(this ImagingPixelFormat drawingFormat)
        {
            // A linear search that returns the first entry found with that value, so only one WPF
            // format comes back for a shared target; an unlisted format throws
            // InvalidOperationException.
            return MediaToDrawingDictionary.First(x => x.Value.Equals(drawingFormat)).Key;
        }

        public static int[] CalcOffsets(this PixelFormat mediaFormat, ImagingPixelFormat drawingFormat)
        {
            SampleInfo[] source = mediaFormat.GetSamplesInfo();
            SampleInfo[] target = drawingFormat.GetSamplesInfo();

            return ImageDataConversionHelper.CalcOffsets(source, target);
        }

        /// <summary>
        /// Mirrors the overload above with source and target swapped, so the array describes moving
        /// samples from the System.Drawing layout into the WPF one.
        /// </summary>
        public static int[] CalcOffsets(this ImagingPixelFormat drawingFormat, PixelFormat mediaFormat)
        {
            SampleInfo[] source = drawingFormat.GetSamplesInfo();
            SampleInfo[] target = mediaFormat.GetSamplesInfo();

            return ImageDataConversionHelper.CalcOffsets(source, target);
        }
    }
}
