/*
 * Supplies the Gaussian blur to the filtering framework: a localized name under the shared Blur
 * category, capability flags, a parameters editor and the filter itself. The editor starts from a
 * GaussianBlurParameters with radius 3, and CreateFilter expects that parameters type back,
 * copying its Radius into a new GaussianBlur wrapped in UIFilterWrapper so it runs in place on the
 * bitmap. Saving and loading the context go through FilterFactoryHelper's bitmap helpers.
 */
using System.Text;
using Catel.IoC;
using Catel.Services;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Parameters;
using ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels;
using ElveDex.Imaging.Models;
using System.Windows;

namespace ElveDex.Imaging.Filtering.Wrappers.Factories
{
    public class GaussianBlurFactory : IGraphicFilterFactory, ISerializableGraphicContext
    {

        private readonly ILanguageService languageService;
        public GaussianBlurFactory()
        {
            this.languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        }

        public string DisplayName
        {
            // Without a language service the literal "GaussianBlur" is shown.
            get { return languageService != null ? languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:GaussianBlur") : "GaussianBlur"; }
        }

        public string CategoryName
        {
            // Reuses the Blur key, so this filter sits in the same category as the plain blur.
            get { return languageService != null ? languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Blur") : "Blur"; }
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
            // True here, unlike the plain blur, because an editor is provided below.
            get { return true; }
        }

        public bool IsReversible
        {
            get { return false; }
        }
        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            // Direct cast: a different parameters type throws InvalidCastException, and null
            // throws when Radius is read.
            var param = (GaussianBlurParameters)parameters;
            return new UIFilterWrapper<GaussianBlur>(new GaussianBlur {Radius = param.Radius});
        }

        public IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext)
        {
            // The graphic context is not used; every editor opens with radius 3 whatever the
            // image.
            return new GaussianBlurParametersEditorViewModel(new GaussianBlurParameters
                {
                    Radius = 3
                });
        }
        public object GetSerializableContext(IGraphicContext graphicContext)
        {
            // Only pixels change, so the bitmap-only helpers suffice.
            return FilterFactoryHelper.ConvertBitmapGraphicContextToSerializable(graphicContext);
        }

        public void LoadGraphicContext(IGraphicContext graphicContext, object serializableGraphicContext)
        {
            FilterFactoryHelper.LoadBitmapGraphicContext(graphicContext, serializableGraphicContext);
        }
    }
}
