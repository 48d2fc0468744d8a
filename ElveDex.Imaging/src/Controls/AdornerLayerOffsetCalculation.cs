using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ElveDex.Imaging.Controls
{
    /// <summary>
    /// Gives the margin that moves an element of the adorner layer from the scroll viewer's
    /// content to the viewer's top-left corner: content smaller than the viewport is centred in
    /// it. Values: ViewportHeight, ExtentHeight, ViewportWidth, ExtentWidth.
    /// </summary>
    public class AdornerLayerOffsetCalculation : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 4 || !(values[0] is double) || !(values[1] is double) || !(values[2] is double) || !(values[3] is double))
            {
                return new Thickness();
            }

            double top = Math.Max(0, ((double)values[0] - (double)values[1]) / 2);
            double left = Math.Max(0, ((double)values[2] - (double)values[3]) / 2);
            return new Thickness(-left, -top, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
