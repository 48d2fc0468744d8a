/*
 * Content type strings for an mvisx package and its parts: one base package type, standalone and
 * linked variants of it, and one +xml type for each kind of part.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public class ContentTypes
    {
        public const string MvisxPackage = "application/x.mvisx";
        /// <summary>
        /// The standalone and linked values are the base type plus a type parameter, so a
        /// whole-string comparison with MvisxPackage does not match them.
        /// </summary>
        public const string MvisxPackageStandalone = "application/x.mvisx; type=standalone";
        public const string MvisxPackageLinked = "application/x.mvisx; type=linked";
        public const string MainPart = "application/x.mvisx.snapshot+xml";
        public const string ExtendedPropertiesPart = "application/x.mvisx.extended-properties+xml";
        public const string ImageVersionPart = "application/x.mvisx.image-version+xml";
        public const string VectorLayerPart = "application/x.mvisx.vector-layer+xml";
        public const string CalibrationPart = "application/x.mvisx.calibration+xml";
    }
}
