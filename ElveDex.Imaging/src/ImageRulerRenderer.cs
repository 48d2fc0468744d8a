/*
 * Builds the full ruler frame around an image in one bitmap: a horizontal ruler above, a vertical
 * ruler to the left and a units label in the top-left corner, laid out in a 2×2 grid. GetBounds
 * measures the same three parts separately through RulerRenderer and RulerUnitsRenderer and merges
 * their rectangles, which lie at negative coordinates relative to the image's top-left corner,
 * giving the area the frame covers. Both GetBounds and Render take the target dpi and scale the
 * content by 96/dpi.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElveDex.Common.Models;

namespace ElveDex.Imaging
{
    public static class ImageRulerRenderer
    {
        public static Rect GetBounds(Size initialSize, CalibrationModel calibration, double dpi)
        {
            var rects = new[]
            {
                RulerRenderer.GetBounds(initialSize, Orientation.Horizontal, calibration, dpi),
                RulerRenderer.GetBounds(initialSize, Orientation.Vertical, calibration, dpi),
                RulerUnitsRenderer.GetBounds(initialSize, calibration, dpi)
            };
            // Folds the three rectangles into their union. Rect is a struct, so Union changes the
            // lambda's own copy, and that copy is returned as the running result; the Contains
            // test only skips a Union that would change nothing. For example, (0,-20,500,20),
            // (-20,0,20,400) and (-30,-25,30,25) merge into (-30,-25,530,425).
            return rects.Aggregate((target, additional) =>
            {
                if (target.Contains(additional))
                {
                    return target;
                }
                else
                {
                    target.Union(additional);
                    return target;
                }
            });
        }

        public static BitmapSource Render(Size initialSize, CalibrationModel calibration, double dpi)
        {
            var ruler = CreateImageRuler(initialSize, calibration);

            var canvas = new Canvas();
            canvas.Children.Add(ruler);
            // With dpi 192 the ratio is 0.5. A bitmap of N pixels at 192 dpi spans N/2
            // device-independent units, so halving the content makes one layout unit land on one
            // bitmap pixel.
            var ratio = 96 / dpi;
            ruler.RenderTransform = new ScaleTransform(ratio, ratio);
            var eternity = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
            // Measuring with infinite space lets the grid take its natural size. That size sets
            // both the arrange rectangle and the bitmap's pixel size, truncated to whole pixels.
            ruler.Measure(eternity);
            var rect = new Rect(0, 0, ruler.DesiredSize.Width, ruler.DesiredSize.Height);
            canvas.Arrange(rect);


            var returnValue = new RenderTargetBitmap((int)ruler.DesiredSize.Width, (int)ruler.DesiredSize.Height, dpi, dpi, PixelFormats.Pbgra32);
            returnValue.Render(canvas);
            return returnValue;
        }

        private static Grid CreateImageRuler(Size initialSize, CalibrationModel calibration)
        {
            // Cell (0,1) holds the horizontal ruler, (1,0) the vertical ruler and (0,0) the units
            // label, and cell (1,1) stays empty. Each filled cell gets a white rectangle added
            // before its content, so the content draws on top and any space it leaves stays white.
            var returnValue = new Grid()
            {
                RowDefinitions =
                {
                    new RowDefinition(),
                    new RowDefinition()
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(),
                    new ColumnDefinition()
                }
            };


            // horizontal ruler blank fill
            var rect = new System.Windows.Shapes.Rectangle
            {
                Fill = Brushes.White,
                IsHitTestVisible = false
            };
            rect.SetValue(Grid.RowProperty, 0);
            rect.SetValue(Grid.ColumnProperty, 1);
            returnValue.Children.Add(rect);

            var horizontalRuler = RulerRenderer.CreateRuler(initialSize, Orientation.Horizontal, calibration);
            horizontalRuler.SetValue(Grid.RowProperty, 0);
            horizontalRuler.SetValue(Grid.ColumnProperty, 1);
            returnValue.Children.Add(horizontalRuler);

            rect = new System.Windows.Shapes.Rectangle
            {
                Fill = Brushes.White,
                IsHitTestVisible = false
            };
            rect.SetValue(Grid.RowProperty, 1);
            rect.SetValue(Grid.ColumnProperty, 0);
            returnValue.Children.Add(rect);

            var verticalRuler = RulerRenderer.CreateRuler(initialSize, Orientation.Vertical, calibration);
            verticalRuler.SetValue(Grid.RowProperty, 1);
            verticalRuler.SetValue(Grid.ColumnProperty, 0);
            returnValue.Children.Add(verticalRuler);

            rect = new System.Windows.Shapes.Rectangle
            {
                Fill = Brushes.White,
                IsHitTestVisible = false
            };
            rect.SetValue(Grid.RowProperty, 0);
            rect.SetValue(Grid.ColumnProperty, 0);
            returnValue.Children.Add(rect);

            var rulerUnits = RulerUnitsRenderer.CreateUnitsControl(calibration);
            rulerUnits.SetValue(Grid.RowProperty, 0);
            rulerUnits.SetValue(Grid.ColumnProperty, 0);
            // Right and bottom alignment push the label into the corner where the two rulers meet.
            rulerUnits.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            rulerUnits.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Bottom);
            returnValue.Children.Add(rulerUnits);

            return returnValue;
        }

        private static SolidColorBrush rulerBackground = new SolidColorBrush(Colors.White);
    }
}
