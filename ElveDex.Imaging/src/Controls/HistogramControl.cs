/*
 * Computes per-channel histograms from a WriteableBitmap's back buffer and draws them as filled
 * step shapes, with an intensity gradient bar and 0/255 labels underneath. A recalculation starts
 * from any of three triggers: a new Image value, an ImageLayerChangedMessage from the Catel
 * mediator, or a width change. Each runs HistogramCalculate, which sizes _histogram as [channel,
 * bin] with one bin per horizontal pixel, has the format-specific Fill method count samples into
 * it, and invalidates the visual. OnRender then picks a Draw*Channel method by SelectedChannel.
 * That method sets the shared channelBush and gradient stops before DrawChannel turns one
 * histogram row into a closed path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Catel.IoC;
using Catel.Messaging;
using ElveDex.Common.Messages;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging.Controls
{
    public partial class HistogramControl : System.Windows.Controls.Control
    {
        /// <summary>
        /// A new non-null bitmap recalculates the histogram through OnImageChanged.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(WriteableBitmap), typeof(HistogramControl),
                                        new FrameworkPropertyMetadata(null, OnImageChanged));

        /// <summary>
        /// AffectsRender makes a channel switch redraw from the existing _histogram without
        /// recounting pixels.
        /// </summary>
        public static readonly DependencyProperty SelectedChannelProperty = DependencyProperty.Register(
            "SelectedChannel",
            typeof (Enums.ChannelsEnum), typeof (HistogramControl),
            new FrameworkPropertyMetadata(Enums.ChannelsEnum.Red,
                                          FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Counts indexed as [channel, bin]: row 0 is red or gray, row 1 green, row 2 blue, and
        /// dimension 1 has _actualWidthHistogram bins.
        /// </summary>
        private int[,] _histogram;
        /// <summary>
        /// Number of bins, equal to the control width minus 2 at the last successful calculation.
        /// </summary>
        private int _actualWidthHistogram;
        /// <summary>
        /// Largest count over all channels, refreshed on every render to scale bar heights.
        /// </summary>
        private int maxChannelValue;
        
        public WriteableBitmap Image
        {
            get => (WriteableBitmap)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public Enums.ChannelsEnum SelectedChannel
        {
            get => (Enums.ChannelsEnum)GetValue(SelectedChannelProperty);
            set => SetValue(SelectedChannelProperty, value);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Loaded and Unloaded keep the size handler and the mediator subscription tied to the
            // control being in the visual tree.
            Loaded += HistogramControlLoaded;
            Unloaded += HistogramControlUnloaded;
            SizeChanged += HistogramControlSizeChanged;
            // The first subscription is made here, so a control that never loads still receives
            // layer images.
            ServiceLocator.Default.ResolveType<IMessageMediator>().Register<ImageLayerChangedMessage>(this, OnImageLayerChanged);

        }

        /// <summary>
        /// Re-attaches the size and mediator handlers each time the control is loaded.
        /// </summary>
        private void HistogramControlLoaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one handler and one mediator registration,
            // whether or not Unloaded ran before this Loaded.
            SizeChanged -= HistogramControlSizeChanged;
            SizeChanged += HistogramControlSizeChanged;
            var mediator = ServiceLocator.Default.ResolveType<IMessageMediator>();
            mediator.Unregister<ImageLayerChangedMessage>(this, OnImageLayerChanged);
            mediator.Register<ImageLayerChangedMessage>(this, OnImageLayerChanged);
        }

        private void HistogramControlUnloaded(object sender, RoutedEventArgs e)
        {
            SizeChanged -= HistogramControlSizeChanged;
            ServiceLocator.Default.ResolveType<IMessageMediator>().Unregister<ImageLayerChangedMessage>(this, OnImageLayerChanged);
        }

        private async void HistogramControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only width matters because it sets the bin count; height changes are handled by
            // rendering alone.
            if (!e.WidthChanged) return;

            // Yielding posts the recalculation back to the dispatcher instead of running it inside
            // the size-change notification.
            await TaskEx.Yield();
            // Uses the Image property; if it is null, the histogram from a mediator message stays
            // at its old bin count.
            HistogramCalculate(Image);
        }

        private void OnImageLayerChanged(ImageLayerChangedMessage obj)
        {
            if(obj == null || obj.Data == null) return;
            HistogramCalculate(obj.Data);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_histogram == null) return;

            var penGray = new System.Windows.Media.Pen(Brushes.Black, 1.0);
            var intensBrush = new SolidColorBrush(Color.FromArgb(255, 204,204, 204));
            var penIntensBrush = new System.Windows.Media.Pen(intensBrush, 1.0);


            // The bar area is 2 pixels shorter than the control. A bin with count c is drawn up to
            // yMax - c * koef, so the largest bin reaches y = 0. Example: ActualHeight 102 gives
            // yMax 100; a max count of 500 gives koef 0.2, and a bin of 250 reaches y = 50.
            var yMax = ActualHeight - 2 ;
            var Xmax = _actualWidthHistogram;
            double halfPenWidth = penGray.Thickness / 2;

            // Guidelines offset by half the 1-pixel pen snap the border lines to device pixels, so
            // they stay crisp rather than blurred across two pixels.
            var guidelines = new GuidelineSet();
            guidelines.GuidelinesX.Add(0 + halfPenWidth);
            guidelines.GuidelinesX.Add(Xmax+halfPenWidth);
            guidelines.GuidelinesY.Add(0 + halfPenWidth);
            guidelines.GuidelinesY.Add(yMax + halfPenWidth);

            maxChannelValue = _histogram.OfType<int>().Max();

            // With every bin at zero, as for an unrecognised pixel format, koef is 0 and all
            // channels draw as a flat baseline.
            double koef = maxChannelValue == 0 ? 0 : Math.Max(yMax / maxChannelValue,0);
            drawingContext.PushGuidelineSet(guidelines);
            DrawBorder(drawingContext,penIntensBrush,-1,0, Xmax,yMax);
            drawingContext.Pop();

            // A second guideline set covers the gradient bar, which starts 2 pixels below
            // ActualHeight, outside the control's own height.
            guidelines.GuidelinesX.Add(0 + halfPenWidth);
            guidelines.GuidelinesY.Add(ActualHeight+2 + halfPenWidth);

            drawingContext.PushGuidelineSet(guidelines);

            // Starts without gradient stops; the Draw method for the selected channel adds them,
            // so it must run before DrawIntensRangeWithText fills the bar.
            var intensRange = new LinearGradientBrush();
            switch (SelectedChannel)
            {
                case Enums.ChannelsEnum.Red:
                    DrawRedChannel(_actualWidthHistogram, drawingContext, yMax, koef, intensRange);
                    break;
                case Enums.ChannelsEnum.Green:
                    DrawGreenChannel(_actualWidthHistogram, drawingContext, yMax, koef, intensRange);
                    break;
                case Enums.ChannelsEnum.Blue:
                    DrawBlueChannel(_actualWidthHistogram, drawingContext, yMax, koef, intensRange);
                    break;
                case Enums.ChannelsEnum.RGB:
                    DrawRGBChannels(_actualWidthHistogram, drawingContext, yMax, koef, intensRange);
                    break;
                case Enums.ChannelsEnum.Grayscale:
                    koef = Math.Max(yMax / maxChannelValue, 0);
                    DrawGrayChannel(_actualWidthHistogram, drawingContext, yMax, koef, intensRange);
                    break;
            }
            DrawIntensRangeWithText(drawingContext,intensRange, penIntensBrush, Xmax);
            drawingContext.Pop();
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Draws the four sides of the rectangle from (Xmin, Ymin) to (Xmax, Ymax) as separate
        /// lines with the given pen.
        /// </summary>
        private static void DrawBorder(DrawingContext drawingContext, System.Windows.Media.Pen penGray,double Xmin,double Ymin,double Xmax,double Ymax)
        {
            drawingContext.DrawLine(penGray, new Point(Xmin, Ymin), new Point(Xmax, Ymin));
            drawingContext.DrawLine(penGray, new Point(Xmax, Ymin), new Point(Xmax, Ymax));
            drawingContext.DrawLine(penGray, new Point(Xmin, Ymax), new Point(Xmax, Ymax));
            drawingContext.DrawLine(penGray, new Point(Xmin, Ymin), new Point(Xmin, Ymax));

        }

        /// <summary>
        /// The bar spans x from -1 to Xmax and is 10 pixels tall. "0" sits at its left end and
        /// "255" 20 pixels in from its right end, both just below it in the control's own font.
        /// </summary>
        private void DrawIntensRangeWithText(DrawingContext drawingContext, LinearGradientBrush intensBrush, System.Windows.Media.Pen penGray,double Xmax)
        {
            drawingContext.DrawRectangle(intensBrush, penGray, new Rect(new Point(-1, ActualHeight+2), new Point(Xmax, ActualHeight+12)));
            var formattedText = new FormattedText(
                "0",
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyles.Normal, FontWeight, FontStretches.Normal),
                FontSize,
                Brushes.Black);
            drawingContext.DrawText(formattedText, new Point(0, ActualHeight + 12));

            formattedText = new FormattedText(
                "255",
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyles.Normal, FontWeight, FontStretches.Normal),
                FontSize,
                Brushes.Black);
            drawingContext.DrawText(formattedText, new Point(Xmax - 20, ActualHeight + 12));
        }

        /// <summary>
        /// Gray uses histogram row 0, the only row filled by Gray8 and Gray16.
        /// </summary>
        private void DrawGrayChannel(int width, DrawingContext drawingContext, double ymax, double koef, LinearGradientBrush intensBrush)
        {
            channelBush = Brushes.Gray;
            if (intensBrush != null)
            {
                intensBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Black, 0.0));
                intensBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.White, 1.0));
            }

            DrawChannel(0, width, drawingContext, ymax, koef);
        }

        /// <summary>
        /// Overlays all three rows with 40% opacity, so where channels overlap their colours mix.
        /// </summary>
        private void DrawRGBChannels(int width, DrawingContext drawingContext, double ymax, double koef, LinearGradientBrush intensBrush)
        {
            if (intensBrush != null)
            {
                intensBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Black, 0.0));
                intensBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.White, 1.0));
            }

            // channelBush is read by DrawChannel, so each brush is assigned just before the row it
            // paints.
            channelBush = new SolidColorBrush(System.Windows.Media.Colors.Red) { Opacity = 0.4 };
            DrawChannel(0, width, drawingContext, ymax, koef);

            channelBush = new SolidColorBrush(System.Windows.Media.Colors.Lime) { Opacity = 0.4 };
            DrawChannel(1, width, drawingContext, ymax, koef);

            channelBush = new SolidColorBrush(System.Windows.Media.Colors.Blue) { Opacity = 0.4 };
            DrawChannel(2, width, drawingContext, ymax, koef);
        }

        private void DrawBlueChannel(int width, DrawingContext drawingContext, double ymax, double koef, LinearGradientBrush intensBrush)
        {
            channelBush = Brushes.Blue;
            if (intensBrush != null)
            {
                intensBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Black, 0.0));
                intensBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Blue, 1.0));
            }

            // Row 2 is blue for every colour format because the BGR fill methods store bytes in
            // reverse order.
            DrawChannel(2, width, drawingContext, ymax, koef);
        }

        private void DrawGreenChannel(int width, DrawingContext drawingContext, double ymax, double koef, LinearGradientBrush intensBrush)
        {
            channelBush = Brushes.Lime;
            if (intensBrush != null)
            {
                intensBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Black, 0.0));
                intensBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Lime, 1.0));
            }

            DrawChannel(1, width, drawingContext, ymax, koef);
        }

        private void DrawRedChannel(int width, DrawingContext drawingContext, double ymax, double koef, LinearGradientBrush intensBrush)
        {
            channelBush = Brushes.Red;
            if (intensBrush != null)
            {
                intensBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Black, 0.0));
                intensBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Red, 1.0));
            }

            DrawChannel(0, width, drawingContext, ymax, koef);
        }
        /// <summary>
        /// The channel index is clamped to the last row, so a colour channel selected for a gray
        /// image draws row 0. The transparent zero-width pen leaves only the fill visible.
        /// </summary>
        private void DrawChannel(int channel, int width, DrawingContext drawingContext, double Ymax, double koef)
        {
            var penTransparent = new System.Windows.Media.Pen(Brushes.Transparent, 0.0);
            var histogramRow = EnumerateRow(_histogram, Math.Min(channel, _histogram.GetLength(0) - 1));
            var points = GetPointsForDrawing(Ymax, koef,histogramRow, width).ToArray();
            if (!points.Any()) return;

            // Each remaining point becomes a straight segment; closing the figure joins the last
            // baseline corner back to the first.
            var pathSegments = points.Skip(1).Select(p => new LineSegment(p, isStroked: true));
            var pathFigure = new PathFigure(points[0], pathSegments, closed: true);
            var pathGeometry = new PathGeometry(new[] { pathFigure });

            drawingContext.DrawGeometry(channelBush, penTransparent, pathGeometry);
        }
        /// <summary>
        /// Each bin x with count h becomes two points, (x, y) and (x + 1, y), where y = ymax - h *
        /// koef, forming a flat step one pixel wide. The leading (0, ymax) and trailing (width - 1,
        /// ymax) anchor the shape on the baseline. Union drops repeated points. For example, an
        /// empty bin 0 yields (0, ymax), which is kept once, and two equal neighbouring bins share
        /// their middle point without changing the outline.
        /// </summary>
        private static IEnumerable<Point> GetPointsForDrawing(double ymax, double koef, IEnumerable<int> histogramRow, int width)
        {
            var result = histogramRow
                .Select(h => ymax - h * koef)
                .Select((y, x) => new Point(x, y))
                .SelectMany(p => new[] { p, new Point(p.X + 1, p.Y) });

            return new[] { new Point(0, ymax) }.
                Union(result).
                Union(new[] { new Point(width - 1, ymax) });
        }
        /// <summary>
        /// Reads row rowNumber across the second dimension, which holds the bins.
        /// </summary>
        private static IEnumerable<T> EnumerateRow<T>(T[,] array, int rowNumber)
        {
            var channelsCount = array.GetLength(1);
            return Enumerable.Range(0, channelsCount).
                Select(i => array[rowNumber, i]);
        }

        private static void OnImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Setting Image to null leaves the last histogram displayed.
            if (e.NewValue == null) return;
            ((HistogramControl)d).HistogramCalculate(e.NewValue as WriteableBitmap);
        }

        private unsafe void HistogramCalculate(WriteableBitmap image)
        {
            if (image == null) return;
            // The bin count follows the control's pixel width, not the 256 intensity levels, so
            // each horizontal pixel is one bin. The 2 subtracted pixels leave room for the border.
            // For example, ActualWidth 300 gives 298 bins. A width of 2 or less leaves no bins, or
            // a negative size, so the calculation waits until the control has a layout width.
            _actualWidthHistogram = ((int)ActualWidth) - 2;
            if (_actualWidthHistogram <= 0) return;
            var format = image.Format;
            var stride = image.BackBufferStride;
            var buf = image.BackBuffer;


            // Row padding in bytes. Example: Rgb24 at 101 pixels wide with stride 304 gives 304 -
            // 303 = 1, which each Fill method skips after a row.
            var reminder = stride - image.PixelWidth * format.GetBytesPerPixel();

            // One histogram row per sample reported for the format.
            var channelsCount = format.GetSamplesInfo().Length;
            _histogram = new int[channelsCount, _actualWidthHistogram];

            Enumerable.Range(0, _actualWidthHistogram).ForEach(i =>
            {
                Enumerable.Range(0, channelsCount).ForEach(j =>
                    _histogram[j, i] = 0);
            });

            // If no branch matches the format, every bin stays zero.
            if (format == PixelFormats.Gray8)
            {
                // 255 and 65535 are the largest 8-bit and 16-bit sample values; the scale maps
                // 0..maxValue onto the bins.
                FillHistogramGray8((byte*)buf, image.PixelHeight, image.PixelWidth, reminder, 255);
            }
            if (format == PixelFormats.Gray16)
            {
                FillHistogramGray16((ushort*)buf, image.PixelHeight, image.PixelWidth, reminder, 65535);
            }
            if (format == PixelFormats.Rgb24)
            {
                FillHistogramRgb24((byte*)buf, image.PixelHeight, image.PixelWidth, reminder, 255);
            }
            if (format == PixelFormats.Bgr24)
            {
                FillHistogramBrg24((byte*)buf, image.PixelHeight, image.PixelWidth, reminder, 255);
            }
            if (format == PixelFormats.Bgra32 || format == PixelFormats.Bgr32)
            {
                FillHistogramBrga32((byte*)buf, image.PixelHeight, image.PixelWidth, reminder, 255);
            }
            if (format == PixelFormats.Rgb48)
            {
                FillHistogramRgb48((ushort*)buf, image.PixelHeight, image.PixelWidth, reminder, 65535);
            }
            if (format == PixelFormats.Rgba64)
            {
                FillHistogramRgba64((ushort*)buf, image.PixelHeight, image.PixelWidth, reminder, 65535);
            }

            InvalidateVisual();
        }
        private unsafe void FillHistogramGray8(byte* buf, int imageHeight, int imageWidth, int reminder, int maxValue)
        {
            // Example with 298 bins: the scale is 298/256, about 1.164, so value 255 gives 296.8,
            // truncated to bin 296, still within 0..297.
            var valueScale = (float)_actualWidthHistogram / (maxValue + 1);
            for (var y = 0; y < imageHeight; y++)
            {
                for (var x = 0; x < imageWidth; x++)
                {
                    var index = GetValue(buf, valueScale);
                    ++_histogram[0, index];
                    ++buf;
                }
                buf += reminder;
            }
        }
        private unsafe void FillHistogramGray16(ushort* buf, int imageHeight, int imageWidth, int reminder, int maxValue)
        {
            var valueScale = (float)_actualWidthHistogram / (maxValue + 1);
            for (var y = 0; y < imageHeight; y++)
            {
                for (var x = 0; x < imageWidth; x++)
                {
                    var index = GetValue(buf, valueScale);
                    ++_histogram[0, index];
                    ++buf;
                }
                // The padding is counted in bytes.
                buf = (ushort*)((byte*)buf + reminder);
            }
        }
        private unsafe void FillHistogramRgb48(ushort* buf, int imageHeight, int imageWidth, int reminder, int maxValue)
        {
            FillHistogramColour16(buf, imageHeight, imageWidth, reminder, maxValue, 3);
        }
        private unsafe void FillHistogramRgba64(ushort* buf, int imageHeight, int imageWidth, int reminder, int maxValue)
        {
            FillHistogramColour16(buf, imageHeight, imageWidth, reminder, maxValue, 4);
        }
        /// <summary>
        /// Counts the three colour channels of each pixel; a fourth channel (alpha) is skipped.
        /// </summary>
        private unsafe void FillHistogramColour16(ushort* buf, int imageHeight, int imageWidth, int reminder, int maxValue, int channelsPerPixel)
        {
            // One bin is held back from the scale. Example with 298 bins: 297/65536, so 65535 maps
            // to 296.99, truncated to bin 296.
            var valueScale = (float)(_actualWidthHistogram - 1) / (maxValue + 1);
            for (var y = 0; y < imageHeight; y++)
            {
                for (var x = 0; x < imageWidth; x++)
                {
                    // Samples are read in R, G, B order into rows 0, 1 and 2.
                    for (var channel = 0; channel < 3; channel++)
                    {
                        ++_histogram[channel, GetValue(buf + channel, valueScale)];
                    }
                    buf += channelsPerPixel;
                }
                // The padding is counted in bytes.
                buf = (ushort*)((byte*)buf + reminder);
            }
        }
        private unsafe void FillHistogramRgb24(byte* buf, int imageHeight, int imageWidth, int reminder, int maxValue)
        {
            // Example with 298 bins: 297/256, so value 255 gives 295.8, truncated to bin 295.
            var valueScale = (float)(_actualWidthHistogram - 1) / (maxValue + 1);
            for (var y = 0; y < imageHeight; y++)
            {
                for (var x = 0; x < imageWidth; x++)
                {
                    var index = GetValue(buf, valueScale);
                    ++_histogram[0, index];
                    ++buf;

                    index = GetValue(buf, valueScale);
                    ++_histogram[1, index];
                    ++buf;

                    index = GetValue(buf, valueScale);
                    ++_histogram[2, index];
                    ++buf;
                }
                buf += reminder;
            }
        }
        private unsafe void FillHistogramBrg24(byte* buf, int imageHeight, int imageWidth, int reminder, int maxValue)
        {
            var valueScale = (float)(_actualWidthHistogram - 1) / (maxValue + 1);
            for (var y = 0; y < imageHeight; y++)
            {
                for (var x = 0; x < imageWidth; x++)
                {
                    // Bytes arrive as blue, green, red, so they are stored in rows 2, 1 and 0 to
                    // keep row 0 red as in Rgb24.
                    var index = GetValue(buf, valueScale);
                    ++_histogram[2, index];
                    ++buf;

                    index = GetValue(buf, valueScale);
                    ++_histogram[1, index];
                    ++buf;

                    index = GetValue(buf, valueScale);
                    ++_histogram[0, index];
                    ++buf;
                }
                buf += reminder;
            }
        }
        private unsafe void FillHistogramBrga32(byte* buf, int imageHeight, int imageWidth, int reminder, int maxValue)
        {
            var valueScale = (float)(_actualWidthHistogram - 1) / (maxValue + 1);
            for (var y = 0; y < imageHeight; y++)
            {
                for (var x = 0; x < imageWidth; x++)
                {
                    var index = GetValue(buf, valueScale);
                    ++_histogram[2, index];
                    ++buf;

                    index = GetValue(buf, valueScale);
                    ++_histogram[1, index];
                    ++buf;

                    index = GetValue(buf, valueScale);
                    ++_histogram[0, index];
                    ++buf;
                    // The second increment skips the fourth byte of each 32-bit pixel, so it is
                    // never counted.
                    ++buf;
                }
                buf += reminder;
            }
        }
        private unsafe int GetValue(byte* buf,float valueScale)
        {
            // Truncates toward zero, so the bin is the integer part of value times scale.
            return (int)(*buf * valueScale);
        }
        private unsafe int GetValue(ushort* buf, float valueScale)
        {
            var value = *buf;
            return (int)(valueScale * value);
        }

        /// <summary>
        /// Splits a sample across two neighbouring bins using the fractional part of value *
        /// valueScale. Example: value 10 at scale 1.25 gives index 12.5, fraction 0.5, and weights
        /// round(5) = 5 and 5 for bins 12 and 13.
        /// </summary>
        private unsafe ValueColor GetInterpolatedValue(byte* buf, float valueScale)
        {
            var value = *buf;
            var index = value * valueScale;
            var nextValueScale = index % 1;
            var valueScale_Out = 1f - nextValueScale;


            var value1 = Math.Round(value * valueScale_Out);
            var value2 = Math.Round(value * nextValueScale);


            return new ValueColor
            {
                index = (int)index,
                value = (int)value1,
                nextValue = (int)value2,
            };
        }
        /// <summary>
        /// Same split as the byte overload, for 16-bit samples.
        /// </summary>
        private unsafe ValueColor GetInterpolatedValue(ushort* buf, float valueScale)
        {
            var value = *buf;
            var index = value * valueScale;
            var nextValueScale = index % 1;
            var valueScale_Out = 1f - nextValueScale;


            var value1 = Math.Round(value * valueScale_Out);
            var value2 = Math.Round(value * nextValueScale);


            return new ValueColor
            {
                index = (int)index,
                value = (int)value1,
                nextValue = (int)value2,
            };
        }
        /// <summary>
        /// Returns 256 when the first sample's Size is 1 and the given width otherwise.
        /// </summary>
        private int ActualWidthHistogramCalculate(PixelFormat format, int width)
        {


            SampleInfo sampleInfo = format.GetSamplesInfo()[0];
            return (sampleInfo.Size != 1) ? width : 256;

        }

        /// <summary>
        /// Fill brush shared between the Draw*Channel methods, which assign it, and DrawChannel,
        /// which reads it.
        /// </summary>
        private Brush channelBush = System.Windows.Media.Brushes.Transparent;
    }

}
