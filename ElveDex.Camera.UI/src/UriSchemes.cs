/*
 * Defines the constant scheme name for video preview URIs.
 */
namespace ElveDex.Camera.UI
{
    public static class UriSchemes
    {
        public const string VideoPreview = "videopreview";
    }
}
