namespace ElveDex.Imaging.Codecs
{
    using System.Collections.Generic;
    using System.IO;

    using ElveDex.Imaging.Models;

    using System.Windows.Media.Imaging;

    /// <summary>
    /// Represents an encoder that is capable of encoding bitmap graphics into a sequence of bytes compatible with the JPEG file format.
    /// </summary>
    public class JpegEncoder : WicImageEncoderBase
    {
        #region Constants and Fields

        /// <summary>
        /// JPEG quality for saving.
        /// </summary>
        /// <remarks>
        /// Range is 1 - 100. Large values of Quality use progressively more disk space and
        /// produce higher quality images.
        /// </remarks>
        private const string QualityOptionKey = "Jpeg.Quality";

        #endregion

        #region Public Methods

        /// <summary>
        /// Encodes the source image into the output stream.
        /// </summary>
        /// <param name="bitmapSource">
        /// The source image.
        /// </param>
        /// <param name="stream">
        /// The output stream.
        /// </param>
        /// <param name="options">
        /// Dictionary of encoder options.
        /// </param>
        protected override void WriteCore(System.Windows.Media.Imaging.BitmapSource bitmapSource, Stream stream, IDictionary<string, object> options)
        {
            // The key must be present and hold an int in the range 1 to 100; a missing key throws
            // KeyNotFoundException and any other boxed type throws InvalidCastException.
            // GetDefaultOptions supplies 100.
            var quality = (int)options[QualityOptionKey];

            var bmpFrame = BitmapFrame.Create(bitmapSource);
            // QualityLevel trades file size against fidelity; 100 gives the largest and most
            // faithful file.
            var encoder = new JpegBitmapEncoder { QualityLevel = quality, Frames = { bmpFrame } };
            encoder.Save(stream);
        }

        /// <summary>
        /// Gets the default options used by the encoder.
        /// </summary>
        /// <returns>
        /// Dictionary of default encoder options.
        /// </returns>
        public override IDictionary<string, object> GetDefaultOptions()
        {
            IDictionary<string, object> options = base.GetDefaultOptions();
            // Defaults to maximum quality so a save without explicit options loses as little
            // detail as JPEG allows.
            options[QualityOptionKey] = 100;
            return options;
        }

        #endregion
    }
}
