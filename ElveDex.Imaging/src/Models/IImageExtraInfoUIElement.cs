namespace ElveDex.Imaging.Models
{
    /// <summary>
    /// An item shown above the image in its extra info layer, such as the scale bar.
    /// </summary>
    public interface IImageExtraInfoUIElement
    {
    }
}
