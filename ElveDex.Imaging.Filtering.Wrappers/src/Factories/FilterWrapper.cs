/*
 * Adapts in-place filters to IGraphicFilter by running them directly on the WriteableBitmap of a
 * bitmap graphic context. Both wrappers lock the bitmap, await the filter's asynchronous in-place
 * pass, mark the whole image dirty and then unlock. The second wrapper builds its own
 * FilterWithTransform32Bpp64BppWrapper around an AForge filter type instead of taking a filter
 * instance. Neither supports reverting.
 */
using System;
using System.Threading.Tasks;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Models;
using System.Windows;

namespace ElveDex.Imaging.Filtering.Wrappers.Factories
{
    public class UIFilterWrapper<TFilter> : IGraphicFilter
        where TFilter : IFilter, IInPlaceFilter, new()
    {
        private readonly TFilter filter;

        public UIFilterWrapper(TFilter filter)
        {
            this.filter = filter;
        }

        public async Task ApplyFilter(IGraphicContext graphicContext, IProgress<double> progress)
        {
            // The direct cast throws InvalidCastException for any context that is not a bitmap
            // context.
            var context = (IBitmapGraphicContext)graphicContext;
            var bitmap = context.Bitmap;
            bitmap.Lock();
            await filter.ApplyInPlaceAsync(bitmap, progress);
            // The whole image is marked dirty because the filter may touch any pixel;
            // WriteableBitmap shows changes only for dirty areas after Unlock.
            bitmap.AddDirtyRect(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight));
            bitmap.Unlock();
        }

        public Task RevertFilter(IGraphicContext graphicContext, IProgress<double> progress)
        {
            throw new NotSupportedException();
        }
    }

    public class UIFilterWithTransform32Bpp64BppWrapper<TFilter> : IGraphicFilter 
        where TFilter : AForge.Imaging.Filters.IFilter, AForge.Imaging.Filters.IInPlaceFilter, new()
    {
        /// <summary>
        /// Created with default settings; no filter configuration can be passed to this wrapper.
        /// </summary>
        private readonly FilterWithTransform32Bpp64BppWrapper<TFilter> filter = new FilterWithTransform32Bpp64BppWrapper<TFilter>();
 
        public async Task ApplyFilter(IGraphicContext graphicContext, IProgress<double> progress)
        {
            var context = (IBitmapGraphicContext)graphicContext;
            var bitmap = context.Bitmap;
            bitmap.Lock();
            await filter.ApplyInPlaceAsync(bitmap, progress);
            bitmap.AddDirtyRect(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight));
            bitmap.Unlock();
        }

        public Task RevertFilter(IGraphicContext graphicContext, IProgress<double> progress)
        {
            throw new NotSupportedException();
        }
    }
}
