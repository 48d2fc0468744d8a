/*
 * Produces frames of uniformly random bytes, generated lazily when a frame's data is read. All
 * frames share one buffer, so each evaluation overwrites the data returned by earlier frames.
 */
namespace ElveDex.Camera.Emulator.Noise
{
    using System;
    using System.Windows.Media;
    using Camera.Interfaces;

    public class NoiseEmulator : IVideoEmulator
    {
        #region Fields
        private readonly int height;
        private readonly byte[] imageBuffer;
        private readonly int padding;
        private readonly PixelFormat pixelFormat;
        private readonly Random random = new Random();
        private readonly int width;
        #endregion

        public NoiseEmulator(int width, int height, PixelFormat pixelFormat)
        {
            this.width = width;
            this.height = height;
            this.pixelFormat = pixelFormat;
            this.padding = DataHelper.GetPadding(width, pixelFormat);
            var bufferSize = DataHelper.CalcImageBufferSize(width, height, pixelFormat);
            this.imageBuffer = new byte[bufferSize];
        }

        public IFrame GetFrame(DateTime timeStamp)
        {
            var lazyData = new Lazy<byte[]>(this.GenerateImageData);
            return new Frame(this.width, this.height, this.padding, this.pixelFormat, lazyData, timeStamp);
        }

        private byte[] GenerateImageData()
        {
            // Fills the entire buffer, padding included, with independent random bytes, so any
            // pixel format gets random channel values.
            this.random.NextBytes(this.imageBuffer);
            return this.imageBuffer;
        }
    }
}
