using Catel.IoC;
using Catel.Services;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Filtering.Wrappers.Parameters;
using ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels;
using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering.Wrappers.Factories
{
    /// <summary>
    /// Factory for the RGB adjustment filter, following the same pattern as the HSL factory.
    /// </summary>
    public class AdjustRGBFactory : IGraphicFilterFactory, ISerializableGraphicContext
    {
        private readonly ILanguageService languageService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdjustRGBFactory"/> class.
        /// </summary>
        public AdjustRGBFactory()
        {
            // If no language service is registered, the field stays null and the names below fall
            // back to fixed strings.
            this.languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        }

        /// <summary>
        /// The name of the filter as displayed in the UI
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Without a language service, the display name is the untranslated key text.
                if (this.languageService == null)
                {
                    return "RGB";
                }

                return this.languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:RGB");
            }
        }

        /// <summary>
        /// Name of the group of filters this filter falls under.
        /// </summary>
        public string CategoryName
        {
            get
            {
                if (this.languageService == null)
                {
                    return "AdjustRGB";
                }

                return this.languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:AdjustRGB");
            }
        }

        /// <summary>
        /// A flag indicating whether filters produced by this factory can be applied in place.
        /// </summary>
        public bool CanAppplyInPlace
        {
            get { return true; }
        }

        /// <summary>
        /// A flag indicating whether filters produced by this factory can report progress.
        /// </summary>
        public bool CanReportProgress
        {
            get { return false; }
        }

        /// <summary>
        /// A flag indicating whether filters produced by this factory are parameterized.
        /// </summary>
        public bool IsParameterized
        {
            get { return true; }
        }

        /// <summary>
        /// A flag indicating whether filters produced by this factory are reversible.
        /// </summary>
        public bool IsReversible
        {
            get { return false; }
        }

        /// <summary>
        /// Creates a filter that uses the given parameters.
        /// </summary>
        /// <param name="parameters">Parameters to be used by the filter that is created.</param>
        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            // The cast throws InvalidCastException unless the parameters are AdjustRGBParameters,
            // the type this factory's editor produces.
            var rgbParams = (AdjustRGBParameters)parameters;
            var rgbFilter = new AdjustRGB { R = rgbParams.R, G = rgbParams.G, B = rgbParams.B };
            return new UIFilterWrapper<AdjustRGB>(rgbFilter); ;
        }

        /// <summary>
        /// Creates an editor that will allow user to create parameters to feed to a created filter.
        /// </summary>
        public IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext)
        {
            // The editor starts with R, G and B all at zero, whatever the context holds.
            var parameters = new AdjustRGBParameters() { R= 0, G = 0, B = 0 };
            return new AdjustRGBParametersEditorViewModel(parameters);
        }

        /// <summary>
        /// Takes an instance of <see cref="IGraphicContext" created by the factory and 
        /// converts it to a serializable form that can later be loaded by the 
        /// <see cref="LoadGraphicContext"/> method.
        /// </summary>
        /// <param name="graphicContext">The context to serialize.</param>
        public object GetSerializableContext(IGraphicContext graphicContext)
        {
            // The conversion assumes a bitmap context, the same as every factory in this group.
            return FilterFactoryHelper.ConvertBitmapGraphicContextToSerializable(graphicContext);
        }

        /// <summary>
        /// Takes an instance of <see cref="IGraphicContext" created by the factory and 
        /// loads the <paramref name="serializableGraphicContext"/> graphic parameters into it.
        /// </summary>
        /// <param name="graphicContext">The context to add graphic parameters to.</param>
        /// <param name="serializableGraphicContext">The serializable the graphic parameters should be loaded from.</param>
        public void LoadGraphicContext(IGraphicContext graphicContext, object serializableGraphicContext)
        {
            FilterFactoryHelper.LoadBitmapGraphicContext(graphicContext, serializableGraphicContext);
        }
    }
}
