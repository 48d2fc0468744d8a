/*
 * Provides an inversion filter whose factory reports IsReversible as true. CreateFilter returns a
 * nested Invert class. That class locks the context's bitmap and awaits the Invert operation from
 * the ElveDex.Imaging.Filtering namespace in place. It then marks the whole image dirty and
 * unlocks the bitmap. RevertFilter performs the same steps. Names are localized through the
 * language service with "Invert" as the fallback, and bitmap snapshots go through
 * FilterFactoryHelper.
 */
using System;
using System.Threading.Tasks;
using AForge.Imaging;
using ElveDex.Common.Serialization;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Models;
using Catel.IoC;
using Catel.Services;

namespace ElveDex.Imaging.Filtering.Wrappers.Factories
{
    public class InvertFactory : IGraphicFilterFactory, ISerializableGraphicContext
    {
        #region Fields
        private readonly ILanguageService languageService;
        #endregion

        public string DisplayName
        {
            get
            {
                return languageService == null ? "Invert" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Invert");
            }
        }

        public string CategoryName
        {
            get
            {
                return languageService == null ? "Invert" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Invert");
            }
        }

        public bool CanAppplyInPlace
        {
            get { return true; }
        }

        public bool CanReportProgress
        {
            get { return false; }
        }

        public bool IsParameterized
        {
            get { return false; }
        }

        public bool IsReversible
        {
            // This flag is backed by RevertFilter, which runs the same inversion steps as
            // ApplyFilter.
            get { return true; }
        }

        #region Constructors
        public InvertFactory()
        {
            languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        } 
        #endregion

        #region Methods
        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            // The parameters argument is not read; every call returns a new nested Invert.
            return new Invert();
        }

        public IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext)
        {
            throw new NotSupportedException();
        } 
        #endregion

        #region ISrelializableGraphicContexrt implementation
        public object GetSerializableContext(IGraphicContext graphicContext)
        {
            return FilterFactoryHelper.ConvertBitmapGraphicContextToSerializable(graphicContext);
        }

        public void LoadGraphicContext(IGraphicContext graphicContext, object serializableGraphicContext)
        {
            FilterFactoryHelper.LoadBitmapGraphicContext(graphicContext, serializableGraphicContext);
        }
        #endregion

        #region Private classes
        /// <summary>
        /// This nested name hides the other Invert type inside the factory, so the operation below
        /// is written with its full namespace.
        /// </summary>
        private class Invert : IGraphicFilter
        {
            #region Methods
            public async Task ApplyFilter(IGraphicContext graphicContext, IProgress<double> progress)
            {
                var _graphicContext = (IVisualObjectsGraphicContext)graphicContext;
                var bitmapToProcess = _graphicContext.Bitmap;
                // With WPF's WriteableBitmap, AddDirtyRect is only allowed between Lock and
                // Unlock, so the order of these calls matters.
                bitmapToProcess.Lock();
                await FilterExtension.ApplyInPlaceAsync(new ElveDex.Imaging.Filtering.Invert(), bitmapToProcess, progress);

                // The dirty rectangle covers the whole image, for example (0, 0, 800, 600) for an
                // 800×600 bitmap, so every changed pixel becomes visible after Unlock.
                bitmapToProcess.AddDirtyRect(new System.Windows.Int32Rect(0, 0, bitmapToProcess.PixelWidth, bitmapToProcess.PixelHeight));
                bitmapToProcess.Unlock();
            }

            public async Task RevertFilter(IGraphicContext graphicContext, IProgress<double> progress)
            {
                var _graphicContext = (IVisualObjectsGraphicContext)graphicContext;
                var bitmapToProcess = _graphicContext.Bitmap;
                bitmapToProcess.Lock();
                // The same operation as in ApplyFilter, run again on the current bitmap.
                await FilterExtension.ApplyInPlaceAsync(new ElveDex.Imaging.Filtering.Invert(), bitmapToProcess, progress);

                bitmapToProcess.AddDirtyRect(new System.Windows.Int32Rect(0, 0, bitmapToProcess.PixelWidth, bitmapToProcess.PixelHeight));
                bitmapToProcess.Unlock();
            } 
            #endregion
        }
        #endregion
    }
}
