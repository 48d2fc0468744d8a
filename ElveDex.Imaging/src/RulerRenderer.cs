/*
 * Builds a single Ruler control sized to one image edge, then either measures it or draws it into
 * a bitmap at a given dpi. GetBounds places the measured ruler outside the image: above it
 * (negative y) when horizontal and to its left (negative x) when vertical. Render repeats the
 * measure step, arranges the ruler on a Canvas and renders it with the same 96/dpi scale that
 * ImageRulerRenderer uses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElveDex.Common.Controls;
using ElveDex.Common.Models;

namespace ElveDex.Imaging
{
    public static class RulerRenderer
    {
        public static Rect GetBounds(Size initialSize, Orientation orientation, CalibrationModel calibration, double dpi)
        {
            var ruler = CreateRuler(initialSize, orientation, calibration);
            var ratio = 96 / dpi;
            ruler.RenderTransform = new ScaleTransform(ratio, ratio);
            var eternity = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
            ruler.Measure(eternity);
            if (orientation == Orientation.Horizontal)
            {
                // A ruler 20 units tall and 500 wide gives (0,-20,500,20), which ends exactly at
                // the image's top edge.
                return new Rect(0,-ruler.DesiredSize.Height, ruler.DesiredSize.Width, ruler.DesiredSize.Height);
            }
            else
            {
                return new Rect(-ruler.DesiredSize.Width, 0, ruler.DesiredSize.Width, ruler.DesiredSize.Height);
            }
        }

        public static BitmapSource Render(Size initialSize, Orientation orientation, CalibrationModel calibration, double dpi)
        {
            var ruler = CreateRuler(initialSize, orientation, calibration);

            var canvas = new Canvas();
            canvas.Children.Add(ruler);
            var ratio = 96 / dpi;
            ruler.RenderTransform = new ScaleTransform(ratio, ratio);
            var eternity = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
            ruler.Measure(eternity);
            var rect = new Rect(0, 0, ruler.DesiredSize.Width, ruler.DesiredSize.Height);
            canvas.Arrange(rect);


            // The pixel size comes from the measured size, truncated toward zero.
            var returnValue = new RenderTargetBitmap((int) ruler.DesiredSize.Width, (int) ruler.DesiredSize.Height, dpi, dpi, PixelFormats.Pbgra32);
            returnValue.Render(canvas);
            return returnValue;
        }

        internal static Ruler CreateRuler(Size initialSize, Orientation orientation, CalibrationModel calibration)
        {
            // The calibration argument is dereferenced here, so it must not be null. RulerLength
            // follows the image width or height, depending on orientation.
            var ruler = new Ruler
            {
                Orientation = orientation,
                HorizontalRulerZero = 0,
                VerticalRulerZero = 0,
                DashOffset = 0,
                CalibrationMeasurementUnit = LengthUnit.Pixel,
                MeasurementUnitSize = 10,
                RulerLength = (orientation == Orientation.Horizontal) ? initialSize.Width : initialSize.Height,
                CalibrationCoefficient = calibration.Coefficient,
                MeasurementUnit = calibration.Unit,
            };
            // Only the length along the ruler is fixed, and Measure decides the cross dimension.
            if (orientation == Orientation.Horizontal)
            {
                ruler.Width = initialSize.Width;
            }
            else
            {
                ruler.Height = initialSize.Height;
            }
            return ruler;
        }
    }
}
