namespace ElveDex.Common.Services.Interfaces
{
    /// <summary>
    /// Marks the options an <see cref="IContentRenderer{TRenderOptions}"/> renders with.
    /// </summary>
    public interface IRenderOptions
    {
    }
}
