/*
 * Offers the Dilatation filter as a factory without parameters. Each CreateFilter call returns a
 * new wrapper over the Dilatation type. The flags declare that in-place application is allowed,
 * with no progress reporting and no revert. Names come from the language service resolved in the
 * constructor, falling back to the literal "Dilatation". Saving and restoring the image is
 * delegated to FilterFactoryHelper, which treats the context as an IBitmapGraphicContext and
 * replaces its bitmap on load.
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
    public class DilatationFactory : IGraphicFilterFactory, ISerializableGraphicContext
    {
        #region Fields
        private readonly ILanguageService languageService;
        #endregion

        public string DisplayName
        {
            get
            {
                // The name is resolved on each read rather than cached. The literal is used only
                // when the constructor got no language service.
                return languageService == null ? "Dilatation" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Dilatation");
            }
        }

        public string CategoryName
        {
            get
            {
                return languageService == null ? "Dilatation" : languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Dilatation");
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
        public DilatationFactory()
        {
            // Taken once from the global Catel service locator; the readonly field cannot be
            // reassigned after this point.
            languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        } 
        #endregion

        #region Methods
        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            return new UIFilterWithTransform32Bpp64BppWrapper<Dilatation>();
        }

        public IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext)
        {
            // No editor exists, because IsParameterized is false.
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
