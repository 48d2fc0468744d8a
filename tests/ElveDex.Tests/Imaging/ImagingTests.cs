using System;
using System.Linq;
using Catel.Services;
using ElveDex.Imaging;
using ElveDex.Imaging.Codecs;
using ElveDex.Imaging.Converters;
using ElveDex.Imaging.ViewModels;
using Xunit;
using CommonUnit = ElveDex.Common.Models.LengthUnit;
using FileUnit = ElveDex.Imaging.FileFormats.OpenXml.Calibration.LengthUnit;

namespace ElveDex.Tests.Imaging
{
    // WIC, WPF bitmaps and the image model (so ImageService and the codecs) need PresentationCore,
    // which Mono lacks: these tests cover the pixel layout conversion, the calibration unit
    // mapping between the settings and the .mvisx file, the MIME type fallback that picks the
    // encoder, and the calibration dialog's model.
    public class ImagingTests
    {
        private static SampleInfo[] Samples(params SampleType[] types)
        {
            return types.Select(x => new SampleInfo(x, 1)).ToArray();
        }

        [Fact]
        public void CopyImageData_ReordersChannelsAndSkipsRowPadding()
        {
            var bgr = Samples(SampleType.Blue, SampleType.Green, SampleType.Red);
            var rgb = Samples(SampleType.Red, SampleType.Green, SampleType.Blue);
            // Two rows of two pixels; the source rows end with two padding bytes.
            var source = new byte[] { 1, 2, 3, 4, 5, 6, 99, 99, 7, 8, 9, 10, 11, 12, 99, 99 };
            var target = new byte[12];

            BitmapDataHelper.CopyImageData(2, 2, target, 6, rgb, source, 8, bgr,
                ImageDataConversionHelper.CalcOffsets(bgr, rgb));

            Assert.Equal(new byte[] { 3, 2, 1, 6, 5, 4, 9, 8, 7, 12, 11, 10 }, target);
        }

        [Fact]
        public void CopyImageData_WithSameLayout_CopiesRowsWithoutPadding()
        {
            var gray = Samples(SampleType.Gray);
            var source = new byte[] { 1, 2, 99, 3, 4, 99 };
            var target = new byte[4];

            BitmapDataHelper.CopyImageData(2, 2, target, 2, gray, source, 3, gray,
                ImageDataConversionHelper.CalcOffsets(gray, gray));

            Assert.Equal(new byte[] { 1, 2, 3, 4 }, target);
        }

        [Fact]
        public void CopyImageData_From16BitRgbaTo8BitRgb_KeepsTheHighBytesAndDropsAlpha()
        {
            var rgba64 = new[] { new SampleInfo(SampleType.Red, 2), new SampleInfo(SampleType.Green, 2), new SampleInfo(SampleType.Blue, 2), new SampleInfo(SampleType.Alpha, 2) };
            var rgb = Samples(SampleType.Red, SampleType.Green, SampleType.Blue);
            // One little-endian pixel: red 0x1122, green 0x3344, blue 0x5566, alpha 0x7788.
            var source = new byte[] { 0x22, 0x11, 0x44, 0x33, 0x66, 0x55, 0x88, 0x77 };
            var target = new byte[3];

            BitmapDataHelper.CopyImageData(1, 1, target, 3, rgb, source, 8, rgba64,
                ImageDataConversionHelper.CalcOffsets(rgba64, rgb));

            Assert.Equal(new byte[] { 0x11, 0x33, 0x55 }, target);
        }

        [Theory]
        // 16-bit little endian to 8 bits keeps the high byte.
        [InlineData(2, false, 1, false, new[] { -1, 0 })]
        // 8 bits to 16-bit little endian fills the high byte.
        [InlineData(1, false, 2, false, new[] { 1 })]
        // Big endian to little endian reverses the bytes.
        [InlineData(2, true, 2, false, new[] { 1, 0 })]
        // Little endian to big endian starts at the source's high byte.
        [InlineData(2, false, 2, true, new[] { 1, 0 })]
        public void CalcOffsets_AlignsSamplesAtTheirMostSignificantByte(int sourceSize, bool sourceBigEndian, int targetSize, bool targetBigEndian, int[] expected)
        {
            var source = new[] { new SampleInfo(SampleType.Gray, sourceSize, sourceBigEndian) };
            var target = new[] { new SampleInfo(SampleType.Gray, targetSize, targetBigEndian) };

            Assert.Equal(expected, ImageDataConversionHelper.CalcOffsets(source, target));
        }

        [Fact]
        public void CalcSampleOffsets_DropsSamplesTheTargetLacks()
        {
            var bgra = Samples(SampleType.Blue, SampleType.Green, SampleType.Red, SampleType.Alpha);
            var rgb = Samples(SampleType.Red, SampleType.Green, SampleType.Blue);

            var offsets = ImageDataConversionHelper.CalcSampleOffsets(bgra, rgb);

            Assert.Equal(new[] { new[] { 2 }, new[] { 1 }, new[] { 0 }, new[] { -1 } }, offsets);
        }

        [Theory]
        [InlineData(CommonUnit.Micrometer, FileUnit.Micrometer)]
        [InlineData(CommonUnit.Millimeter, FileUnit.Millimeter)]
        [InlineData(CommonUnit.Centimeter, FileUnit.Centimeter)]
        [InlineData(CommonUnit.Inch, FileUnit.Inch)]
        [InlineData(CommonUnit.Mil, FileUnit.Mil)]
        [InlineData(CommonUnit.Uinc, FileUnit.Microinch)]
        // An uncalibrated image has no unit in the file, and an unknown file unit reads as pixels.
        [InlineData(CommonUnit.Pixel, FileUnit.Unknown)]
        public void CalibrationUnits_MapBetweenSettingsAndFile(CommonUnit common, FileUnit file)
        {
            Assert.Equal(file, CommonLengthUnitToFileFormatLengthUnit.ConverterToFileFormatLengthUnit(common));
            Assert.Equal(common, CommonLengthUnitToFileFormatLengthUnit.ConverterFromFileFormatLengthUnit(file));
        }

        [Theory]
        [InlineData("photo.JPG", "image/jpeg")]
        [InlineData("image.mvisx", "application/x.mvisx")]
        [InlineData("noextension", null)]
        public void MimeTypeFromPath_FallsBackToTheKnownExtensions(string path, string expected)
        {
            Assert.Equal(expected, Utils.MimeTypeFromPath(path));
        }

        [Fact]
        public void CalibrationDialog_ComputesTheFactorAndOffersNoPixelUnit()
        {
            var viewModel = new CalibrationDialogViewModel(new Texts());

            viewModel.SpatialLength = 10;
            viewModel.PixelLength = 200;

            Assert.Equal(0.05, viewModel.Factor, 10);
            Assert.DoesNotContain(CommonUnit.Pixel, viewModel.Units.Cast<CommonUnit>());
        }

        // The texts come from this assembly's resources, which Mono cannot read here: the
        // assembly carries WPF's ThemeInfo attribute.
        private class Texts : ILanguageService
        {
            public string GetString(string resourceName)
            {
                return resourceName;
            }

            public string GetString(string resourceName, System.Globalization.CultureInfo cultureInfo)
            {
                return resourceName;
            }
        }

        [Fact]
        public void CalibrationDialog_SavesOnlyWithAName()
        {
            var viewModel = new CalibrationDialogViewModel(new Texts());

            viewModel.SaveCommand.Execute(null);
            Assert.False(viewModel.IsClosed);

            viewModel.Name = "10x objective";
            viewModel.SaveCommand.Execute(null);
            Assert.True(viewModel.IsClosed);
        }
    }
}
