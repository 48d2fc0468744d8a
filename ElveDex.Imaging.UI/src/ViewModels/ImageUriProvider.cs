namespace ElveDex.Imaging.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ElveDex.Common.Services;
    using ElveDex.Common.Services.UriResolution;
    using ElveDex.Imaging.UI.Services;

    /// <summary>
    /// The ImageUriProvider provides a <see cref="UriScheme"/> to work with the MVIS ImageEditor.
    /// </summary>
    public class ImageUriProvider : UriProviderBase
    {
        /// <summary>
        /// Gets the supported URI schemes.
        /// </summary>
        /// <value>
        /// The supported URI schemes.
        /// </value>
        internal static readonly IEnumerable<string> SupportedUriSchemes = new List<string> { "image" }.AsReadOnly();

        /// <summary>
        /// Gets the supported perceived types.
        /// </summary>
        /// <value>
        /// The supported perceived types.
        /// </value>
        internal static readonly IEnumerable<PerceivedType> SupportedPerceivedTypes =
            new List<PerceivedType> { PerceivedType.Image }.AsReadOnly();

        /// <summary>
        /// Gets the supported file extensions.
        /// </summary>
        /// <value>
        /// The supported file extensions.
        /// </value>
        internal static readonly IEnumerable<string> SupportedFileExtensions =
            new List<string>
            {
                ".bmp", ".dib", ".rle",
                ".jpg", ".jpeg", ".jpe", ".jfif",
                ".gif",
                ".tif", ".tiff",
                ".png",
                ".mvisx"
            }.AsReadOnly();

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageUriProvider"/> class.
        /// </summary>
        public ImageUriProvider()
        {
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="UriScheme"/> supports unknown parameters.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the <see cref="UriScheme"/> supports unknown parameters; otherwise, <c>false</c>.
        /// </value>
        public override bool SupportsUnknownParameters
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the supported parameters for this <see cref="UriScheme"/>.
        /// </summary>
        /// <value>
        /// The supported parameters.
        /// </value>
        public override IEnumerable<UriParameterInfo> SupportedParameters { get; } =
            new List<UriParameterInfo>        
            {
                new UriParameterInfo("isnew", typeof(bool), false),
                new UriParameterInfo("scale", typeof(double), false)
            }.AsReadOnly();

        /// <summary>
        /// Gets the default scheme.
        /// </summary>
        /// <value>
        /// The default scheme.
        /// </value>
        public override string DefaultScheme
        {
            // The first entry of SupportedUriSchemes, so reordering that list changes the default
            // scheme.
            get { return SupportedUriSchemes.First(); }
        }

        /// <summary>
        /// Creates the document factory parameters for a given URI and the uri parameters.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// A <see cref="IDocumentFactoryParameters" /> instance.
        /// </returns>
        protected override IDocumentFactoryParameters CreateDocumentFactoryParameters(
            Uri uri, IDictionary<string, object> parameters)
        {
            // Defaults used when the URI carries no value: not new, scale 1.0.
            var isNew = false;
            var scale = 1.0;

            object parameter;

            if (parameters.TryGetValue("isnew", out parameter))
            {
                // The casts rely on the base class having already converted the values to the
                // types declared in SupportedParameters; a value of another type would throw
                // InvalidCastException here.
                isNew = (bool)parameter;
            }

            if (parameters.TryGetValue("scale", out parameter))
            {
                scale = (double)parameter;
            }

            return new ImageDocumentFactoryParameters(uri, isNew, scale);
        }

        /// <summary>
        /// Determines whether the value of a parameter should be added to the query string.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if the value of a parameter should be added to the query string; otherwise, <c>false</c>.
        /// </returns>
        protected override bool ShouldAddParameterToQuery(string name, object value)
        {
            switch (name)
            {
                case "isnew":
                    // Only true is written to the query, so false or a missing value both read
                    // back as the default false.
                    return true.Equals(value);

                case "scale":
                    // Scales at or below 0.01 are left out of the query, so such a URI reads back
                    // with the default scale 1.0; a scale of 1.0 itself is still written.
                    return (double) value > 0.01;
            }

            return base.ShouldAddParameterToQuery(name, value);
        }
    }
}
