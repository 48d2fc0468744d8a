/*
 * Relationship type URIs and relationship ids that link the package to its parts: the main
 * document, extended properties, thumbnail, image versions, bitmap, vector and external bitmap
 * layers, calibration and the package type. Each Id constant is a fixed relationship id that goes
 * with the type above it. The thumbnail type is the standard Open Packaging Conventions one; the
 * others belong to this format.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public class Relationships
    {
        public const string MainPart = "http://schemas.vendor.example/mvisx/2014/relationships/mvisxDocument";
        public const string MainPartId = "main";
        public const string ExtendedPropertiesPart = "http://schemas.vendor.example/mvisx/2014/relationships/extended-properties";
        public const string ExtendedPropertiesPartId = "extendedProperties";
        public const string ThumbnailPart = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/thumbnail";
        public const string ThumbnailPartId = "thumbnail";
        public const string ImageVersionPart = "http://schemas.vendor.example/mvisx/2014/relationships/image/version";
        /// <summary>
        /// This is a different type string from ImageVersionPart, so a current-version relationship
        /// can be told apart from other version relationships.
        /// </summary>
        public const string CurrentImageVersion = "http://schemas.vendor.example/mvisx/2014/relationships/image/version/current";
        public const string BitmapLayerPart = "http://schemas.vendor.example/mvisx/2014/relationships/image/layers/bitmap";
        public const string VectorLayerPart = "http://schemas.vendor.example/mvisx/2014/relationships/image/layers/vector";
        public const string LayerToVersion = "http://schemas.vendor.example/mvisx/2014/relationships/layer/version";
        public const string CalibrationPart = "http://schemas.vendor.example/mvisx/2014/relationships/calibration";
        public const string CalibrationToVersion = "http://schemas.vendor.example/mvisx/2014/relationships/calibration/version";
        public const string ExternalBitmapLayer = "http://schemas.vendor.example/mvisx/2014/relationships/image/layers/external-bitmap";

        /// <summary>
        /// Like the part constants, the package type has a fixed id as well as a type URI.
        /// </summary>
        public const string PackageTypeId = "packageType";
        public const string PackageType = "http://schemas.vendor.example/mvisx/2014/relationships/package/type";
    }
}
