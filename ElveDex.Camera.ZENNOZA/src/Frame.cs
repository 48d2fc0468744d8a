/*
 * Carries one captured image's dimensions, stride, padding, pixel format and timestamp. The pixel
 * bytes are produced only when ImageData.Value is first read.
 */
using System;
using System.Windows.Media;

using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.ZENNOZA
{
    class Frame : IFrame
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public int Stride { get; set; }

        public int Padding { get; set; }

        public PixelFormat PixelFormat { get; set; }

        public Lazy<byte[]> ImageData { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
