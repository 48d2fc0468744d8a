/*
 * Element part typed by ExtendedPropertiesElement; MvisxPackage creates it once and finds it under
 * the relationship id "extendedProperties".
 */
using System.IO.Packaging;
using ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public sealed class MvisxExtendedPropertiesPart : MvisxElementPart<ExtendedPropertiesElement>
    {
        internal MvisxExtendedPropertiesPart(MvisxPackage package, PackagePart part, string id) : base(package, part, id)
        {
        }
    }
}
