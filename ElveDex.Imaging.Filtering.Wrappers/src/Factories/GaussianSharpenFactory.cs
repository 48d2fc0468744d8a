/*
 * Builds a GaussianSharpen filter configured from a GaussianBlurParameters object and offers the
 * matching editor view model for setting it. CreateParametersEditor starts the radius at 3.
 * CreateFilter copies the Radius of the parameters it receives into a new GaussianSharpen, which
 * it wraps with UIFilterWrapper. The flags report in-place application, no progress and no revert.
 * Localized names come from the language service, and bitmap snapshots are handled by
 * FilterFactoryHelper.
 */
using AForge.Imaging;
using AForge.Imaging.Filters;
using ElveDex.Common.Serialization;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels;
using ElveDex.Imaging.Models;
using Catel.IoC;
using Catel.Services;

namespace ElveDex.Imaging.Filtering.Wrappers.Factories
{
    public class GaussianSharpenFactory : IGraphicFilterFactory, ISerializableGraphicContext
    {
        #region Fields
        private readonly ILanguageService languageService;
        #endregion

        public string DisplayName
        {
            get
            {
                return languageService == null ? "GaussianSharpen" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:GaussianSharpen");
            }
        }

        public string CategoryName
        {
            get
            {
                // This property uses the "Sharpen" key and fallback, not the one in DisplayName,
                // so the category text differs from the filter's own name.
                return languageService == null ? "Sharpen" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Sharpen");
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
            get { return true; }
        }

        public bool IsReversible
        {
            get { return false; }
        }

        #region Constructors
        public GaussianSharpenFactory()
        {
            languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        } 
        #endregion

        #region Methods
        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            // The expected type is GaussianBlurParameters. Any other parameters object throws
            // InvalidCastException, and null throws NullReferenceException on the next line.
            var p = (Parameters.GaussianBlurParameters)parameters;
            return new UIFilterWrapper<GaussianSharpen>(new GaussianSharpen { Radius = p.Radius });
        }

        public IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext)
        {
            // The radius starts at 3 on every call, whatever context is passed in.
            return new GaussianBlurParametersEditorViewModel(new Parameters.GaussianBlurParameters { Radius = 3 });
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
    }
}
