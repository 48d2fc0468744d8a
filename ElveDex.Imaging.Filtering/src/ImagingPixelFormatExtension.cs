/*
 * Maps each supported GDI+ pixel format to the samples of one pixel in memory order, each with its
 * size in bytes, and derives the support check and the pixel size from that one table. The filters
 * in this library use GetBytesPerPixel to step through pixels and to find row padding. A byte that
 * holds no colour, such as the fourth byte of Format32bppRgb, is still listed with SampleType.None
 * so that it counts toward the pixel size.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace ElveDex.Imaging.Filtering
{
    /// <summary>
    /// Describes the channel layout in memory, with byte sizes, for the pixel formats these filters
    /// support.
    /// </summary>
    public static class ImagingPixelFormatExtension
    {
        /// <summary>
        /// Samples are listed in memory order, which for GDI+ formats is blue, green, red and then
        /// alpha or unused; the size is in bytes per sample.
        /// </summary>
        private static readonly Dictionary<PixelFormat, SampleInfo[]> DrawingPixelFormatInfo = 
            new Dictionary<PixelFormat, SampleInfo[]>
                {
                    { PixelFormat.Format16bppGrayScale, new[] { new SampleInfo(SampleType.Gray, 2, false, false) } },
                    { 
                        PixelFormat.Format24bppRgb, 
                        new[] 
                            {
                                new SampleInfo(SampleType.Blue, 1, false, false),
                                new SampleInfo(SampleType.Green, 1, false, false),
                                new SampleInfo(SampleType.Red, 1, false, false)
                            }
                    },
                    { 
                        PixelFormat.Format32bppRgb, 
                        new[] 
                            {
                                new SampleInfo(SampleType.Blue, 1, false, false),
                                new SampleInfo(SampleType.Green, 1, false, false),
                                new SampleInfo(SampleType.Red, 1, false, false),
                                new SampleInfo(SampleType.None, 1, false, false)
                            }
                    },
                    { 
                        PixelFormat.Format32bppArgb, 
                        new[] 
                            {
                                new SampleInfo(SampleType.Blue, 1, false, false),
                                new SampleInfo(SampleType.Green, 1, false, false),
                                new SampleInfo(SampleType.Red, 1, false, false), 
                                new SampleInfo(SampleType.Alpha, 1, false, false)
                            }
                    },
                    { 
                        PixelFormat.Format48bppRgb, 
                        new[] 
                            {
                                new SampleInfo(SampleType.Blue, 2, false, false),
                                new SampleInfo(SampleType.Green, 2, false, false),
                                new SampleInfo(SampleType.Red, 2, false, false)
                            }
                    },
                    { 
                        PixelFormat.Format64bppArgb, 
                        new[] 
                            {
                                new SampleInfo(SampleType.Blue, 2, false, false),
                                new SampleInfo(SampleType.Green, 2, false, false),
                                new SampleInfo(SampleType.Red, 2, false, false), 
                                new SampleInfo(SampleType.Alpha, 2, false, false)
                            }
                    }
                };

        /// <summary>
        /// A format with no entry, such as Format8bppIndexed, returns false instead of throwing,
        /// which makes this the check to run before the other two methods.
        /// </summary>
        public static bool IsSupported(this PixelFormat drawingFormat)
        {
            return DrawingPixelFormatInfo.ContainsKey(drawingFormat);
        }

        /// <summary>
        /// Formats missing from the table throw KeyNotFoundException; check with IsSupported first.
        /// </summary>
        public static SampleInfo[] GetSamplesInfo(this PixelFormat drawingFormat)
        {
            // Returns the table's own array, not a copy, so replacing an element of it changes
            // what every later caller receives.
            return DrawingPixelFormatInfo[drawingFormat];
        }

        /// <summary>
        /// Sums the sample sizes; for example, Format48bppRgb gives 2 + 2 + 2 = 6.
        /// </summary>
        public static int GetBytesPerPixel(this PixelFormat drawingFormat)
        {
            // Sums the sizes again on every call; Format32bppRgb gives 1 + 1 + 1 + 1 = 4 because
            // its unused byte is listed. AdjustHSL24Bpp uses the result for row padding: a 24bpp
            // image 10 pixels wide with a stride of 32 gives 32 - 10 * 3 = 2 bytes to skip after
            // each row. A format with no entry throws KeyNotFoundException from the dictionary
            // indexer.
            return DrawingPixelFormatInfo[drawingFormat].Sum(x => x.Size);
        }
    }
}
