namespace ElveDex.Imaging.Filtering.UI
{
    using System.Collections.Generic;
    using Filtering.Interfaces;

    /// <summary>
    /// Backs the editor UI that produces parameters for a filter.
    /// </summary>
    public interface IGraphicParametersEditorViewModel
    {
        /// <summary>
        /// Names of the properties whose changes the editor tracks.
        /// </summary>
        HashSet<string> TrackableProperties { get; }

        IGraphicParameters InstantiateCurrentParameters();

        /// <summary>
        /// Reset all properties to default values.
        /// </summary>
        void ResetCurrentParameters();
    }
}
