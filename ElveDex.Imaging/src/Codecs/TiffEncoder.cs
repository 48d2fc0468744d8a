namespace ElveDex.Imaging.Codecs
{
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Media.Imaging;

    using ElveDex.Imaging.Models;

    /// <summary>
    /// Represents an encoder that is capable of encoding bitmap graphics into a sequence of bytes compatible with the TIFF file format.
    /// </summary>
    public class TiffEncoder : WicImageEncoderBase
    {
        #region Constants and Fields

        /// <summary>
        /// Public so callers can switch compression; the value must be a bool, or the cast in
        /// WriteCore throws.
        /// </summary>
        public const string CompressionOptionKey = "Tiff.Compression";

        #endregion

        #region Methods

        protected override void WriteCore(System.Windows.Media.Imaging.BitmapSource bitmapSource, Stream stream, IDictionary<string, object> options)
        {
            // True selects the encoder's default compression, false writes uncompressed data; a
            // missing key throws.
            var compress = (bool)options[CompressionOptionKey] ? TiffCompressOption.Default : TiffCompressOption.None;

            var bmpFrame = BitmapFrame.Create(bitmapSource);
            var encoder = new TiffBitmapEncoder { Compression = compress, Frames = { bmpFrame } };
            encoder.Save(stream);
        }

        /// <summary>
        /// Returns the default options.
        /// </summary>
        /// <returns>
        /// The default options.
        /// </returns>
        public override IDictionary<string, object> GetDefaultOptions()
        {
            IDictionary<string, object> options = base.GetDefaultOptions();
            // Compression is on by default.
            options[CompressionOptionKey] = true;
            return options;
        }

        #endregion
    }
}
