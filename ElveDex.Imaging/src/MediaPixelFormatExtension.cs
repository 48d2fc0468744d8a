/*
 * Describes WPF pixel formats as ordered lists of channel samples and derives byte sizes and
 * offsets from them. A static table, built once, maps each supported format to its samples in
 * per-pixel byte order, and every other method reads that table. Formats missing from it make
 * GetSamplesInfo, GetBytesPerPixel and the two offset methods throw a KeyNotFoundException, so
 * IsSupported is the check to make first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace ElveDex.Imaging
{
    public static class MediaPixelFormatExtension
    {
        private static readonly Dictionary<PixelFormat, SampleInfo[]> MediaPixelFormatInfo;
        
        static MediaPixelFormatExtension()
        {
            var dict = new Dictionary<PixelFormat, SampleInfo[]>();
            dict.Add(PixelFormats.Gray8, new[] { new SampleInfo(SampleType.Gray, 1) });
            dict.Add(PixelFormats.Gray16, new[] { new SampleInfo(SampleType.Gray, 2) });
            dict.Add(PixelFormats.Rgb24, new[] { new SampleInfo(SampleType.Red, 1), new SampleInfo(SampleType.Green, 1), new SampleInfo(SampleType.Blue, 1) });
            dict.Add(PixelFormats.Rgb48, new[] { new SampleInfo(SampleType.Red, 2), new SampleInfo(SampleType.Green, 2), new SampleInfo(SampleType.Blue, 2) });
            dict.Add(PixelFormats.Bgr24, new[] { new SampleInfo(SampleType.Blue, 1), new SampleInfo(SampleType.Green, 1), new SampleInfo(SampleType.Red, 1) });
            dict.Add(PixelFormats.Bgra32, new[] { new SampleInfo(SampleType.Blue, 1), new SampleInfo(SampleType.Green, 1), new SampleInfo(SampleType.Red, 1), new SampleInfo(SampleType.Alpha, 1, isPremultipliedByAlpha: true) });
            // Bgr32 has a fourth byte of type None, so it still counts as 4 bytes per pixel.
            dict.Add(PixelFormats.Bgr32, new[] { new SampleInfo(SampleType.Blue, 1), new SampleInfo(SampleType.Green, 1), new SampleInfo(SampleType.Red, 1), new SampleInfo(SampleType.None, 1) });
            dict.Add(PixelFormats.Rgba64, new[] { new SampleInfo(SampleType.Red, 2), new SampleInfo(SampleType.Green, 2), new SampleInfo(SampleType.Blue, 2), new SampleInfo(SampleType.Alpha, 2, isPremultipliedByAlpha: true) });
            // Pbgra32 differs from Bgra32 only in that the colour samples are also marked as
            // premultiplied.
            dict.Add(PixelFormats.Pbgra32, new[] { new SampleInfo(SampleType.Blue, 1, isPremultipliedByAlpha: true), new SampleInfo(SampleType.Green, 1, isPremultipliedByAlpha: true), new SampleInfo(SampleType.Red, 1, isPremultipliedByAlpha: true), new SampleInfo(SampleType.Alpha, 1, isPremultipliedByAlpha: true) });
            MediaPixelFormatInfo = dict;
        }

        public static bool IsSupported(this PixelFormat mediaFormat)
        {
            return MediaPixelFormatInfo.ContainsKey(mediaFormat);
        }

        public static SampleInfo[] GetSamplesInfo(this PixelFormat mediaFormat)
        {
            return MediaPixelFormatInfo[mediaFormat];
        }

        public static int GetBytesPerPixel(this PixelFormat mediaFormat)
        {
            // Sums the sample sizes: Rgb48 gives 2+2+2 = 6, and Bgra32 gives 4.
            return MediaPixelFormatInfo[mediaFormat].Sum(x => x.Size);
        }

        public static int[] CalcOffsets(this PixelFormat mediaFormat, PixelFormat drawingFormat)
        {
            // Both formats must be in the table. The two sample arrays are passed on to
            // ImageDataConversionHelper.
            var samplesDescription = mediaFormat.GetSamplesInfo();
            var samples = drawingFormat.GetSamplesInfo();
            return ImageDataConversionHelper.CalcOffsets(samplesDescription, samples);
        }

        public static int[][] CalcSampleOffsets(this PixelFormat mediaFormat, PixelFormat drawingFormat)
        {
            var samplesDescription = mediaFormat.GetSamplesInfo();
            var samples = drawingFormat.GetSamplesInfo();
            return ImageDataConversionHelper.CalcSampleOffsets(samplesDescription, samples);
        }

        /// <summary>
        /// Returns -1 when no sample has the type. Otherwise the byte offset is the sum of the
        /// sizes before the first matching sample: Red in Bgr24 is 1+1 = 2, and Alpha in Rgba64 is
        /// 2+2+2 = 6.
        /// </summary>
        public static int CalcChannelOffset(this SampleInfo[] targetSamplesInfo, SampleType sampleType)
        {
            if (!targetSamplesInfo.Any(x => x.SampleType == sampleType))
            {
                return -1;
            }

            return targetSamplesInfo.TakeWhile(x => x.SampleType != sampleType).Select(x => x.Size).Sum();
        }
    }
}
