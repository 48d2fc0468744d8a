/*
 * Marks a plain package part as both an image part and a layer part, so the image and
 * layer-version extension methods apply to it.
 */
using System.IO.Packaging;
using ElveDex.Imaging.FileFormats.OpenXml.Snapshot;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public class MvisxBitmapLayerPart : MvisxPart, IImagePart, ILayerPart
    {
        internal MvisxBitmapLayerPart(MvisxPackage package, PackagePart part, string id)
            : base(package, part, id)
        {
        }
    }
}
