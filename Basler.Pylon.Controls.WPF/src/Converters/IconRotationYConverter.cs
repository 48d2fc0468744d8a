/*
 * Maps an angle in degrees to the absolute value of its cosine. It returns 0.0 when the cosine's
 * sign does not match the side chosen by the boolean parameter.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Basler.Pylon.Controls.WPF.Converters
{
  public class IconRotationYConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // A null parameter converts to false. The value must be a boxed double, or the cast throws
      // InvalidCastException.
      bool flip = System.Convert.ToBoolean(parameter);
      double angle = (double)value;
      double angleCos = Math.Cos(angle * Math.PI / 180.0);

      // The comparison binds tighter than ^. Example: 60 degrees gives cos 0.5, returned as 0.5
      // with flip false and as 0.0 with flip true. 120 degrees gives cos -0.5, returned as 0.0
      // with flip false and as 0.5 with flip true.
      return angleCos > 0 ^ flip ? Math.Abs(angleCos) : 0.0;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
