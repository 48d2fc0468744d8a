using System.Windows.Media;

namespace ElveDex.Camera.Interfaces
{
    /// <summary>
    /// A frame already laid out for display. Stride can exceed the width times the bytes per pixel,
    /// so rows are addressed with Stride, not Width.
    /// </summary>
    public interface IRenderingFrame
    {
        /// <summary>
        /// Image width in pixels
        /// </summary>
        int Width { get; }
        /// <summary>
        /// Image height in pixels
        /// </summary>
        int Height { get; }
        /// <summary>
        /// Stride in bytes. How many bytes is a line long in the imageBuffer.
        /// </summary>
        int Stride { get; }
        /// <summary>
        /// Byte aligned buffer with the image data
        /// </summary>
        byte[] ImageBuffer { get; }
        /// <summary>
        /// Pixel format of the image data
        /// </summary>
        PixelFormat PixelFormat { get; }
    }
}
