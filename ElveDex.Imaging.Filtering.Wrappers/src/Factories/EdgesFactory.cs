/*
 * Offers the Edges filter as a factory with no parameters and no editor. The Closing, Dilatation,
 * Erosion and Opening factories pass only a type argument to their wrapper. Here, CreateFilter
 * builds an Edges instance itself and hands it to UIFilterWrapper, creating a new pair on each
 * call. The flags report in-place application, no progress and no revert. Both name properties
 * read the same localized key, with "Edges" as the fallback, and image snapshots go through
 * FilterFactoryHelper's bitmap helpers.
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
    public class EdgesFactory : IGraphicFilterFactory, ISerializableGraphicContext
    {
        #region Fields
        private readonly ILanguageService languageService;
        #endregion

        public string DisplayName
        {
            get
            {
                // The text is fetched from the language service each time the property is read.
                // Without a service, the literal "Edges" is returned.
                return languageService == null ? "Edges" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Edges");
            }
        }

        public string CategoryName
        {
            get
            {
                return languageService == null ? "Edges" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Edges");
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
            get { return false; }
        }

        #region Constructors
        public EdgesFactory()
        {
            languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        } 
        #endregion

        #region Methods
        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            // The parameters argument is not read, so any value, including null, works here.
            return new UIFilterWrapper<Edges>(new Edges());
        }

        public IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext)
        {
            throw new NotSupportedException();
        } 
        #endregion

        #region ISrelializableGraphicContexrt implementation
        public object GetSerializableContext(IGraphicContext graphicContext)
        {
            // The helper casts the context to IBitmapGraphicContext, so a context of another kind
            // throws InvalidCastException.
            return FilterFactoryHelper.ConvertBitmapGraphicContextToSerializable(graphicContext);
        }

        public void LoadGraphicContext(IGraphicContext graphicContext, object serializableGraphicContext)
        {
            FilterFactoryHelper.LoadBitmapGraphicContext(graphicContext, serializableGraphicContext);
        } 
        #endregion
    }
}
