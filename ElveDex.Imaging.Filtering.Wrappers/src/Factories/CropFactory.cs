/*
 * Wraps the Crop operation in a factory whose filter takes its rectangle from a CropParameters
 * object. The factory offers no editor, does not apply in place, reports no progress and cannot be
 * reverted. CreateFilter copies the rectangle into a nested Crop class. On ApplyFilter, that class
 * builds the Crop operation from the ElveDex.Imaging.Filtering namespace and runs it
 * asynchronously on the context's bitmap. Bitmap snapshots and restores go through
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
    public class CropFactory : IGraphicFilterFactory, ISerializableGraphicContext
    {
        #region Fields
        private readonly ILanguageService languageService;
        #endregion

        public string DisplayName
        {
            get
            {
                return languageService == null ? "Crop" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Crop");
            }
        }

        public string CategoryName
        {
            get
            {
                return languageService == null ? "Crop" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Crop");
            }
        }

        public bool CanAppplyInPlace
        {
            get { return false; }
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
            get { return false; }
        }

        #region Constructors
        public CropFactory()
        {
            languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        } 
        #endregion

        #region Methods
        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            // A null parameters value passes this cast but makes the next line throw
            // NullReferenceException. Any type other than CropParameters throws
            // InvalidCastException here.
            var p = (Parameters.CropParameters)parameters;
            return new Crop { Rectangle = p.Rectangle };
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

        #region interior classes

        /// <summary>
        /// This nested name hides the other Crop type inside the factory, which is why ApplyFilter
        /// and RevertFilter spell out the full namespace.
        /// </summary>
        private class Crop : IGraphicFilter
        {
            #region Propreties
            public System.Drawing.Rectangle Rectangle { get; set; }
            #endregion

            #region Methods
            public Task ApplyFilter(IGraphicContext graphicContext, IProgress<double> progress)
            {
                // This cast requires an IVisualObjectsGraphicContext, while the serialization
                // helpers cast their context argument to IBitmapGraphicContext. A context used on
                // every path of this factory therefore has to satisfy both interfaces, or a cast
                // throws InvalidCastException.
                var _graphicContext = (IVisualObjectsGraphicContext)graphicContext;
                return FilterExtension.ApplyInPlaceAsync(new ElveDex.Imaging.Filtering.Crop(Rectangle), _graphicContext.Bitmap, progress);
            }

            public Task RevertFilter(IGraphicContext graphicContext, IProgress<double> progress)
            {
                var _graphicContext = (IVisualObjectsGraphicContext)graphicContext;
                // Runs the same crop with the same rectangle as ApplyFilter.
                return FilterExtension.ApplyInPlaceAsync(new ElveDex.Imaging.Filtering.Crop(Rectangle), _graphicContext.Bitmap, progress);
            }
            #endregion
        }
        #endregion
    }
}
