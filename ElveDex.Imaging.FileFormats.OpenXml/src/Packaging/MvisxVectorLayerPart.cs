/*
 * Element part typed by VectorLayerElement that is also a layer part, so it can be linked to image
 * versions.
 */
using System.IO.Packaging;
using ElveDex.Imaging.FileFormats.OpenXml.VectorLayer;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public class MvisxVectorLayerPart : MvisxElementPart<VectorLayerElement>, ILayerPart
    {
        internal MvisxVectorLayerPart(MvisxPackage package, PackagePart part, string id)
            : base(package, part, id)
        {
        }
    }
}
