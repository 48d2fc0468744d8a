namespace ElveDex.Imaging.Codecs
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using ElveDex.Common;
    using ElveDex.Common.Services;
    using ElveDex.Imaging.Models;

    using System.Threading.Tasks.Schedulers;

    /// <summary>
    /// Represents a base encoder that is capable of encoding bitmap graphics into a sequence of bytes.
    /// </summary>
    public abstract class WicImageEncoderBase : IImageEncoder
    {
        #region Constants and Fields

        /// <summary>
        /// The key of the option that stores measurements offset.
        /// </summary>
        private const string MeasurementsOffsetKey = "MeasurementsOffset";

        /// <summary>
        /// The STA task scheduler.
        /// </summary>
        private static readonly StaTaskScheduler StaTaskScheduler = new StaTaskScheduler(4);

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Encodes the image into the output stream asynchronously.
        /// </summary>
        /// <param name="image">
        /// The source image.
        /// </param>
        /// <param name="stream">
        /// The output stream.
        /// </param>
        /// <param name="options">
        /// Dictionary of encoder options.
        /// </param>
        /// <returns>
        /// The task.
        /// </returns>
        public async Task WriteAsync(ImageModel image, Stream stream, IDictionary<string, object> options)
        {
            // CreateImage reads WPF objects from the model, so it runs on the calling thread
            // before any work is handed off.
            var result = this.CreateImage(image, options);
            // Records the shift caused by the ruler so a later encoder given the same dictionary
            // (MvisxEncoder) can move measurements to match the burned-in picture.
            options[MeasurementsOffsetKey] = result.MeasurementsOffset;

            // For save in background thread
            result.BitmapSource.Freeze();

            // WPF imaging needs an STA thread; the shared scheduler supplies up to four of them,
            // so at most four encodes run at once.
            await Task.Factory.StartNew(
                () => this.WriteCore(result.BitmapSource, stream, options),
                CancellationToken.None,
                TaskCreationOptions.None,
                StaTaskScheduler);
        }

        /// <summary>
        /// The create image.
        /// </summary>
        /// <param name="imageModel">
        /// The image model.
        /// </param>
        /// <param name="options">
        /// Dictionary of encoder options.
        /// </param>
        /// <returns>
        /// The prepared image and the measurements offset.
        /// </returns>
        public CreateImageResult CreateImage(ImageModel imageModel, IDictionary<string, object> options)
        {
            // Callers may force a pixel format; otherwise the layer's own format is kept.
            var pixelFormat = options.ContainsKey("PixelFormat") 
                ? (PixelFormat)options["PixelFormat"] 
                : imageModel.ImageLayer.Format;
            // This key is required (GetDefaultOptions supplies false); the ruler and scale bar
            // keys are optional and count as false when absent.
            var burnInMeasurements = (bool)options["BurnInMeasurements"];
            var burnInRuler = options.ContainsKey("BurnInRuler") && (bool)options["BurnInRuler"];
            var burnInScaleBar = options.ContainsKey("BurnInScaleBar") && (bool)options["BurnInScaleBar"];

            Point? measurementsOffset;

            // Clone gives the caller its own copy, apart from the one handed to the encoder.
            var cloneResult = this.PrepareImage(imageModel, pixelFormat, burnInMeasurements, burnInRuler, burnInScaleBar, out measurementsOffset).Clone();

            return new CreateImageResult { BitmapSource = cloneResult, MeasurementsOffset = measurementsOffset };
        }

        /// <summary>
        /// Returns the default options.
        /// </summary>
        /// <returns>
        /// The default options.
        /// </returns>
        public virtual IDictionary<string, object> GetDefaultOptions()
        {
            // Encoders add their own keys on top of these shared defaults.
            return new Dictionary<String, Object>
                { { "BurnInMeasurements", false }, { MeasurementsOffsetKey, null } };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Encodes the source image into the output stream.
        /// </summary>
        /// <param name="bitmapSource">
        /// The source image.
        /// </param>
        /// <param name="stream">
        /// The output stream.
        /// </param>
        /// <param name="options">
        /// Dictionary of encoder options.
        /// </param>
        protected abstract void WriteCore(BitmapSource bitmapSource, Stream stream, IDictionary<string, object> options);

        /// <summary>
        /// Prepares the BitmapSource for saving.
        /// </summary>
        /// <param name="image">
        /// The source image.
        /// </param>
        /// <param name="pixelFormat">
        /// The pixel format.
        /// </param>
        /// <param name="burnInMeasurements">
        /// The burn in measurements.
        /// </param>
        /// <param name="burnInRuler">Burn in ruler.</param>
        /// <param name="burnInScaleBar">Burn in scale bar.</param>
        /// <param name="measurementsOffset">
        /// The measurements offset.
        /// </param>
        /// <returns>
        /// The <see cref="BitmapSource"/>.
        /// </returns>
        protected BitmapSource PrepareImage(
            ImageModel image,
            PixelFormat pixelFormat,
            bool burnInMeasurements,
            bool burnInRuler,
            bool burnInScaleBar,
            out Point? measurementsOffset)
        {
            // Starts at (0, 0), so the merges below can always take .Value; it changes only when
            // the ruler extends the canvas up or to the left.
            measurementsOffset = new Point(0, 0);

            BitmapSource source = image.ImageLayer;

            DpiConvertedImage dpiConvertedImage = null;

            try
            {
                // Convert pixel format
                if (source.Format != pixelFormat)
                {
                    // Conversion happens first so every later merge works in the target format.
                    source = new FormatConvertedBitmap(source, pixelFormat, null, 0);
                }

                // Convert Dpi
                if (Math.Abs(image.Resolution - 96) > 0.01)
                {
                    // Reports the model's resolution in place of the 96 DPI default; within 0.01
                    // of 96 the step is skipped.
                    dpiConvertedImage = new DpiConvertedImage(image.Resolution, image.Resolution) { Source = source };
                    source = dpiConvertedImage;
                }

                if (burnInRuler)
                {
                    var rulerBounds = ImageRulerRenderer.GetBounds(
                        new Size(source.PixelWidth, source.PixelHeight), 
                        image.Calibration, 
                        image.Resolution);
                    var rulerImage = ImageRulerRenderer.Render(
                        new Size(source.PixelWidth, source.PixelHeight), 
                        image.Calibration, 
                        image.Resolution);
                    var imageBounds = new Rect(0, 0, source.PixelWidth, source.PixelHeight);

                    // The canvas is the union of the image and the ruler; e.g. a ruler at x = -40
                    // on a 1000-pixel image gives width 1040 and offset (40, 0).
                    var bounds = rulerBounds;
                    bounds.Union(imageBounds);

                    if (!MathHelper.ApproximateEqual(bounds.X, 0) || !MathHelper.ApproximateEqual(bounds.Y, 0))
                    {
                        measurementsOffset = new Point(-bounds.X, -bounds.Y);
                    }

                    // The blank canvas keeps the source's DPI, format and palette so the merged
                    // pixels keep their meaning.
                    var main = new WriteableBitmap((int)bounds.Width, (int)bounds.Height, source.DpiX, source.DpiY, source.Format, source.Palette);
                    main.Merge(new WriteableBitmap(source), measurementsOffset.Value);
                    

                    // Ruler
                    main.Merge(new WriteableBitmap(rulerImage), new Point(rulerBounds.X - bounds.X, rulerBounds.Y - bounds.Y));

                    // Later layers are drawn onto the widened canvas, all shifted by the same
                    // offset.
                    source = main;
                }

                // Measurements are skipped when the list is empty, which avoids rendering and
                // merging a blank layer.
                if (burnInMeasurements && image.Measurements.Any())
                {
                    // Get measurements bitmap
                    BitmapSource measurementsSource = MeasurementsRenderer.Render(image.Measurements, source.PixelWidth, source.PixelHeight, image.Resolution, image.Calibration);

                    WriteableBitmap primaryBitmap = new WriteableBitmap(source);
                    // Measurements are shifted by the ruler offset so they still line up with the
                    // image content.
                    primaryBitmap.Merge(new WriteableBitmap(measurementsSource), measurementsOffset.Value);

                    source = primaryBitmap;
                }

                // Check scale bar used
                var scaleUses = image.ExtraInfoItems.Any(x => (x is ScaleBarModel) && ((ScaleBarModel)x).IsVisible);

                // The scale bar is drawn only when it is requested and a visible ScaleBarModel
                // exists.
                if (burnInScaleBar && scaleUses)
                {
                    // Get scale bar bitmap
                    BitmapSource scaleSource = ExtraInfoItemsRenderer.Render(image.ExtraInfoItems, new ImageEditorRenderOptions() {BurnInScaleBar = true}, source.PixelWidth, source.PixelHeight, source.DpiX, image.Calibration);

                    WriteableBitmap primaryBitmap = new WriteableBitmap(source);
                    primaryBitmap.Merge(new WriteableBitmap(scaleSource), measurementsOffset.Value);
                    source = primaryBitmap;
                }

                // A DpiConvertedImage is disposed in finally, so its pixels are copied into a
                // WriteableBitmap before they are returned.
                return source is DpiConvertedImage ? new WriteableBitmap(source) : source;
            }
            finally 
            {
                // Runs on every path, including exceptions from rendering or merging.
                if (dpiConvertedImage != null)
                {
                   dpiConvertedImage.Dispose();
                }
            }
        }

        #endregion
    }
}
