using System.Windows.Media.Imaging;

namespace ElveDex.Common.Services.Interfaces
{
    /// <summary>
    /// Interface IContentRenderer
    /// </summary>
    public interface IContentRenderer<in TRenderOptions>
        where TRenderOptions : IRenderOptions
    {
        /// <summary>
        /// Renders the content.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <returns>BitmapSource.</returns>
        BitmapSource RenderContent(TRenderOptions options);
    }
}
