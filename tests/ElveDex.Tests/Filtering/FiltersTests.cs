/*
 * Runs the imaging filters on tiny UnmanagedImages filled sample by sample, in 8-bit and 16-bit
 * per-sample formats with and without alpha. Make builds and fills an image from a sample
 * function. ForEach, Address, At and Set walk the samples by byte offset, so expected values come
 * from the same function that filled the image. Apply results are compared with the untouched
 * source and with ApplyInPlace. The range, 16-bit brightness, epsilon and HSL helpers are checked
 * on their own numbers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using AForge.Imaging;
using ElveDex.Imaging.Filtering;
using ElveDex.Imaging.Filtering.Extensions;
using ElveDex.Imaging.Filtering.Wrappers.Factories;
using ElveDex.Imaging.Filtering.Wrappers.Parameters;
using Xunit;
using ColorConverter = ElveDex.Imaging.Filtering.ColorConverter;
using Dilatation = AForge.Imaging.Filters.Dilatation;

namespace ElveDex.Tests.Filtering
{
    public class FiltersTests : IDisposable
    {
        private const int Size = 4;
        /// <summary>
        /// Bitmaps stay locked and referenced until Dispose, because the UnmanagedImages made from
        /// them point into their pixel memory.
        /// </summary>
        private readonly List<Bitmap> bitmaps = new List<Bitmap>();

        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so each test's
        /// bitmaps are freed when that test ends.
        /// </summary>
        public void Dispose()
        {
            bitmaps.ForEach(b => b.Dispose());
        }

        /// <summary>
        /// Bytes per sample: 2 for the three 16-bit-per-sample formats, 1 for any other format.
        /// </summary>
        private static int SampleSize(PixelFormat format) =>
            format == PixelFormat.Format16bppGrayScale || format == PixelFormat.Format48bppRgb || format == PixelFormat.Format64bppArgb ? 2 : 1;

        /// <summary>
        /// Samples per pixel; 64bppArgb gives 64 / 8 / 2 = 4 and 16bppGrayScale gives 16 / 8 / 2 =
        /// 1.
        /// </summary>
        private static int Samples(PixelFormat format) => Image.GetPixelFormatSize(format) / 8 / SampleSize(format);

        private static int Max(PixelFormat format) => SampleSize(format) == 1 ? 255 : 65535;

        /// <summary>4x4 image; 8-bit colour formats come from a locked Bitmap, the others from an owned buffer.</summary>
        private UnmanagedImage Make(PixelFormat format, Func<int, int, int, int> sample)
        {
            UnmanagedImage image;
            if (SampleSize(format) == 1 && Samples(format) >= 3)
            {
                var bitmap = new Bitmap(Size, Size, format);
                bitmaps.Add(bitmap);
                // The bitmap is never unlocked here, so Scan0 stays valid for as long as the image
                // is used.
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, Size, Size), ImageLockMode.ReadWrite, format);
                image = new UnmanagedImage(data.Scan0, Size, Size, data.Stride, format);
            }
            else
            {
                // Rows are tightly packed: the stride is width times bytes per pixel, for example
                // 4 x 8 = 32 bytes for 64bppArgb.
                image = new UnmanagedImageWithDataManagement(Size, Size, Size * Image.GetPixelFormatSize(format) / 8, format);
            }

            ForEach(image, (x, y, c) => Set(image, x, y, c, sample(x, y, c)), true);
            return image;
        }

        /// <summary>
        /// Visits samples row by row; without withAlpha it stops after three samples, which skips
        /// the alpha channel of four-sample formats and changes nothing for gray or RGB.
        /// </summary>
        private static void ForEach(UnmanagedImage image, Action<int, int, int> action, bool withAlpha = false)
        {
            int samples = Samples(image.PixelFormat);
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    for (int c = 0; c < (withAlpha ? samples : Math.Min(3, samples)); c++)
                        action(x, y, c);
        }

        /// <summary>
        /// Byte address is the row start y * stride plus the sample index times the sample size;
        /// for 64bppArgb at x 1, y 2, alpha, that is 2 * 32 + (4 + 3) * 2 = 78.
        /// </summary>
        private static IntPtr Address(UnmanagedImage image, int x, int y, int c) =>
            image.ImageData + (y * image.Stride) + (((x * Samples(image.PixelFormat)) + c) * SampleSize(image.PixelFormat));

        /// <summary>
        /// The 16-bit read is cast to ushort so values above 32767 do not come back negative.
        /// </summary>
        private static int At(UnmanagedImage image, int x, int y, int c) => SampleSize(image.PixelFormat) == 1
            ? Marshal.ReadByte(Address(image, x, y, c))
            : (ushort)Marshal.ReadInt16(Address(image, x, y, c));

        /// <summary>
        /// Writing through (short)(ushort) keeps the bit pattern of values up to 65535 in the
        /// signed 16-bit write.
        /// </summary>
        private static void Set(UnmanagedImage image, int x, int y, int c, int value)
        {
            if (SampleSize(image.PixelFormat) == 1)
                Marshal.WriteByte(Address(image, x, y, c), (byte)value);
            else
                Marshal.WriteInt16(Address(image, x, y, c), (short)(ushort)value);
        }

        /// <summary>
        /// Alpha runs from 100 to 115 over the 16 pixels, so it is unique to each pixel and valid
        /// in 8 bits; a moved or altered alpha therefore shows.
        /// </summary>
        private static int Alpha(int x, int y) => 100 + x + (4 * y);

        [Theory]
        [InlineData(PixelFormat.Format32bppArgb)]
        [InlineData(PixelFormat.Format64bppArgb)]
        public void InvertFlipsColoursAndKeepsAlphaAndApplyLeavesTheSource(PixelFormat format)
        {
            Func<int, int, int, int> sample = (x, y, c) => c == 3 ? Alpha(x, y) : (10 * x) + y + c;
            UnmanagedImage image = Make(format, sample);
            var invert = new Invert();

            UnmanagedImage result = invert.Apply(image);
            ForEach(result, (x, y, c) => Assert.Equal(c == 3 ? Alpha(x, y) : Max(format) - sample(x, y, c), At(result, x, y, c)), true);
            ForEach(image, (x, y, c) => Assert.Equal(sample(x, y, c), At(image, x, y, c)), true);

            invert.ApplyInPlace(image);
            ForEach(image, (x, y, c) => Assert.Equal(At(result, x, y, c), At(image, x, y, c)), true);
        }

        [Fact]
        public void CropKeepsTheRectangleAndCannotWorkInPlace()
        {
            UnmanagedImage image = Make(PixelFormat.Format24bppRgb, (x, y, c) => (10 * x) + y + c);
            var crop = new Crop(new Rectangle(1, 2, 2, 2));

            UnmanagedImage result = crop.Apply(image);

            Assert.Equal(new[] { 2, 2 }, new[] { result.Width, result.Height });
            // Result pixel (x, y) is source pixel (x + 1, y + 2), so its sample is 10(x + 1) + (y
            // + 2) + c.
            ForEach(result, (x, y, c) => Assert.Equal((10 * (x + 1)) + y + 2 + c, At(result, x, y, c)));
            Assert.Throws<InvalidOperationException>(() => crop.ApplyInPlace(image));
        }

        [Theory]
        [InlineData(PixelFormat.Format32bppArgb)]
        [InlineData(PixelFormat.Format16bppGrayScale)]
        [InlineData(PixelFormat.Format48bppRgb)]
        [InlineData(PixelFormat.Format64bppArgb)]
        public void GammaOneKeepsPixelsAndGammaTwoSquaresTheLevels(PixelFormat format)
        {
            int max = Max(format);
            // The levels are half plus one and full scale. For 8 bits, gamma 2 takes 128 to 128 *
            // 128 / 255 ≈ 64.25, so the allowed window of 63.25 to 65.25 accepts either rounding.
            Func<int, int, int, int> sample = (x, y, c) => c == 3 ? Alpha(x, y) : x < 2 ? (max / 2) + 1 : max;
            UnmanagedImage image = Make(format, sample);

            UnmanagedImage same = new Gamma { GammaParameter = 1.0 }.Apply(image);
            UnmanagedImage squared = new Gamma { GammaParameter = 2.0 }.Apply(image);

            ForEach(same, (x, y, c) => Assert.Equal(sample(x, y, c), At(same, x, y, c)), true);
            ForEach(squared, (x, y, c) => Assert.InRange(At(squared, x, y, c), (Math.Pow(sample(x, y, c) / (double)max, 2) * max) - 1, (Math.Pow(sample(x, y, c) / (double)max, 2) * max) + 1));
        }

        /// <summary>An odd width leaves row padding in a 4-byte-aligned stride, as a WPF back buffer has;
        /// every row is still filtered from its own start.</summary>
        [Theory]
        [InlineData(PixelFormat.Format16bppGrayScale)]
        [InlineData(PixelFormat.Format48bppRgb)]
        public void SixteenBitFiltersStepOverTheRowPadding(PixelFormat format)
        {
            int max = Max(format);
            // Samples start at half scale and grow by row and column, so a filter that treated the
            // padding as pixels would put values in the wrong place. The largest, 32767 + 3202,
            // leaves room for a 10% brightness step below 65535.
            Func<int, int, int, int> sample = (x, y, c) => (max / 2) + (1000 * y) + (100 * x) + c;
            // Width 3 leaves padding: 16bppGrayScale needs 6 bytes per row and gets a stride of 8,
            // and 48bppRgb needs 18 and gets 20.
            var image = new UnmanagedImageWithDataManagement(3, Size, ((3 * Image.GetPixelFormatSize(format) / 8) + 3) / 4 * 4, format);
            ForEach(image, (x, y, c) => Set(image, x, y, c, sample(x, y, c)), true);

            UnmanagedImage same = new Gamma { GammaParameter = 1.0 }.Apply(image);
            new BrightnessContrast { Brightness = 0.1f }.ApplyInPlace(image);

            ForEach(same, (x, y, c) => Assert.Equal(sample(x, y, c), At(same, x, y, c)), true);
            ForEach(image, (x, y, c) => Assert.InRange(At(image, x, y, c) - sample(x, y, c), 0.09 * max, 0.11 * max));
        }

        [Theory]
        [InlineData(PixelFormat.Format24bppRgb)]
        [InlineData(PixelFormat.Format16bppGrayScale)]
        [InlineData(PixelFormat.Format48bppRgb)]
        [InlineData(PixelFormat.Format64bppArgb)]
        public void BrightnessRaisesAndContrastSpreadsTheLevels(PixelFormat format)
        {
            int max = Max(format);
            // Levels at a quarter and three quarters of full scale sit on either side of the
            // middle, so contrast 0.5 must push them toward 0 and max.
            UnmanagedImage image = Make(format, (x, y, c) => c == 3 ? Alpha(x, y) : x < 2 ? max / 4 : max * 3 / 4);

            UnmanagedImage brighter = new BrightnessContrast { Brightness = 0.1f }.Apply(image);
            UnmanagedImage contrasted = new BrightnessContrast { Contrast = 0.5f }.Apply(image);

            ForEach(brighter, (x, y, c) => Assert.InRange(At(brighter, x, y, c) - At(image, x, y, c), 0.09 * max, 0.11 * max));
            ForEach(contrasted, (x, y, c) => Assert.InRange(At(contrasted, x, y, c), x < 2 ? 0 : 0.95 * max, x < 2 ? 0.05 * max : max));
            // The image has no pixel memory; the 8-bit indexed format is refused with
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => new BrightnessContrast().Apply(new UnmanagedImage(IntPtr.Zero, Size, Size, Size, PixelFormat.Format8bppIndexed)));
        }

        [Theory]
        [InlineData(PixelFormat.Format64bppArgb)]
        public void AdjustRgbMovesEachChannelRange(PixelFormat format)
        {
            int max = Max(format);
            UnmanagedImage image = Make(format, (x, y, c) => c == 3 ? Alpha(x, y) : x < 2 ? 0 : max);

            // Positive R raises red's floor, negative G lowers green's ceiling and B 0 leaves blue
            // alone; because the channels are 0 or max, both ends of each range are measured.
            new AdjustRGB { R = 0.2f, G = -0.2f, B = 0 }.ApplyInPlace(image);

            // GDI+ order: blue, green, red.
            double[][] expected = { new[] { 0, 1.0 }, new[] { 0, 0.8 }, new[] { 0.2, 1.0 } };
            ForEach(image, (x, y, c) => Assert.InRange(At(image, x, y, c), (expected[c][x < 2 ? 0 : 1] - 0.01) * max, (expected[c][x < 2 ? 0 : 1] + 0.01) * max));
        }

        [Theory]
        [InlineData(PixelFormat.Format24bppRgb)]
        [InlineData(PixelFormat.Format32bppArgb)]
        [InlineData(PixelFormat.Format48bppRgb)]
        [InlineData(PixelFormat.Format64bppArgb)]
        public void AdjustHslDesaturatesAndTurnsTheHue(PixelFormat format)
        {
            int max = Max(format);
            int[] colour = { 200, 50, 100 };
            // The colour 200, 50, 100 is scaled to the format; full desaturation leaves the
            // lightness (200 + 50) / 2 / 255 ≈ 0.490 in every channel, hence the 0.485 to 0.495
            // window.
            UnmanagedImage image = Make(format, (x, y, c) => c == 3 ? Alpha(x, y) : colour[c] * max / 255);

            UnmanagedImage gray = new AdjustHSL { S = -1 }.Apply(image);
            ForEach(gray, (x, y, c) => Assert.InRange(At(gray, x, y, c), 0.485 * max, 0.495 * max));

            // The filter that the editor's factory hands to UIFilterWrapper, which runs it in place
            // on the bitmap (WPF, not on Mono): a third of a turn moves the first channel's colour
            // to the second, and Apply turns it the same way.
            var filter = new AdjustHSLFactory().CreateFilter(new AdjustHSLParameters { H = 1f / 3 });
            // The wrapped AdjustHSL sits in a private field named filter and is reached by
            // reflection so it can run on UnmanagedImages.
            var hsl = (AdjustHSL)filter.GetType().GetField("filter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(filter);
            UnmanagedImage primary = Make(format, (x, y, c) => c == 3 ? Alpha(x, y) : c == 0 ? max : 0);
            UnmanagedImage turned = hsl.Apply(primary);
            hsl.ApplyInPlace(primary);
            // Channel 0 starts full and the others at zero; after a third of a turn, channel 1
            // holds the colour to within 1%.
            ForEach(primary, (x, y, c) => Assert.InRange(At(primary, x, y, c), c == 1 ? 0.99 * max : 0, c == 1 ? max : 0.01 * max));
            ForEach(turned, (x, y, c) => Assert.Equal(At(primary, x, y, c), At(turned, x, y, c)), true);
            if (Samples(format) == 4)
            {
                // Pixel (1, 2) has alpha 100 + 1 + 8 = 109, which both the desaturated image and
                // the turned image must keep.
                Assert.Equal(new[] { Alpha(1, 2), Alpha(1, 2) }, new[] { At(gray, 1, 2, 3), At(primary, 1, 2, 3) });
            }
        }

        [Theory]
        [InlineData(PixelFormat.Format24bppRgb)]
        [InlineData(PixelFormat.Format32bppArgb)]
        [InlineData(PixelFormat.Format64bppArgb)]
        public void WrapperRunsTheFilterOnTheColoursAndKeepsAlpha(PixelFormat format)
        {
            int max = Max(format);
            // A single full-scale pixel at (1, 1); Dilatation spreads it over the 3x3 block from
            // (0, 0) to (2, 2).
            UnmanagedImage image = Make(format, (x, y, c) => c == 3 ? Alpha(x, y) : x == 1 && y == 1 ? max : 0);
            var wrapper = new FilterWithTransform32Bpp64BppWrapper<Dilatation>();

            UnmanagedImage result = wrapper.Apply(image);
            Assert.Equal(0, At(image, 0, 0, 0));
            wrapper.ApplyInPlace(image);

            ForEach(image, (x, y, c) => Assert.Equal(x <= 2 && y <= 2 ? max : 0, At(image, x, y, c)));
            // The in-place and copied results match on colours, and the source's own alpha
            // survives the in-place run.
            ForEach(image, (x, y, c) => Assert.Equal(c == 3 ? Alpha(x, y) : At(result, x, y, c), At(image, x, y, c)), true);
        }

        [Theory]
        [InlineData(0f, 1e-45f, true)]
        [InlineData(1.5e-45f, 1e-45f, false)]
        [InlineData(-0.05f, 0.1f, true)]
        [InlineData(0.1f, 0.1f, false)]
        public void IsZeroComparesWithEpsilon(float value, float epsilon, bool expected)
        {
            // The cases show a strict comparison on the absolute value: -0.05 is zero within 0.1,
            // while 0.1 is not. Both literals in the second row round to the same smallest
            // positive float, so equality there also means not zero.
            Assert.Equal(expected, value.IsZero(epsilon));
        }

        [Theory]
        [InlineData(0f, 0f, 1f, 0, 255)]
        [InlineData(-1f, 0f, 0f, 0, 0)]
        [InlineData(1f, 1f, 1f, 255, 255)]
        [InlineData(0.3f, 0.3f, 1f, 76, 255)]
        [InlineData(-0.2f, 0f, 0.8f, 0, 204)]
        public void GetRangeShiftsOneEndOfTheRange(float offset, float min, float max, int min8, int max8)
        {
            // A positive offset raises the low end and a negative one lowers the high end; the
            // 8-bit range scales by 255, so 0.8 gives 204 and 0.3 gives 76.
            Assert.Equal(new[] { min, max }, new[] { FiltersHelper.GetRange(offset).Min, FiltersHelper.GetRange(offset).Max });
            Assert.Equal(new[] { min8, max8 }, new[] { FiltersHelper.GetInt8Range(offset).Min, FiltersHelper.GetInt8Range(offset).Max });
            Assert.Throws<ArgumentException>(() => FiltersHelper.GetRange(float.NaN));
        }

        [Theory]
        [InlineData(1f, 0f, 65535, 65535)]
        [InlineData(-1f, 0f, 0, 0)]
        [InlineData(0f, 0.5f, 40000, 65535)]
        [InlineData(0f, 0.5f, 20000, 0)]
        [InlineData(0f, -0.5f, 0, 32734)]
        public void CorrectValueClampsTo16Bits(float brightness, float contrast, int value, int expected)
        {
            // Offset and multiplier are derived once from brightness and contrast; CorrectValue
            // applies them to one sample and clamps the result to 0 or 65535, as the saturated
            // rows show.
            BrightnessContrastCalculator.CalculateAttributes16BitPerSample(brightness, contrast, out int offset, out float multiplier);

            Assert.Equal(expected, BrightnessContrastCalculator.CorrectValue((ushort)value, offset, multiplier));
        }

        [Theory]
        [InlineData(1f, 0f, 0f)]
        [InlineData(0.2f, 0.4f, 0.8f)]
        [InlineData(0.8f, 0.2f, 0.5f)]
        [InlineData(0.5f, 0.5f, 0.5f)]
        public void HslRoundTripsToRgb(float r, float g, float b)
        {
            ColorConverter.GetHSL(r, g, b, out float h, out float s, out float l);
            ColorConverter.GetRGB(h, s, l, out float r2, out float g2, out float b2);

            Assert.Equal(new[] { r, g, b }, new[] { r2, g2, b2 }, new FloatComparer());
            // Gray input, with r, g and b equal, has no hue and gives NaN, yet still converts back
            // to the same gray.
            Assert.Equal(r == g && g == b, float.IsNaN(h));
        }

        private class FloatComparer : IEqualityComparer<float>
        {
            public bool Equals(float a, float b) => Math.Abs(a - b) < 1e-4;

            /// <summary>
            /// A constant hash lets Equals alone decide, since nearly equal floats could otherwise
            /// hash differently.
            /// </summary>
            public int GetHashCode(float value) => 0;
        }
    }
}
