namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// A multivalue converter to create a visual brush.
    /// </summary>
    public class BrushToRectangularVisualBrushConverter : IMultiValueConverter
    { 
        /// <summary>
        /// Converts brush.
        /// </summary>
        /// <param name="values">Brush, its width and height in the following order.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>The local instance of VisualBrush.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An input not yet supplied by its binding yields UnsetValue, so the target keeps its
            // fallback instead of the casts below throwing.
            if (values.Contains(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }
            // The order is brush, width, height. Width and height must be boxed doubles, or the
            // casts fail.
            var brush = (Brush)values[0];
            double width = (double)values[1];
            double height = (double)values[2];

            // The rectangle never joins a visual tree and only supplies the brush content. With
            // width 100 and height 20, that content has a 5:1 shape.
            var fakeRectangle = new Rectangle 
            { 
                Fill = brush,
                Width = width,
                Height = height
            };

            // A new brush is made on every conversion.
            return new VisualBrush(fakeRectangle);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
