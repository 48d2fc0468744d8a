/*
 * Carries one captured image: size, row stride, padding, WPF pixel format and capture time, with
 * the pixel bytes in a Lazy so they are produced only on first access.
 */
namespace ElveDex.Camera.Alverel {
    using System;
    using System.Windows.Media;
    using Interfaces;

    internal class Frame: IFrame {
        public Int32 Width { get; set; }

        public Int32 Height { get; set; }

        public Int32 Stride { get; set; }

        public Int32 Padding { get; set; }

        public PixelFormat PixelFormat { get; set; }

        public Lazy<Byte[]> ImageData { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
