namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    /// <summary>
    /// Marks a layer part that can be tied to image versions through MvisxPartExtensions.
    /// </summary>
    public interface ILayerPart
    {
    }
}
