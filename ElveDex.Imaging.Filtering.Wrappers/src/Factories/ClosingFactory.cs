/*
 * Makes the Closing filter available through a factory with no parameters and no editor.
 * CreateFilter returns a new wrapper around the Closing type on every call. The flags tell callers
 * that the filter can run in place, reports no progress and cannot be reverted. Display text comes
 * from the language service resolved once in the constructor, with a literal fallback. The image
 * is saved and restored as a serializable bitmap by FilterFactoryHelper, so the context must be an
 * IBitmapGraphicContext.
 */
using System;
using AForge.Imaging;
using ElveDex.Common.Serialization;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.UI;
using AForge.Imaging.Filters;
using Catel.IoC;
using Catel.Services;

namespace ElveDex.Imaging.Filtering.Wrappers.Factories
{
    public class ClosingFactory : IGraphicFilterFactory, ISerializableGraphicContext
    {
        #region Fields
        private readonly ILanguageService languageService;
        #endregion

        public string DisplayName
        {
            get
            {
                // The text is looked up each time the property is read, so it follows whatever the
                // language service returns. The literal is used only when the constructor resolved
                // no service.
                return languageService == null ? "Closing" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Closing");
            }
        }

        public string CategoryName
        {
            get
            {
                return languageService == null ? "Closing" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Closing");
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

        /// <summary>
        /// Because this is false, CreateParametersEditor has no editor to build and throws
        /// NotSupportedException instead.
        /// </summary>
        public bool IsParameterized
        {
            get { return false; }
        }

        public bool IsReversible
        {
            get { return false; }
        }

        #region Constructors
        public ClosingFactory()
        {
            languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        } 
        #endregion

        #region Methods
        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            // The parameters argument is not read, so any value, including null, works here.
            return new UIFilterWithTransform32Bpp64BppWrapper<Closing>();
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
    }
}
