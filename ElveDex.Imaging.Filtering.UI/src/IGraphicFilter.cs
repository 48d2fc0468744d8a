/*
 * An image filter applied to a graphic context asynchronously, with a reverse operation used by
 * undo.
 */
namespace ElveDex.Imaging.Filtering.UI
{
    using System;
    using System.Threading.Tasks;
    using Models;

    public interface IGraphicFilter
    {
        Task ApplyFilter(IGraphicContext graphicContext, IProgress<double> progress);

        Task RevertFilter(IGraphicContext graphicContext, IProgress<double> progress);
    }
}
