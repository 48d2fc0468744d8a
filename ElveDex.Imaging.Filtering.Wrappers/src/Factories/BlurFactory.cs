/*
 * Describes the parameterless blur filter to the filtering framework. It supplies a localized
 * display and category name, capability flags, and a filter that wraps a new Blur in
 * UIFilterWrapper so it runs in place on the bitmap. No parameters editor exists, so
 * CreateParametersEditor throws. Saving and loading the graphic context are delegated to
 * FilterFactoryHelper's bitmap helpers.
 */
using System;
using System.Text;
using Catel.IoC;
using Catel.Services;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Models;
using System.Windows;

namespace ElveDex.Imaging.Filtering.Wrappers.Factories
{
    public class BlurFactory : IGraphicFilterFactory, ISerializableGraphicContext
    {
        private readonly ILanguageService languageService;
        public BlurFactory()
        {
            // Resolved once from Catel's default service locator; the name getters check this
            // field for null and fall back to English literals.
            this.languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        }

        public string DisplayName
        {
            get { return languageService != null ? languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Blur") : "Blur"; }
        }

        public string CategoryName
        {
            // Uses the same resource key as DisplayName, so both return the same text.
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
            // False matches the absence of a parameters editor below.
            get { return false; }
        }

        public bool IsReversible
        {
            get { return false; }
        }
        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            // The parameters argument is ignored; each call builds a fresh Blur with its defaults.
            return new UIFilterWrapper<Blur>(new Blur());
        }

        public IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext)
        {
            throw new NotSupportedException();
        }
        public object GetSerializableContext(IGraphicContext graphicContext)
        {
            // Bitmap-only helpers are enough because this filter changes only the pixels.
            return FilterFactoryHelper.ConvertBitmapGraphicContextToSerializable(graphicContext);
        }

        public void LoadGraphicContext(IGraphicContext graphicContext, object serializableGraphicContext)
        {
            FilterFactoryHelper.LoadBitmapGraphicContext(graphicContext, serializableGraphicContext);
        }
    }
}
