/*
 * Element part typed by ImageVersionElement for one image version; MvisxMainPart creates it and
 * derives its relationship id from the version number.
 */
using System.IO.Packaging;
using ElveDex.Imaging.FileFormats.OpenXml.ImageVersion;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public sealed class MvisxImageVersionPart : MvisxElementPart<ImageVersionElement>
    {
        public MvisxImageVersionPart(MvisxPackage package, PackagePart part, string id) : base(package, part, id)
        {
        }
    }
}
