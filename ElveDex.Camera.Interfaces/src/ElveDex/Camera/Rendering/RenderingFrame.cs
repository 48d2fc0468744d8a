/*
 * Wraps a camera frame for rendering. The image bytes are read once at construction, while width,
 * height, stride and pixel format are read from the frame on each access.
 */
using System.Windows.Media;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.Rendering
{
    /// <summary>
    /// Generic sync rendering frame handle
    /// </summary>
    public class RenderingFrame : IRenderingFrame
    {
        private readonly IFrame frame;

        public byte[] ImageBuffer { get; private set; }

        public RenderingFrame(IFrame frame)
        {
            this.frame = frame;
            // Read here, so later reads of ImageBuffer do not go back to the frame.
            ImageBuffer = frame.ImageData.Value;
        }

        public int Width { get { return frame.Width; } }

        public int Height { get { return frame.Height; } }

        public int Stride { get { return frame.Stride; } }

        public PixelFormat PixelFormat { get { return frame.PixelFormat; } }
    }
}
