/*
 * Holds one captured camera image as a plain, fully settable IFrame, with its size, row layout,
 * pixel format, capture time and pixel bytes.
 */
using System;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.ValneRa
{
    class Frame : IFrame
    {
        #region IFrame Members

        public int Width { get; set; }
        public int Height { get; set; }
        public int Stride { get; set; }
        public int Padding { get; set; }
        public System.Windows.Media.PixelFormat PixelFormat { get; set; }
        /// <summary>
        /// The bytes sit behind Lazy, so they are produced only when Value is first read.
        /// </summary>
        public Lazy<byte[]> ImageData { get; set; }
        public DateTime TimeStamp { get; set; }

        #endregion
    }
}
