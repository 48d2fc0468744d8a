/*
 * Produces the small label that names the calibration's length unit, either as measured bounds or
 * as a bitmap at a given dpi. It uses the same 96/dpi scaling as the ruler renderers. GetBounds
 * places the label at the top-left corner outside the image, where the two rulers meet.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElveDex.Common.Controls;
using ElveDex.Common.Models;
using ElveDex.Common.Exceptions;

namespace ElveDex.Imaging
{
    public static class RulerUnitsRenderer
    {
        public static Rect GetBounds(Size initialSize, CalibrationModel calibration, double dpi)
        {
            var unitsLabel = CreateUnitsControl(calibration);
            var ratio = 96 / dpi;
            unitsLabel.RenderTransform = new ScaleTransform(ratio, ratio);
            var eternity = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
            unitsLabel.Measure(eternity);
            // The rectangle ends at (0,0), so a 30×25 label yields (-30,-25,30,25).
            return new Rect(-unitsLabel.DesiredSize.Width, -unitsLabel.DesiredSize.Height, unitsLabel.DesiredSize.Width, unitsLabel.DesiredSize.Height);
        }

        public static BitmapSource Render(Size initialSize, CalibrationModel calibration, double dpi)
        {
            var unitsLabel = CreateUnitsControl(calibration);

            var canvas = new Canvas();
            canvas.Children.Add(unitsLabel);
            var ratio = 96 / dpi;
            unitsLabel.RenderTransform = new ScaleTransform(ratio, ratio);
            var eternity = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
            unitsLabel.Measure(eternity);
            var rect = new Rect(0, 0, unitsLabel.DesiredSize.Width, unitsLabel.DesiredSize.Height);
            canvas.Arrange(rect);


            var returnValue = new RenderTargetBitmap((int)unitsLabel.DesiredSize.Width, (int)unitsLabel.DesiredSize.Height, dpi, dpi, PixelFormats.Pbgra32);
            returnValue.Render(canvas);
            return returnValue;
        }

        /// <summary>
        /// Requires a non-null calibration. The text is the unit's localized short form, drawn dark
        /// grey on white.
        /// </summary>
        internal static Label CreateUnitsControl(CalibrationModel calibration)
        {
            return new Label
            {
                Content = calibration.Unit.ToLocalizedShortDescription(),
                Foreground = ForegroundBrush,
                Background = Brushes.White
            };
        }

        /// <summary>
        /// Shared by every label this class creates: opaque, with red, green and blue each at 77.
        /// </summary>
        private static readonly SolidColorBrush ForegroundBrush = new SolidColorBrush(Color.FromArgb(255, 77, 77, 77));
    }
}
