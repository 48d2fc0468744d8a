/*
 * Lists the five file types: Mvisx plus Jpeg, Png, Tiff and Bmp.
 */
namespace ElveDex.Imaging.UI.ViewModels.FileTypeOptions
{
    public enum FileType
    {
        Mvisx,
        Jpeg,
        Png,
        Tiff,
        Bmp,
    }
}
