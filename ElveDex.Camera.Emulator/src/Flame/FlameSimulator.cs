/*
 * Animates fire on a canvas reduced by `scale` in each direction. Each frame, the bottom row is
 * fed from a source line that blends over flameGranuleHeight frames between two random
 * piecewise-linear profiles. Every other row is then recomputed from the previous frame's cells
 * below it, with a small cooling loss. Cell values in [-0.5, 0.5] index a palette of at least 256
 * colours, and each cell is written as a scale×scale block into a buffer shared by all frames. As
 * with the other emulators, GetFrame defers the work until the frame's data is read.
 */
namespace ElveDex.Camera.Emulator.Flame
{
    using System;
    using System.Drawing;
    using System.Windows.Media;
    using Camera.Interfaces;

    public class FlameSimulator : IVideoEmulator
    {
        #region Fields
        private readonly int canvasHeight;
        private readonly int canvasWidth;
        private readonly float[] flameFrame;
        private readonly int flameGranuleHeight;
        private readonly int flameGranuleWidth;
        /// <summary>
        /// Three rows: 0 is the previous profile, 1 the target profile and 2 the current blend fed
        /// into the bottom canvas row.
        /// </summary>
        private readonly double[,] flameSource;
        private readonly int frameHeight;
        private readonly int frameWidth;
        private readonly byte[] imageBuffer;
        private readonly int padding;
        private readonly System.Drawing.Color[] palette;
        private readonly int scale;
        private readonly Random random = new Random();
        private int flameIterationCounter;
        private double flameSourceOffset;
        private PixelFormat pixelFormat;
        #endregion

        public FlameSimulator(int frameWidth, int frameHeight, int scale, PixelFormat pixelFormat, System.Drawing.Color[] palette, int flameGranuleWidth, int flameGranuleHeight)
        {
            // Integer division: a 640-pixel frame at scale 4 gives 160 columns. Pixels beyond
            // canvasWidth×scale are never written.
            this.canvasWidth = frameWidth / scale;
            this.canvasHeight = frameHeight / scale;
            this.frameWidth = frameWidth;
            this.frameHeight = frameHeight;
            this.scale = scale;
            this.palette = palette;
            this.flameGranuleHeight = flameGranuleHeight;
            this.flameGranuleWidth = flameGranuleWidth;
            this.pixelFormat = pixelFormat;
            this.padding = DataHelper.GetPadding(frameWidth, pixelFormat);
            var bufferSize = DataHelper.CalcImageBufferSize(frameWidth, frameHeight, pixelFormat);
            this.imageBuffer = new byte[bufferSize];

            this.flameSource = new double[3, this.canvasWidth];
            this.flameFrame = new float[this.canvasWidth * this.canvasHeight];

            // The first call copies the still-zero target row into row 0, so the initial blend
            // starts from a flat zero line.
            this.InitFlameSource();
        }

        public IFrame GetFrame(DateTime timeStamp)
        {
            var lazyData = new Lazy<byte[]>(this.GenerateImageData);
            return new Frame(this.frameWidth, this.frameHeight, this.padding, this.pixelFormat, lazyData, timeStamp);
        }

