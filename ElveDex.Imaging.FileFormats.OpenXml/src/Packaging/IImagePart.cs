namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    /// <summary>
    /// Marks a part whose stream holds an image (TIFF), read and written through MvisxPartExtensions.
    /// </summary>
    public interface IImagePart
    {
    }
}
