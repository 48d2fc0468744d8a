/*
 * Writes an ImageModel into an MVISX package on the given stream. It fills the core document
 * properties, then adds a main part holding a snapshot and one version part. Next it adds either
 * an embedded bitmap layer with a thumbnail or, for linked packages, an external bitmap
 * relationship. After that come a vector layer of measurements, an optional calibration part and
 * the extended properties. The version document links the bitmap and vector layers by their ids,
 * so those parts are created before it. All work runs synchronously, and the returned task is
 * already complete.
 */
namespace ElveDex.Imaging.Codecs
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Packaging;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using ElveDex.Common;
    using ElveDex.Common.Models;
    using ElveDex.Imaging.Converters;
    using ElveDex.Imaging.FileFormats.OpenXml;
    using ElveDex.Imaging.FileFormats.OpenXml.Calibration;
    using ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties;
    using ElveDex.Imaging.FileFormats.OpenXml.ImageVersion;
    using ElveDex.Imaging.FileFormats.OpenXml.Packaging;
    using ElveDex.Imaging.FileFormats.OpenXml.Snapshot;
    using ElveDex.Imaging.FileFormats.OpenXml.VectorLayer;
    using ElveDex.Imaging.Models;

    public class MvisxEncoder : IImageEncoder
    {
        #region Fields

        /// <summary>
        /// When this key is present and false, the vector layer gets an empty primitive list. When
        /// it is absent or true, every measurement is written.
        /// </summary>
        public const string SaveMeasurementsAndAnnotationsOptionName = "SaveMeasurementsAndAnnotations";

        /// <summary>
        /// Mvisx compression option key.
        /// </summary>
        private const string CompressionOptionKey = "Mvisx.Compression";

        /// <summary>
        /// This is the same key string that WicImageEncoderBase uses. A non-null Point stored under
        /// it shifts every written measurement.
        /// </summary>
        private const string MeasurementsOffsetKey = "MeasurementsOffset";

        /// <summary>
        /// Set once in the constructor. Linked makes the bitmap an external relationship instead of
        /// an embedded layer with a thumbnail.
        /// </summary>
        private readonly MvisxPackageType type;

        #endregion

        #region Constructors and Destructors

        public MvisxEncoder(MvisxPackageType type = MvisxPackageType.Standalone)
        {
            this.type = type;
        }

        #endregion

        #region Public Methods and Operators

        public Task WriteAsync(ImageModel image, Stream stream, IDictionary<string, object> options)
        {
            // The package is disposed when this block ends, which happens before the completed
            // task is returned.
            using (MvisxPackage mvisxPackageOut = MvisxPackage.Create(stream, this.type, true))
            {
                bool externalLink = this.type == MvisxPackageType.Linked;

                // The indexer and cast require this key to be present and to hold a
                // CompressionOption. GetDefaultOptions supplies Normal.
                mvisxPackageOut.DefaultCompression = (CompressionOption)options[CompressionOptionKey];

                // Document properties
                mvisxPackageOut.Properties.ContentType = "application/x.mvisx";
                // The option must hold an int; the default of 1 is written as "1".
                mvisxPackageOut.Properties.Revision = ((int)options["Revision"]).ToString();
                mvisxPackageOut.Properties.Version = "1.0.0";
                mvisxPackageOut.Properties.ContentStatus = image.ContentStatus;
                mvisxPackageOut.Properties.Title = image.ImageTitle;
                mvisxPackageOut.Properties.Subject = image.Subject;
                mvisxPackageOut.Properties.Description = image.Description;
                mvisxPackageOut.Properties.Keywords = image.Keywords;
                // For each of these four properties, the option wins whenever its key exists, even
                // if its value is null. For example, "Mvisx.Creator" mapped to null writes a null
                // creator instead of image.Creator.
                mvisxPackageOut.Properties.Created = options.ContainsKey("Mvisx.Created") ? (DateTime?)options["Mvisx.Created"] : image.Created;
                mvisxPackageOut.Properties.Creator = options.ContainsKey("Mvisx.Creator") ? (string)options["Mvisx.Creator"] : image.Creator;
                mvisxPackageOut.Properties.Modified = options.ContainsKey("Mvisx.LastModified") ? (DateTime?)options["Mvisx.LastModified"] : image.LastModified;
                mvisxPackageOut.Properties.LastModifiedBy = options.ContainsKey("Mvisx.LastModifiedBy") ? (string)options["Mvisx.LastModifiedBy"] : image.LastModifiedBy;

                // Main part
                var main = mvisxPackageOut.AddMainPart();

                // Setup the snapshot element, it can be empty
                main.Document = new SnapshotElement();

                // This single version part is the one that the bitmap, vector and calibration
                // parts relate to, and its document is filled at the end.
                var version = main.AddNewVersionPart(0);
                main.SetCurrentVersion(version);

                // This id is set in both branches below and becomes the bitmap layer's FileRef in
                // the version document.
                string imageRefId = null;

                if (externalLink)
                {
                    // No pixel data or thumbnail is stored in linked mode; only the relationship
                    // id is kept.
                    var relationship = main.AddExternalBitmapRelationship(MvisxPackage.AutoResolveExternalImage);
                    imageRefId = relationship.Id;
                }
                else
                {
                    // Add image
                    var layer = main.AddNewBitmapLayerPart();
                    
                    // Links the layer to the version part so that the version's layers resolve to
                    // it.
                    layer.AddVersionRelationship(version);

                    // A "PixelFormat" option overrides the layer's own format; GetDefaultOptions
                    // does not set it, so by default the format is kept.
                    var pixelFormat = options.ContainsKey("PixelFormat")
                                              ? (PixelFormat)options["PixelFormat"]
                                              : image.ImageLayer.Format;

                    // Conversion happens only when the formats differ, using no palette and an
                    // alpha threshold of 0.
                    BitmapSource source = image.ImageLayer.Format != pixelFormat ?
                        new FormatConvertedBitmap(image.ImageLayer, pixelFormat, null, 0) :
                        image.ImageLayer;

                    // Convert Dpi
                    if (Math.Abs(image.Resolution - 96) > 0.01)
                    {
                        // Resolutions that differ from 96 by more than 0.01 are rewritten. For
                        // example, 300 is converted, while 96.005 is stored as is. The wrapper is
                        // disposed right after SetImage, so SetImage has to finish reading it
                        // inside this block.
                        using (var dpiConvertedImage = new DpiConvertedImage(image.Resolution, image.Resolution) { Source = source })
                        {
                            layer.SetImage(dpiConvertedImage);
                            imageRefId = layer.Id;
                        }
                    }
                    else
                    {
                        layer.SetImage(source);    
                        imageRefId = layer.Id;
                    }

                    // Add thumbnail
                    var thumbnail = mvisxPackageOut.AddThumbnailPart();
                    // The thumbnail is built from the format-converted but not DPI-converted
                    // source and fits within 256×256 with its aspect ratio kept. For example,
                    // 1024×512 scales by min(0.25, 0.5) = 0.25 to 256×128.
                    var thumbImage = Utils.ScaleImage(source, 256, 256);
                    thumbnail.SetImage(thumbImage);
                }

                // Add measurements
                var vectorLayer = main.AddNewVectorLayerPart();
                // The vector layer is added in both linked and embedded modes, even when it ends
                // up with no primitives.
                vectorLayer.AddVersionRelationship(version);

                // Setup the vector layer
                vectorLayer.Document = new FileFormats.OpenXml.VectorLayer.VectorLayerElement();

                // Convert graphical primitives
                var measurementsElements =
                    options.ContainsKey(SaveMeasurementsAndAnnotationsOptionName) && !(bool)options[SaveMeasurementsAndAnnotationsOptionName]
                    ? Enumerable.Empty<GraphicPrimitiveElement>()
                    : image.Measurements.Select(
                        p =>
                            {
                                // The defaults store null under this key, which leaves
                                // measurements unshifted.
                                if (options.ContainsKey(MeasurementsOffsetKey))
                                {
                                    var offset = (Point?)options[MeasurementsOffsetKey];

                                    if (offset.HasValue)
                                    {
                                        // Point is a struct, so both locals are copies; offsetting
                                        // one leaves the saved original untouched.
                                        var originalPoint = p.GetLeftTop();
                                        var oldPoint = p.GetLeftTop();
                                        oldPoint.Offset(offset.Value.X, offset.Value.Y);
                                        // MoveTo changes the model's measurements themselves, so
                                        // they are moved back once the element is built.
                                        p.MoveTo(oldPoint);
                                        // For example, a left-top of (10,20) with offset (5,-3) is
                                        // built at (15,17) and then moved back to (10,20). ToArray
                                        // below runs this lambda at once, so the model is restored
                                        // before the method continues.
                                        var shiftedElement = p.ToGraphicPrimitiveElement();
                                        p.MoveTo(originalPoint);
                                        return shiftedElement;
                                    }
                                }
                                // Without an offset, the element is built from the measurement as
                                // it is.
                                return p.ToGraphicPrimitiveElement();
                            }).ToArray();

                // The array is empty when measurements are switched off.
                vectorLayer.Document.GraphicPrimitives = new GraphicPrimitivesElement(measurementsElements);

                // Calibration
                if (image.Calibration != null && image.Calibration.Unit != Common.Models.LengthUnit.Pixel)
                {
                    // A calibration part is written only when a calibration exists and its unit is
                    // not Pixel; pixel-based calibration writes nothing.
                    var calibration = main.AddNewCalibrationPart();
                    calibration.AddVersionRelationship(version);

                    // The name, id and coefficient are copied directly, and the unit is mapped to
                    // the file format's own length unit enum.
                    calibration.Document = new FileFormats.OpenXml.Calibration.CalibrationElement
                                               {
                                                   Id = image.Calibration.Id,
                                                   CalibrationName = image.Calibration.Name,
                                                   Scale = new IsotropicScaleElement
                                                               {
                                                                   Scale = image.Calibration.Coefficient,
                                                                   Unit =
                                                                       CommonLengthUnitToFileFormatLengthUnit.
                                                                       ConverterToFileFormatLengthUnit(
                                                                           image.Calibration.Unit)
                                                               }
                                               };
                }
                // Version part 
                // CreatedOn takes the current time, not the image's Created value.
                version.Document = new ImageVersionElement
                                               {
                                                   CreatedOn = DateTimeOffset.Now,
                                                   Layers =
                                                       new LayersElement
                                                           {
                                                               BitmapLayers =
                                                                   new BitmapLayersElement(
                                                                   new[]
                                                                       {
                                                                           new BitmapLayerElement
                                                                               {
                                                                                   // Holds the external relationship id in linked mode
                                                                                   // and the embedded layer's id otherwise.
                                                                                   FileRef = imageRefId
                                                                               }
                                                                       }),
                                                               VectorLayer = new FileFormats.OpenXml.ImageVersion.VectorLayerElement
                                                                                 {
                                                                                     FileRef =
                                                                                         vectorLayer
                                                                                         .Id
                                                                                 }
                                                           }
                                               };

                // ExtendedProperties
                var extendedPropertiesPart = mvisxPackageOut.AddExtendedPropertiesPart();
                // Fixed values: no file versioning and format version 1.0.
                extendedPropertiesPart.Document = new ExtendedPropertiesElement
                                                      {
                                                          FileVersioning = new FileVersioningElement(FileVersioning.None),
                                                          FormatVersion = new FormatVersionElement(FormatVersion.Version_1_0)
                                                      };
            }

            // MvisxPackage has been disposed
            return TaskEx.FromResult<object>(null);
        }

        /// <summary>
        /// Returns a clone of imageModel.Bitmap with no offset and ignores the options. It applies
        /// none of the format, DPI or burn-in steps done by WicImageEncoderBase.
        /// </summary>
        public CreateImageResult CreateImage(ImageModel imageModel, IDictionary<string, object> options)
        {
            return new CreateImageResult { BitmapSource = imageModel.Bitmap.Clone() };
        }

        /// <summary>
        /// A new dictionary is created on each call, so callers can change it without affecting
        /// later calls. It supplies the compression and revision keys that WriteAsync reads without
        /// checking.
        /// </summary>
        public IDictionary<string, object> GetDefaultOptions()
        {
            return new Dictionary<string, object>
                       {
                           { CompressionOptionKey, CompressionOption.Normal }, 
                           { "Revision", 1 }, 
                           { MeasurementsOffsetKey, null }
                       };
        }

        #endregion
    }
}
