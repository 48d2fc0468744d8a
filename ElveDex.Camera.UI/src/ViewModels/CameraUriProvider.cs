/*
 * Turns URIs of the videopreview scheme into document-factory parameters for a camera preview
 * document. It declares no named parameters and reports unknown ones as unsupported, so a URI's
 * own text is all it carries.
 */
namespace ElveDex.Camera.UI.ViewModels
{
    using Common.Services;
    using Common.Services.UriResolution;
    using Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CameraUriProvider : UriProviderBase
    {
        #region Properties

        public override IEnumerable<UriParameterInfo> SupportedParameters
        {
            get { return Enumerable.Empty<UriParameterInfo>(); }
        }

        public override bool SupportsUnknownParameters
        {
            get { return false; }
        }

        public override string DefaultScheme
        {
            get { return "videopreview"; }
        }

        #endregion

        #region Methods
        
        protected override IDocumentFactoryParameters CreateDocumentFactoryParameters(Uri uri,
                                                                                      IDictionary<string, object>
                                                                                          parameters)
        {
            // The parameters dictionary is ignored: the factory parameters are built from the URI
            // alone.
            return new VideoPreviewDocumentFactoryParameters(uri);
        }
        
        #endregion
    }
}
