/*
 * Carries one captured image's dimensions, stride, padding, pixel format and timestamp, with the
 * pixel bytes wrapped in Lazy so they are produced only when first read.
 */
using System;
using System.Windows.Media;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.DS
{
    internal class Frame : IFrame
    {
        #region IFrame Members
        public int Width { get; set; }
        public int Height { get; set; }
        public int Stride { get; set; }
        public int Padding { get; set; }
        public PixelFormat PixelFormat { get; set; }
        public Lazy<byte[]> ImageData { get; set; }
        public DateTime TimeStamp { get; set; }
        #endregion
    }
}
