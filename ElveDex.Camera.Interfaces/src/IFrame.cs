using System;
using System.Windows.Media;

namespace ElveDex.Camera.Interfaces
{
    /// <summary>
    /// Represents a snapshot from an incoming video stream
    /// </summary>
    public interface IFrame
    {
        /// <summary>
        /// Width in pixels
        /// </summary>
        int Width { get; }

        /// <summary>
        /// Height in pixel
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Bytes per row
        /// </summary>
        int Stride { get; }

        /// <summary>
        /// Padding in bytes from one line to the other
        /// </summary>
        int Padding { get; }

        /// <summary>
        /// PixelFormat
        /// </summary>
        PixelFormat PixelFormat { get; }

        /// <summary>
        /// Buffer with image data. Data may be in a device specific byte order
        /// </summary>
        Lazy<byte[]> ImageData { get; }
        /// <summary>
        /// Time when the incoming image has been fully processed
        /// 或者是曝光结束的时间
        /// </summary>
        DateTime TimeStamp { get; }
    }
}
