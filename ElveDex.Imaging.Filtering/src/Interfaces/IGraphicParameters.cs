namespace ElveDex.Imaging.Filtering.Interfaces
{
    /// <summary>
    /// Marks the parameter objects that a filter factory turns into a filter.
    /// </summary>
    public interface IGraphicParameters
    {
    }
}
