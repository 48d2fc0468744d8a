/*
 * Converts a GridLength to a double: the pixel value for absolute lengths, otherwise 0.0.
 * Conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Basler.Pylon.Controls.WPF.Converters
{
  public class GridLengthToDoubleConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value is GridLength)
      {
        GridLength length = (GridLength)value;
        // Auto and star lengths are not absolute, so a star length of 2 gives 0.0, not 2.
        if (length.IsAbsolute)
        {
          return length.Value;
        }
      }

      return 0.0;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
