/*
 * Image part for the package thumbnail, which MvisxPackage stores as uncompressed TIFF under the
 * id "thumbnail".
 */
using System.IO.Packaging;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public class MvisxThumbnailPart : MvisxPart, IImagePart
    {
        internal MvisxThumbnailPart(MvisxPackage package, PackagePart part, string id) : base(package, part, id)
        {
        }
    }
}
