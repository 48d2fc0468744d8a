/*
 * Wraps one pylon grab result as a frame whose pixels are converted to the chosen output pixel
 * type only when ImageData is first read. Converters are cached per output type and shared across
 * frames, and the grab result is disposed after that conversion.
 */
namespace ElveDex.Camera.Basler
{
    using System;
    using System.Collections.Concurrent;
    using System.Windows.Media;

    using global::Basler.Pylon;

    using ElveDex.Camera.Interfaces;

    internal class BaslerFrame : IFrame
    {
        private static readonly ConcurrentDictionary<PixelType, PixelDataConverter> Converters =
            new ConcurrentDictionary<PixelType, PixelDataConverter>();

        private readonly PixelType outputPixelType;
        
        public BaslerFrame(IGrabResult grabResult, PixelFormat format, PixelType outputPixelType, DateTime timeStamp)
        {
            this.PixelFormat = format;
            this.outputPixelType = outputPixelType;
            this.TimeStamp = timeStamp;
            this.Width = grabResult.Width;
            this.Height = grabResult.Height;

            var converter = this.GetPixelDataConverter();
            var imageBufferLength = (int)converter.GetBufferSizeForConversion(grabResult);
            // The buffer is split evenly across rows: a 1,200,000-byte buffer with Height 1000
            // gives Stride 1200.
            this.Stride = imageBufferLength / this.Height;
            // Bytes left over in each row after the pixels: Width 298 at 32 bits per pixel uses
            // 1192 bytes, so Stride 1200 gives Padding 8.
            this.Padding = this.Stride % (this.Width * (PixelFormat.BitsPerPixel / 8));

            this.ImageData =
                new Lazy<byte[]>(
                    () =>
                        {
                            var pixels = new byte[imageBufferLength];
                            converter.Convert(pixels, grabResult);
                            // The grab result is released after this single conversion; Lazy
                            // caches the array, so later reads don't touch it.
                            grabResult.Dispose();
                            return pixels;
                        });
        }

        public int Width { get; }

        public int Height { get; }

        public int Stride { get; }

        public int Padding { get; }

        public PixelFormat PixelFormat { get; }

        public Lazy<byte[]> ImageData { get; }

        public DateTime TimeStamp { get; }

        private PixelDataConverter GetPixelDataConverter()
        {
            return Converters.GetOrAdd(this.outputPixelType, pixelType => new PixelDataConverter { OutputPixelFormat = pixelType });
        }
    }
}
