/*
 * Describes PNG for the shared file-type options base class. It passes the .png extension to the
 * base constructor and returns the Png file type and image/png MIME type, and all other behaviour
 * comes from the base class.
 */
namespace ElveDex.Imaging.UI.ViewModels.FileTypeOptions
{
    public class PngOptionsViewModel : FileTypeOptionsViewModel
    {
        public PngOptionsViewModel(ElveDex.Common.Services.Shell.IShellService shellService, ElveDex.Common.Settings.IPropertyBagContainer<System.Guid, string> bagContainer, IImageService imageService)
            : base(shellService, bagContainer, imageService, ".png")
        {
        }

        public override FileType FileType
        {
            get
            {
                return FileType.Png;
            }
        }

        public override string MimeType
        {
            get
            {
                return "image/png";
            }
        }
    }
}