        public byte[] GenerateImageData()
        {
            this.flameIterationCounter++;
            // A new target profile is drawn every flameGranuleHeight frames. Meanwhile the blend
            // weight climbs by 1/flameGranuleHeight per frame; with 10, it goes 0, 0.1, … 0.9,
            // then restarts at 0 from the old target.
            if (this.flameIterationCounter % this.flameGranuleHeight == 0)
            {
                this.InitFlameSource();
            }

            this.CalcFlameSource();

            var index = (this.canvasHeight - 1) * this.canvasWidth;
            for (var x = 0; x < this.canvasWidth; x++)
            {
                this.flameFrame[index + x] = (float)this.flameSource[2, x];
            }

            // Rows are updated top to bottom, and row y reads row y+1 before that row is
            // rewritten, so heat rises one row per frame. Columns 0 and the last column are never
            // updated and stay at 0.
            for (var y = 0; y < this.canvasHeight - 1; y++)
            {
                var index1 = y * this.canvasWidth + 1;
                var index2 = index1 + this.canvasWidth;
                for (var x = 1; x < this.canvasWidth - 1; x++)
                {
                    // Sums the cell's own previous value and the three cells below it: left,
                    // centre and right.
                    double u = this.flameFrame[index1 - 1 + 1]
                            + this.flameFrame[index2 - 1]
                            + this.flameFrame[index2]
                            + this.flameFrame[index2 + 1];
                    // Averages the four values and subtracts a cooling constant; for example, four
                    // values of 0.3 give 0.298. The floor keeps values inside the palette range.
                    u = u / 4 - 0.002;
                    u = Math.Max(-0.5, u);
                    // Sigma(0.298, 0.98) ≈ 0.301, which slightly lifts mid values while keeping
                    // the result within [-0.5, 0.5].
                    var v = Sigma(u, 0.98);
                    this.flameFrame[index1] = (float)v;
                    index1++;
                    index2++;
                }
            }

            var bytesPerPixel = this.pixelFormat.BitsPerPixel / 8;
            var lineBytesCount = bytesPerPixel * this.frameWidth + this.padding;
            index = 0;
            for (var y = 0; y < this.canvasHeight; y++)
            {
                for (var x = 0; x < this.canvasWidth; x++)
                {
                    var b = this.flameFrame[index];
                    index++;
                    // This maps -0.5 to 0 and 0.5 to 255, with the cast truncating, so a value of
                    // 0 picks entry 127.
                    var color = this.palette[(int)((b + 0.5) * 255)];
                    for (var scanlineCounter = 0; scanlineCounter < this.scale; scanlineCounter++)
                    {
                        // Canvas cell (x,y) fills scale rows and scale columns of frame pixels
                        // starting at this byte.
                        var pixelIndex = (y * this.scale + scanlineCounter) * lineBytesCount + x * this.scale * bytesPerPixel;
                        for (var pixelCounter = 0; pixelCounter < this.scale; pixelCounter++)
                        {
                            // Only the first three bytes of each pixel are written, in R, G, B
                            // order. With wider formats the remaining bytes keep whatever the
                            // buffer already held.
                            this.imageBuffer[pixelIndex] = color.R;
                            this.imageBuffer[pixelIndex + 1] = color.G;
                            this.imageBuffer[pixelIndex + 2] = color.B;
                            pixelIndex += bytesPerPixel;
                        }
                    }
                }
            }

            return this.imageBuffer;
        }

        /// <summary>
        /// Returns sign(x)·|2x|^y/2. With y below 1 this pushes magnitudes in (0, 0.5) slightly
        /// outward, while 0 and ±0.5 are fixed points.
        /// </summary>
        private static double Sigma(double x, double y)
        {
            return Math.Pow(Math.Abs(x * 2), y) * Math.Sign(x) / 2;
        }

        /// <summary>
        /// Moves the current target into row 0, then builds a new target. A random level in [-0.5,
        /// 0.5) is chosen every flameGranuleWidth columns, with a linear ramp toward the next level
        /// in between. The whole line is shifted by a random phase and wrapped around the canvas
        /// width.
        /// </summary>
        private void InitFlameSource()
        {
            for (var x = 0; x < this.canvasWidth; x++)
            {
                this.flameSource[0, x] = this.flameSource[1, x];
            }

            double slope = 0;
            double level = 0;
            var nextLevel = this.random.Next(1000) / 1000.0 - 0.5;
            var phaseShift = this.random.Next(this.flameGranuleWidth - 1);
            for (var x = 0; x < this.canvasWidth; x++)
            {
                if (x % this.flameGranuleWidth == 0)
                {
                    level = nextLevel;
                    nextLevel = this.random.Next(1000) / 1000.0 - 0.5;
                    slope = (nextLevel - level) / this.flameGranuleWidth;
                }
                else
                {
                    level = level + slope;
                }

                this.flameSource[1, (x + phaseShift) % this.canvasWidth] = level;
            }

            this.flameSourceOffset = 0;
        }

        /// <summary>
        /// Blends row 0 into row 1 by flameSourceOffset, where 0 gives the previous profile and 1
        /// the target, then advances the offset for the next frame.
        /// </summary>
        private void CalcFlameSource()
        {
            for (var x = 0; x < this.canvasWidth; x++)
            {
                var u = 1 - this.flameSourceOffset;
                this.flameSource[2, x] = this.flameSource[0, x] * u + this.flameSource[1, x] * this.flameSourceOffset;
            }

            this.flameSourceOffset += 1.0 / this.flameGranuleHeight;
        }
    }
}
