using System;
using ElveDex.Common.Services;
using Microsoft.Win32;

namespace ElveDex.Imaging.Services
{
    /// <summary>
    /// Shared editor state given to each primitive control; the read-only selection list means
    /// callers cannot change the selection through it.
    /// </summary>
    public interface IImageEditorServices
    {
        /// <summary>
        /// Gets the selected primitives.
        /// </summary>
        /// <returns>The SelectedPrimitives.</returns>
        System.Collections.ObjectModel.ReadOnlyCollection<Controls.IGraphicPrimitiveControl> GetSelectedPrimitives();

        /// <summary>
        /// Gets the primitive.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The IGraphicPrimitiveControl</returns>
        Controls.IGraphicPrimitiveControl GetPrimitiveById(Guid id);

        /// <summary>
        /// Gets the UndoManager.
        /// </summary>
        Common.Services.Undo.IUndoManager UndoManager { get; }

        /// <summary>
        /// Gets the AdornerServiceInstance.
        /// </summary>
        Common.Services.IAdornerService AdornerServiceInstance { get; }
    }
}
