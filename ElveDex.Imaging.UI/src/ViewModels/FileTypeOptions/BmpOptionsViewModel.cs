/*
 * Describes BMP for the shared file-type options base class. It passes the .bmp extension to the
 * base constructor, reports the Bmp file type and the image/bmp MIME type, and offers only the
 * Rgb24 and Rgba32 colour depths.
 */
using System.Collections.Generic;

namespace ElveDex.Imaging.UI.ViewModels.FileTypeOptions
{
    public class BmpOptionsViewModel : FileTypeOptionsViewModel
    {
        public BmpOptionsViewModel(ElveDex.Common.Services.Shell.IShellService shellService, ElveDex.Common.Settings.IPropertyBagContainer<System.Guid, string> bagContainer, IImageService imageService)
            : base(shellService, bagContainer, imageService, ".bmp")
        {
        }

        public override FileType FileType
        {
            get
            {
                return FileType.Bmp;
            }
        }

        public override string MimeType
        {
            get
            {
                return "image/bmp";
            }
        }
        /// <summary>
        /// This is an iterator, so each enumeration yields the same two values, with Rgb24 first.
        /// </summary>
        public override IEnumerable<ColorDepth> ColorDepths
        {
            get
            {
                yield return ColorDepth.Rgb24;
                yield return ColorDepth.Rgba32;
            }
        }
    }
}
