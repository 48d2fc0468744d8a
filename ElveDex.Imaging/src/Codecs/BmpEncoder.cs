namespace ElveDex.Imaging.Codecs
{
    using System.Collections.Generic;
    using System.IO;

    using ElveDex.Imaging.Models;

    using System.Windows.Media.Imaging;

    /// <summary>
    /// Represents an encoder that is capable of encoding bitmap graphics into a sequence of bytes compatible with the Bitmap file format.
    /// </summary>
    public class BmpEncoder : WicImageEncoderBase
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
            // BitmapFrame.Create wraps the prepared source as the single frame the BMP encoder
            // writes; the source arrives frozen, so this can run on the STA worker thread.
            var bmpFrame = BitmapFrame.Create(bitmapSource);
            var encoder = new BmpBitmapEncoder { Frames = { bmpFrame } };
            // Save writes the whole file to the caller's stream and leaves it open; the caller
            // owns and closes it.
            encoder.Save(stream);
        }

        #endregion
    }
}
