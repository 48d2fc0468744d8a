/*
 * Reads and writes ImageModel objects. Reading chooses a decoder by file extension: .mvisx
 * packages go through the mvisx decoder, and anything else goes through the WIC decoder. In the
 * WIC case a sidecar file named path + ".mvisl", if present, supplies the metadata model, which
 * then takes over the decoded pixel layer and resolution. A missing calibration is filled from the
 * settings' default. Writing resolves an encoder by MIME type, writes the main file, and then
 * writes a linked-metadata sidecar unless the type is mvisx or the caller opts out; the
 * measurements offset from the first encoder's options is passed on to the sidecar.
 */
namespace ElveDex.Imaging
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using Catel.Data;
    using Catel.IoC;
    using Codecs;
    using Common.Models;
    using Common.Services.Settings;
    using Models;

    public class ImageService : IImageService
    {
        private readonly ISettingsService settingsService;
        private readonly IDependencyResolver dependencyResolver;
        public const string StandalonePackageExtension = ".mvisx";
        public const string LinkedPackageExtension = ".mvisl";
        private const string EncoderOptionsMeasurementsOffsetKey = "MeasurementsOffset";
        /// <summary>
        /// Decoders are created directly, while encoders are resolved per MIME type through the
        /// dependency resolver.
        /// </summary>
        private readonly IImageDecoder mvisxImageDecoder = new MvisxImageDecoder();
        private readonly IImageDecoder wicImageDecoder = new WicImageDecoder();

        public ImageService(ISettingsService settingsService, IDependencyResolver dependencyResolver)
        {
            this.settingsService = settingsService;
            this.dependencyResolver = dependencyResolver;
        }

        public async Task<ImageModel> ReadImageAsync(string path)
        {
            using(var stream = File.OpenRead(path))
            {
                ImageModel imageModel;
                var extensions = Path.GetExtension(path) ?? string.Empty;
                // Path.GetExtension keeps the leading dot, like the constant, and lower-casing
                // makes ".MVISX" match too.
                switch(extensions.ToLower())
                {
                    case StandalonePackageExtension:
                    {
                        imageModel = await mvisxImageDecoder.ReadAsync(stream);
                        break;
                    }
                    default:
                    {
                        imageModel = await wicImageDecoder.ReadAsync(stream);
                        // Only images decoded through WIC have their pixel format checked.
                        if(!imageModel.Bitmap.Format.IsSupported())
                        {
                            throw new NotSupportedException("Image PixelFormat is not supported.");
                        }
                        // The sidecar name is appended to the full file name, so "scan.png" pairs
                        // with "scan.png.mvisl".
                        var linkedMetadataFilePath = path + LinkedPackageExtension;
                        if(File.Exists(linkedMetadataFilePath))
                        {
                            using(var metadataFileStream = File.OpenRead(linkedMetadataFilePath))
                            {
                                var linkedImageModel = await mvisxImageDecoder.ReadAsync(metadataFileStream);
                                // A sidecar must be a linked-metadata package, not a standalone
                                // one.
                                if(!linkedImageModel.HasLinkedMetadata)
                                {
                                    throw new InvalidOperationException("Invalid linked metadata file.");
                                }
                                // Pixel data and resolution come from the image file; everything
                                // else comes from the sidecar model.
                                linkedImageModel.ImageLayer = imageModel.ImageLayer;
                                linkedImageModel.Resolution = imageModel.Resolution;
                                imageModel = linkedImageModel;
                            }
                        }
                        break;
                    }
                }

                if(imageModel.Calibration == null)
                {
                    var calibrations = settingsService.GetSetting<CalibrationsList>("Calibrations");
                    var defaultCalibrationId = settingsService.GetSetting<Guid>("DefaultCalibration");
                    // SingleOrDefault throws if several calibrations share the id and returns null
                    // if none does, in which case NoneCalibration is used.
                    var calibration = calibrations.SingleOrDefault(x => x.Id == defaultCalibrationId) ?? CalibrationsList.NoneCalibration;
                    imageModel.Calibration = calibration;
                }

                return imageModel;
            }
        }

        /// <summary>
        /// Encodes in memory and returns only the bitmap, without touching any file.
        /// </summary>
        public BitmapSource CreateBitmap(ImageModel imageModel, string mimeType, IDictionary<string, object> options)
        {
            var imageEncoder = dependencyResolver.Resolve<IImageEncoder>(mimeType);
            var encodedImage = imageEncoder.CreateImage(imageModel, options);
            return encodedImage.BitmapSource;
        }

        public async Task WriteImageAsync(ImageModel imageModel, string path, string mimeType = null, IDictionary<string, object> options = null)
        {
            if(string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException("path");
            }
            if(imageModel == null)
            {
                throw new ArgumentNullException("imageModel");
            }

            if(string.IsNullOrWhiteSpace(mimeType))
            {
                // With no MIME type given, it is derived from the path's extension.
                mimeType = Utils.MimeTypeFromPath(path);
                if(string.IsNullOrWhiteSpace(mimeType))
                {
                    throw new InvalidOperationException("Failed to determine MIME type by file extension.");
                }
            }

            var imageEncoder = dependencyResolver.Resolve<IImageEncoder>(mimeType);

            // FileMode.Create overwrites an existing file.
            using(var outputFileStream = new FileStream(path, FileMode.Create))
            {
                var imageEncoderOptions = imageEncoder.GetDefaultOptions();
                // Encoder defaults come first, and caller options override them key by key.
                MergeOptions(imageEncoderOptions, options);
                await imageEncoder.WriteAsync(imageModel, outputFileStream, imageEncoderOptions);
                // Read back after WriteAsync so any value the encoder stored during writing
                // reaches the sidecar; the options must contain this key.
                var measurementsOffset = (Point?)imageEncoderOptions[EncoderOptionsMeasurementsOffsetKey];

                // No sidecar is written for mvisx MIME types.
                if(mimeType == "application/x.mvisx" || mimeType == "application/x.mvisx; type=standalone")
                {
                    return;
                }

                // The caller can suppress the sidecar; the value must be a bool or the cast
                // throws.
                if(options != null && options.ContainsKey("NoLinkedMetadata") && (bool)options["NoLinkedMetadata"])
                {
                    return;
                }

                var linkedMetadataImageEncoder = dependencyResolver.Resolve<IImageEncoder>("application/x.mvisx; type=linked");
                var linkedMetadataPath = path + LinkedPackageExtension;
                using(var outputLinkedMetadataFileStream = new FileStream(linkedMetadataPath, FileMode.Create))
                {
                    var linkedMetadataEncoderOptions = linkedMetadataImageEncoder.GetDefaultOptions();
                    // Set before merging, so a caller-supplied MeasurementsOffset still overrides
                    // it.
                    linkedMetadataEncoderOptions[EncoderOptionsMeasurementsOffsetKey] = measurementsOffset;
                    MergeOptions(linkedMetadataEncoderOptions, options);
                    await linkedMetadataImageEncoder.WriteAsync(imageModel, outputLinkedMetadataFileStream, linkedMetadataEncoderOptions);
                }
            }
        }

        /// <summary>
        /// Derives the MIME type the same way WriteImageAsync does, but reports false instead of
        /// throwing when it cannot be found or no encoder is registered.
        /// </summary>
        public bool CanWriteFormat(string path, string mimeType = null)
        {
            if(string.IsNullOrWhiteSpace(mimeType))
            {
                mimeType = Utils.MimeTypeFromPath(path);
                if(string.IsNullOrWhiteSpace(mimeType))
                {
                    return false;
                }
            }

            return dependencyResolver.CanResolve<IImageEncoder>(mimeType);
        }

        /// <summary>
        /// Copies the overrides into the defaults in place; a null override set leaves the defaults
        /// unchanged.
        /// </summary>
        private void MergeOptions(IDictionary<string, object> defaultOptions, IDictionary<string, object> overridenOptions)
        {
            if(defaultOptions == null)
            {
                throw new ArgumentNullException("defaultOptions");
            }
            if(overridenOptions == null)
            {
                return;
            }
            foreach(var overridenOption in overridenOptions)
            {
                defaultOptions[overridenOption.Key] = overridenOption.Value;
            }
        }
    }
}
