/*
 * Renders a synthetic camera image of bouncing circles. GetFrame returns a Frame whose pixel bytes
 * are produced lazily. Producing them advances the physics simulation by one frame interval, draws
 * every circle with WPF over a light background, converts the rendering to the requested pixel
 * format and copies it into one buffer owned by the emulator. The simulation therefore moves only
 * when a frame's data is actually read. Because every frame hands out the same array, each
 * evaluation overwrites the bytes seen through earlier frames.
 */
namespace ElveDex.Camera.Emulator.Cells
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Camera.Interfaces;

    public class CellsEmulator : IVideoEmulator
    {
        #region Fields
        /// <summary>
        /// Pale at the centre, with a darker band from 85% to 95% of the radius, then pale again at
        /// the rim.
        /// </summary>
        private static readonly RadialGradientBrush CellBrush = new RadialGradientBrush(
            new GradientStopCollection
                {
                    new GradientStop(Color.FromRgb(247, 204, 204), 0.4),
                    new GradientStop(Color.FromRgb(243, 135, 135), 0.85),
                    new GradientStop(Color.FromRgb(243, 135, 135), 0.95),
                    new GradientStop(Color.FromRgb(247, 204, 204), 1.0)
                });

        private static readonly SolidColorBrush CellBackgroundBrush = new SolidColorBrush(Color.FromRgb(248, 248, 248));

        private readonly CellsSimulation cellsSimulation;
        private readonly float frameInterval;
        private readonly int height;
        private readonly byte[] imageBuffer;
        private readonly int padding;
        private readonly int width;
        private PixelFormat pixelFormat;
        #endregion

        /// <summary>
        /// Freezing makes the shared static brushes read-only, which WPF requires before a
        /// Freezable can be used on threads other than the one that created it.
        /// </summary>
        static CellsEmulator()
        {
            CellBrush.Freeze();
            CellBackgroundBrush.Freeze();
        }

        public CellsEmulator(int width, int height, PixelFormat pixelFormat, double frameRate)
        {
            this.width = width;
            this.height = height;
            this.pixelFormat = pixelFormat;
            this.padding = DataHelper.GetPadding(width, pixelFormat);
            // For example, a frame rate of 25 gives a step of 0.04 s. A frame rate of zero makes
            // the division infinite, which TimeSpan.FromSeconds rejects with an exception.
            this.frameInterval = (float)TimeSpan.FromSeconds(1 / frameRate).TotalSeconds;
            var bufferSize = DataHelper.CalcImageBufferSize(width, height, pixelFormat);
            this.imageBuffer = new byte[bufferSize];
            // The simulation is 40 by 30 units with 20 cells. Only the width sets the scale, so a
            // 640-pixel frame gives 16 pixels per unit, and the 30-unit height fills the frame
            // exactly only at a 4:3 aspect ratio.
            this.cellsSimulation = new CellsSimulation(40f, 30f, 20);
            this.cellsSimulation.SetDisplayUnitToSimUnitRatio(width / 40f);
        }

        public IFrame GetFrame(DateTime timeStamp)
        {
            // Lazy defers rendering and caches the result, so a frame steps the simulation at most
            // once, and only if its data is requested.
            var lazyData = new Lazy<byte[]>(this.GenerateImageData);
            return new Frame(this.width, this.height, this.padding, this.pixelFormat, lazyData, timeStamp);
        }

        private byte[] GenerateImageData()
        {
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                dc.DrawRectangle(
                    CellBackgroundBrush, null, new Rect(0, 0, this.width, this.height));
                this.cellsSimulation.Step(this.frameInterval);
                foreach (var cellPos in this.cellsSimulation.GetCurrentCellPositions())
                {
                    // Both radii are the cell radius, so each cell is drawn as a circle centred on
                    // its position.
                    dc.DrawEllipse(CellBrush, null, cellPos.Item1, cellPos.Item2, cellPos.Item2);
                }
            }

            // At 96 DPI one drawing unit equals one pixel. RenderTargetBitmap only renders to
            // Pbgra32, so the conversion below is needed for other formats.
            var renderTarget = new RenderTargetBitmap(this.width, this.height, 96, 96, PixelFormats.Pbgra32);
            renderTarget.Render(visual);
            var writeableRenderTarget = new WriteableBitmap(new FormatConvertedBitmap(renderTarget, this.pixelFormat, null, 0.0));
            // Despite its name, this is the row stride. For example, 24-bit pixels at width 640
            // give 1920 bytes plus padding.
            var bytesPerPixel = this.pixelFormat.BitsPerPixel * this.width / 8 + this.padding;
            // CopyPixels needs the buffer to hold at least stride times height bytes.
            writeableRenderTarget.CopyPixels(this.imageBuffer, bytesPerPixel, 0);
            return this.imageBuffer;
        }
    }
}
