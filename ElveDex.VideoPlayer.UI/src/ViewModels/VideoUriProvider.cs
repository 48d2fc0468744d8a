/*
 * Describes which URIs open as videos: the videoplayer scheme, the Video perceived type and seven
 * file extensions. It turns a resolved URI into VideoDocumentFactoryParameters for the video
 * document factory, and the module's startable reads the three static lists to register it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElveDex.Common.Services;
using ElveDex.Common.Services.UriResolution;
using ElveDex.VideoPlayer.UI.Services;

namespace ElveDex.VideoPlayer.UI.ViewModels
{
    public class VideoUriProvider : UriProviderBase
    {
        #region Constants

        internal static readonly IEnumerable<string> SupportedUriSchemes = new List<string>
        {
            "videoplayer"
        }.AsReadOnly();

        internal static readonly IEnumerable<PerceivedType> SupportedPerceivedTypes = new List<PerceivedType>
        {
            PerceivedType.Video
        }.AsReadOnly();

        /// <summary>
        /// Also passed as-is as the open-file dialog's video filter, so an extension added here
        /// becomes both resolvable and selectable.
        /// </summary>
        internal static readonly IEnumerable<string> SupportedFileExtensions = new List<string>
        {
            ".avi",
            ".mov",
            ".mp4",
            ".mpg",
            ".wmv",
            ".m4v",
            ".mpeg"
        }.AsReadOnly();

        #endregion

        #region Properties

        /// <inheritdoc />
        public override IEnumerable<UriParameterInfo> SupportedParameters => Enumerable.Empty<UriParameterInfo>();

        /// <inheritdoc />
        public override bool SupportsUnknownParameters => false;

        /// <inheritdoc />
        public override string DefaultScheme => SupportedUriSchemes.First();

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override IDocumentFactoryParameters CreateDocumentFactoryParameters(Uri uri, IDictionary<string, object> parameters)
        {
            // Any parameters are dropped and only the URI is carried, matching the empty
            // SupportedParameters.
            return new VideoDocumentFactoryParameters(uri);
        }

        #endregion
    }
}
