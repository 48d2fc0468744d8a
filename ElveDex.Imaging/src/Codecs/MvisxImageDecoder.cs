/*
 * Reads an MVISX package into an ImageModel holding the raster image, vector measurements,
 * calibration and document properties. ReadAsync picks the image source by package type: an
 * embedded bitmap layer part, or a single external bitmap relationship. It then fills measurements
 * from the vector layer part and calibration from the calibration part, and last copies package
 * properties through LoadMetadata. Each loaded raster is recopied at 96 DPI by
 * CloneWithStandardDpi, with the file's own DPI kept in Resolution only on the embedded path.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using ElveDex.Common.Models;
using ElveDex.Imaging.Converters;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging.Codecs
{
    public class MvisxImageDecoder : IImageDecoder
    {
        public async Task<ImageModel> ReadAsync(Stream stream)
        {
            // Opened read-only and disposed at the end of the using block, so every part access
            // below must finish inside it.
            using (var package = MvisxPackage.Open(stream, FileAccess.Read))
            {
                var model = new ImageModel();

                if (package.PackageType == MvisxPackageType.Standalone)
                {
                    // Only the first bitmap layer of the current version is used; its FileRef
                    // names the part that holds the pixels.
                    var bitmapLayer = package.MainPart.GetCurrentVersion().Document.Layers.BitmapLayers.Layers().FirstOrDefault();
                    // Single throws if no part or more than one part carries that id.
                    var image = await package.MainPart.GetBitmapLayerParts()
                        .Single(x => x.Id == bitmapLayer.FileRef).GetImageAsync();
                    // Averages horizontal and vertical DPI, e.g. 300 and 200 give 250.
                    model.Resolution = (image.DpiX + image.DpiY) / 2.0d;
                    model.ImageLayer = CloneWithStandardDpi(image);
                    model.IsElveDexFormat = true;
                }
                else
                {
                    // SingleOrDefault yields null when there is no external link and throws when
                    // there is more than one.
                    var link = package.MainPart.GetExternalBitmapRelationships().SingleOrDefault();

                    if (link != null)
                    {
                        // When the link equals the AutoResolveExternalImage value, no pixels are
                        // loaded here and only HasLinkedMetadata is set.
                        if (link.Uri == MvisxPackage.AutoResolveExternalImage)
                        {
                            model.HasLinkedMetadata = true;
                        }
                        else
                        {
                            // Decodes straight from the linked URI and keeps only its first frame;
                            // Resolution is not set on this path.
                            var decoder = BitmapDecoder.Create(link.Uri,
                                BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreImageCache,
                                BitmapCacheOption.None);
                            model.ImageLayer = CloneWithStandardDpi(decoder.Frames[0]);
                            model.IsElveDexFormat = true;
                        }
                    }
                }

                var vectorLayer = package.MainPart.GetCurrentVersion().Document.Layers.VectorLayer;

                if (vectorLayer != null)
                {
                    var elements = package.MainPart.GetVectorLayerParts().Single(x => x.Id == vectorLayer.FileRef)
                        .Document.GraphicPrimitives.Elements();

                    // Clearing first makes the vector part's primitives replace, not extend,
                    // whatever the new model started with.
                    model.Measurements.Clear();
                    model.Measurements.AddRange(
                        elements.Select(p => p.ToGraphicPrimitiveModel()).ToArray());
                }

                var calibration = package.MainPart.GetCalibrationParts().SingleOrDefault();

                if (calibration != null && calibration.Document != null)
                {
                    // The scale is cast to IsotropicScaleElement, so a calibration stored with
                    // another scale type raises InvalidCastException here.
                    model.Calibration = new CalibrationModel
                    {
                        Name = calibration.Document.CalibrationName,
                        Coefficient = ((FileFormats.OpenXml.Calibration.IsotropicScaleElement)calibration.Document.Scale).Scale,
                        Unit = CommonLengthUnitToFileFormatLengthUnit.ConverterFromFileFormatLengthUnit(((FileFormats.OpenXml.Calibration.IsotropicScaleElement)calibration.Document.Scale).Unit)
                    };

                    // Id is optional in the file; without it the model keeps its default Id.
                    if (calibration.Document.Id.HasValue)
                    {
                        model.Calibration.Id = calibration.Document.Id.Value;
                    }
                }

                LoadMetadata(package, model);

                // Runs after every assignment above, so the loaded values are not left marked as
                // edits.
                model.ClearDirtyFlag();
                return model;
            }
        }

        private static void LoadMetadata(MvisxPackage package, ImageModel model)
        {
            // Copies the package's core properties onto the model; note that Subject is taken from
            // Title.
            model.ContentStatus = package.Properties.ContentStatus;
            model.ImageTitle = package.Properties.ContentStatus; //The same value as ContentStatus
            model.Subject = package.Properties.Title;
            model.Description = package.Properties.Description;
            model.Keywords = package.Properties.Keywords;
            model.Created = package.Properties.Created;
            model.Creator = package.Properties.Creator;
            model.LastModified = package.Properties.Modified;
            model.LastModifiedBy = package.Properties.LastModifiedBy;

            int revision;
            // A missing or non-numeric revision leaves revision at 0 instead of throwing.
            int.TryParse(package.Properties.Revision, out revision);

            model.Revision = revision;
        }

        /// <summary>
        /// Renders the source through a DpiConvertedImage set to 96 DPI and copies the result into
        /// a new WriteableBitmap, disposing the converter once the copy exists.
        /// </summary>
        private WriteableBitmap CloneWithStandardDpi(BitmapSource image)
        {
            using (var convertedImage = new DpiConvertedImage(96.0, 96.0) { Source = image })
                return new WriteableBitmap(convertedImage);
        }
    }
}
