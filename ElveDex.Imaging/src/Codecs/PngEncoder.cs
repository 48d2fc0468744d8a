namespace ElveDex.Imaging.Codecs
{
    using System.Collections.Generic;
    using System.IO;

    using ElveDex.Imaging.Models;

    using System.Windows.Media.Imaging;

    /// <summary>
    /// Represents an encoder that is capable of encoding bitmap graphics into a sequence of bytes compatible with the PNG file format.
    /// </summary>
    public class PngEncoder : WicImageEncoderBase
    {
        #region Methods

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
            // The prepared source is wrapped as the single frame of the PNG file; PNG is lossless,
            // so it takes no options.
            var bmpFrame = BitmapFrame.Create(bitmapSource);
            var encoder = new PngBitmapEncoder { Frames = { bmpFrame } };
            // Save writes to the caller's stream without closing it.
            encoder.Save(stream);
        }

        #endregion
    }
}
