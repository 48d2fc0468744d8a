/*
 * File types VideoContainerInfoProvider maps to the codecs it allows for each.
 */
namespace ElveDex.VideoRecording
{
    public enum VideoFileType
    {
        Avi,
        Mov,
        Mp4,
        Mpg,
        Wmv,
        M4V,
        Mpeg
    }
}
