/*
 * Supplies the platform with a parameterless sharpen filter, plus its display and category names
 * and its capability flags. Each CreateFilter call wraps a new Sharpen instance in
 * UIFilterWrapper. Graphic context is saved and restored through the shared bitmap helpers in
 * FilterFactoryHelper.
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
    /// <summary>
    /// Factory for a fixed sharpen filter with no parameters, applied in place and not reversible.
    /// </summary>
    public class SharpenFactory: IGraphicFilterFactory, ISerializableGraphicContext
    {
        /// <summary>
        /// Resolved once when the factory is constructed; the name getters fall back to the literal
        /// "Sharpen" whenever it is null.
        /// </summary>
        private readonly ILanguageService languageService;
        public SharpenFactory()
        {
            this.languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        }

        public string DisplayName
        {
            get { return languageService != null ? languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Sharpen") : "Sharpen"; }
        }

        /// <summary>
        /// Uses the same resource key as DisplayName, so the category and display name always show
        /// the same text.
        /// </summary>
        public string CategoryName
        {
            get { return languageService != null ? languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Sharpen") : "Sharpen"; }
        }

        /// <summary>
        /// True means the host may apply the filter to the image in place.
        /// </summary>
        public bool CanAppplyInPlace
        {
            get { return true; }
        }

        public bool CanReportProgress
        {
            get { return false; }
        }

        /// <summary>
        /// No parameters, so CreateFilter ignores its argument and CreateParametersEditor throws.
        /// </summary>
        public bool IsParameterized
        {
            get { return false; }
        }

        public bool IsReversible
        {
            get { return false; }
        }
        /// <summary>
        /// The parameters argument is never read, so null is acceptable; every call returns a
        /// separate filter instance.
        /// </summary>
        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            return new UIFilterWrapper<Sharpen>(new Sharpen());
        }

        public IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Only the bitmap is saved, since sharpening leaves measurements and resolution unchanged.
        /// </summary>
        public object GetSerializableContext(IGraphicContext graphicContext)
        {
            return FilterFactoryHelper.ConvertBitmapGraphicContextToSerializable(graphicContext);
        }

        /// <summary>
        /// Pairs with GetSerializableContext, restoring through the matching bitmap helper.
        /// </summary>
        public void LoadGraphicContext(IGraphicContext graphicContext, object serializableGraphicContext)
        {
            FilterFactoryHelper.LoadBitmapGraphicContext(graphicContext, serializableGraphicContext);
        }
    }
}
