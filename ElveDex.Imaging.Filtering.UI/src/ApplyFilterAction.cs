/*
 * Runs one filter over a shared graphic context as an undoable command. The constructor builds the
 * filter from the factory, and ApplyAsync hands the undo manager two callbacks. ExecuteAsync
 * snapshots the context when the factory reports the filter as not reversible, then applies the
 * filter. UndoAsync either calls RevertFilter or loads that snapshot back. The snapshot object is
 * the only state passed between the two callbacks.
 */
namespace ElveDex.Imaging.Filtering.UI
{
    using System;
    using System.Threading.Tasks;
    using Common.Exceptions;
    using Common.Services.Undo;
    using Filtering.Interfaces;
    using Models;

    public class ApplyFilterAction
    {
        private readonly IGraphicContext graphicContext;

        private readonly IUndoManager undoManager;

        private readonly IGraphicFilterFactory filterFactory;

        private readonly IGraphicFilter filter;

        public ApplyFilterAction(IGraphicContext graphicContext, IUndoManager undoManager, IGraphicFilterFactory filterFactory, IGraphicParameters parameters = null)
        {
            this.graphicContext = graphicContext;
            this.undoManager = undoManager;
            this.filterFactory = filterFactory;

            // The same filter instance is used to apply and to revert, so its parameters stay
            // fixed for the action's lifetime.
            this.filter = this.filterFactory.CreateFilter(parameters);
        }

        public async Task ApplyAsync(IProgress<double> progress = null)
        {
            string commandDescription = $"Applying filter '{this.filterFactory.DisplayName}' from category '{this.filterFactory.CategoryName}'";
            await this.undoManager.ExecuteAsync(commandDescription, ctx => this.ExecuteAsync(progress), ctx => this.UndoAsync(ctx, progress));
        }

        /// <summary>
        /// The snapshot is taken before ApplyFilter so it holds the unfiltered image; swapping the
        /// two steps would save the filtered result instead.
        /// </summary>
        private async Task<object> ExecuteAsync(IProgress<double> progress)
        {
            // Save data for Undo, only for irreversible filter
            object ctx = this.filterFactory.IsReversible ? null : this.filterFactory.GetSerializableContext(this.graphicContext);

            // Apply filter
            await this.filter.ApplyFilter(this.graphicContext, progress);
            return ctx;
        }

        private async Task UndoAsync(object ctx, IProgress<double> progress)
        {
            // Reversibility of filter is determined by parameter 'ctx'
            bool reversibleContext = ctx != null;

            // ctx must match the factory's IsReversible: null when it is true and non-null when it
            // is false, and either mismatch throws before the image is touched.
            if (reversibleContext && this.filterFactory.IsReversible)
            {
                throw new ElveDexException("Undo Context for reversible filters have to be NULL.");
            }

            if (!reversibleContext && !this.filterFactory.IsReversible)
            {
                throw new ElveDexException("Undo Context for not reversible filters have to be presented.");
            }

            // This will be executed only, if undo context isn't defined => Is reversible filter
            if (this.filterFactory.IsReversible)
            {
                await this.filter.RevertFilter(this.graphicContext, progress);
            }
            else
            {
                this.filterFactory.LoadGraphicContext(this.graphicContext, ctx);
            }
        }
    }
}
