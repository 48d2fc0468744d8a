/*
 * Creates a Gamma filter whose gamma value comes from a GammaParameters object. IsParameterized
 * returns true, and CreateParametersEditor returns an editor view model seeded with a gamma of
 * 1.0. CreateFilter then takes the parameters and copies their Gamma into a new Gamma filter,
 * which it wraps with UIFilterWrapper. The flags report in-place application, no progress and no
 * revert. Names come from the language service with "Gamma" as the fallback, and bitmap snapshots
 * go through FilterFactoryHelper.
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
    public class GammaFactory : IGraphicFilterFactory, ISerializableGraphicContext
    {
        #region Fields
        private readonly ILanguageService languageService;
        #endregion

        public string DisplayName
        {
            get
            {
                return languageService == null ? "Gamma" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Gamma");
            }
        }

        public string CategoryName
        {
            get
            {
                return languageService == null ? "Gamma" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Gamma");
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
        public GammaFactory()
        {
            languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        } 
        #endregion

        #region Methods
        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            // Null parameters make the next line throw NullReferenceException; any other
            // parameters type throws InvalidCastException here.
            var p = (Parameters.GammaParameters)parameters;
            // The value is copied once, so later edits to the parameters object do not change the
            // filter returned here.
            return new UIFilterWrapper<Gamma>(new Gamma { GammaParameter = p.Gamma });
        }

        public IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext)
        {
            // The editor starts at 1.0 on every call; the graphicContext argument has no effect on
            // this default.
            return new GammaParametersEditorViewModel(new Parameters.GammaParameters { Gamma = 1.0 });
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
