/*
 * Helpers over SnapshotSettings: they supply the defaults, build names from the Format template,
 * map FileType to a file extension and a BitmapEncoder, and choose an unused output path.
 * GetSnapshotFile writes under FilePath only when AutoSaveSnapshotToFile is true and otherwise
 * uses the system temp folder. It advances InitialCounterValue for each name it tries. The
 * extension switch covers Mvisx, but the encoder switch does not, so GetBitmapEncoder throws for
 * it.
 */
namespace ElveDex.Common.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.IO;
    using System.IO.Packaging;
    using System.Windows.Media.Imaging;
    using Models;
    using Services.Settings;

    public static class SnapshotSettingsExtension
    {
        public static void LoadDefaultValues(this SnapshotSettings settings, ISettingsService settingsService)
        {
            Contract.Requires(settingsService != null);

            settings.FileType = SnapshotImageTypes.Mvisx;
            settings.MvisxCompression = CompressionOption.Normal;
            settings.OriginalSize = true;
            settings.OpenNewSnapshotsAfterSnap = true;
            // This becomes JpegBitmapEncoder.QualityLevel, whose valid range is 1 to 100, with 100
            // the highest quality.
            settings.JpegCompression = 100;
            // In GetBitmapEncoder, false maps to TiffCompressOption.None and true maps to Zip.
            settings.TiffCompression = false;
            settings.SaveSnapshotAsGrayscale = false;
            settings.CaptureAdditionalSnapshotInTheLastSecond = true;
            settings.AutoSaveSnapshotToFile = false;
            settings.FilePath = DocumentHelper.GetAbsolutePath(settingsService.GetSetting<string>("ImageDirectoryPath"));
            // None of the helpers here read Width or Height.
            settings.Width = null;
            settings.Height = null;
            settings.Format = "{Prefix}_{DateTime:yyyyMMddHHmmss}_{Counter}";
            // With the default Format, the first name is Snapshot, an underscore, a 14-digit
            // timestamp, then _1.
            settings.Prefix = "Snapshot";
            settings.InitialCounterValue = 1;
        }

        public static string GetSnapshotName(this SnapshotSettings settings)
        {
            Contract.Requires(settings != null);

            return GetSnapshotName(settings.Format, settings.Prefix, settings.InitialCounterValue);
        }

        public static string GetSnapshotFileExtension(this SnapshotSettings settings)
        {
            Contract.Requires(settings != null);
            Contract.Ensures(!string.IsNullOrEmpty(Contract.Result<string>()));

            // The extensions have no leading dot; Path.ChangeExtension adds one when the path is
            // built.
            switch (settings.FileType)
            {
                case SnapshotImageTypes.Bmp:
                    return "bmp";
                case SnapshotImageTypes.Jpeg:
                    return "jpg";
                case SnapshotImageTypes.Png:
                    return "png";
                case SnapshotImageTypes.Tiff:
                    return "tif";
                case SnapshotImageTypes.Mvisx:
                    return "mvisx";
                default:
                    throw new NotImplementedException("Unknown snapshot file format.");
            }
        }

        public static string GetSnapshotFile(this SnapshotSettings settings, out bool settingChanged)
        {
            Contract.Requires(settings != null);
            Contract.Ensures(!string.IsNullOrEmpty(Contract.Result<string>()));

            // An unknown FileType throws here, before the counter is touched.
            var extension = GetSnapshotFileExtension(settings);

            var fileName = GetSnapshotName(settings);
            // The counter advances even when the first path turns out to be free.
            settings.InitialCounterValue++;
            settingChanged = true;

            // Any text after the last dot in the filled name is replaced by the extension.
            var name = Path.ChangeExtension(fileName, extension);

            // Without auto-save, FilePath is ignored and the snapshot goes to the temp folder.
            var path = Path.Combine(settings.AutoSaveSnapshotToFile ? settings.FilePath : Path.GetTempPath(), name);

            // Each retry takes the next counter. A retried name equal to the first one, ignoring
            // case, raises FormatException instead of testing the same path again.
            while (File.Exists(path))
            {
                var newName = GetSnapshotName(settings);
                settings.InitialCounterValue++;
                if (newName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                {
                    throw new FormatException("Counter should be used in the snapshot file name format.");
                }

                name = Path.ChangeExtension(newName, extension);
                path = Path.Combine(settings.AutoSaveSnapshotToFile ? settings.FilePath : Path.GetTempPath(), name);
            }

            return path;
        }

        public static BitmapEncoder GetBitmapEncoder(this SnapshotSettings settings)
        {
            Contract.Requires(settings != null);
            Contract.Ensures(Contract.Result<BitmapEncoder>() != null);

            switch (settings.FileType)
            {
                case SnapshotImageTypes.Bmp:
                    return new BmpBitmapEncoder();

                case SnapshotImageTypes.Jpeg:
                    // Setting QualityLevel outside 1 to 100 throws ArgumentOutOfRangeException.
                    return new JpegBitmapEncoder
                    {
                        QualityLevel = settings.JpegCompression
                    };

                case SnapshotImageTypes.Png:
                    return new PngBitmapEncoder();

                case SnapshotImageTypes.Tiff:
                    return new TiffBitmapEncoder
                    {
                        Compression = settings.TiffCompression ? TiffCompressOption.Zip : TiffCompressOption.None
                    };

                // Mvisx, the default FileType, has no case here, so it also reaches this throw.
                default:
                    throw new NotImplementedException("Can't create image encoder for file of type " + settings.FileType);
            }
        }

        /// <summary>
        /// This is an extension on the format string itself. DateTime.Now is read on every call, so
        /// names built on either side of a time boundary can differ even with the same counter.
        /// </summary>
        public static string GetSnapshotName(this string format, string prefix, int initialCounterValue)
        {
            var template = new Dictionary<string, object>
                               {
                                   { "Prefix", prefix }, 
                                   { "DateTime", DateTime.Now }, 
                                   { "Counter", initialCounterValue }
                               };

            return StringHelper.FillTemplate(format, template);
        }
    }
}
