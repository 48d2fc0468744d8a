namespace ElveDex.Imaging.Models
{
    /// <summary>
    /// Something a graphic filter works on: a bitmap, or a bitmap with its measurements.
    /// </summary>
    public interface IGraphicContext
    {
    }
}
