/*
 * Holds one captured image as immutable data: its size, padding, pixel format, timestamp and pixel
 * bytes. The pixel bytes are produced lazily.
 */
using System;
using System.Windows.Media;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.Emulator {
    public class Frame : IFrame {
        public Frame(
            Int32 width,
            Int32 height,
            Int32 padding,
            PixelFormat pixelFormat,
            Lazy<Byte[]> imageData,
            DateTime timeStamp) {
            Width = width;
            Height = height;
            Padding = padding;
            PixelFormat = pixelFormat;
            ImageData = imageData;
            TimeStamp = timeStamp;
            // Stride is the row length in bytes, for example 24 * 3 / 8 + 3 = 12 for width 3 with
            // padding 3. Unlike DataHelper, this code reads BitsPerPixel directly, with no 8-bit
            // fallback.
            Stride = PixelFormat.BitsPerPixel * width / 8 + padding;
        }

        public Int32 Width { get; }

        public Int32 Height { get; }

        public Int32 Stride { get; }

        public Int32 Padding { get; }

        public PixelFormat PixelFormat { get; }

        /// <summary>
        /// The bytes are built only when Value is first read.
        /// </summary>
        public Lazy<Byte[]> ImageData { get; }

        public DateTime TimeStamp { get; }
    }
}
