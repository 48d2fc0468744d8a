namespace ElveDex.Imaging.Filtering.UI
{
    using Filtering.Interfaces;
    using Models;

    /// <summary>
    /// Also provides snapshot save and restore, which ApplyFilterAction uses to undo filters that
    /// are not reversible.
    /// </summary>
    public interface IGraphicFilterFactory : ISerializableGraphicContext
    {
        string DisplayName { get; }

        string CategoryName { get; }

        bool CanReportProgress { get; }

        bool IsParameterized { get; }

        /// <summary>
        /// Simple image processing where original image has to be held only time of processing.
        /// </summary>
        bool IsReversible { get;  }

        IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext);

        /// <summary>
        /// Create filter, if filter hasn't parameters, pass NULL.
        /// </summary>
        /// <param name="parameters">Instance of IGraphicParameters</param>
        /// <returns>Instance of IGraphicFilter</returns>
        IGraphicFilter CreateFilter(IGraphicParameters parameters);
    }
}
