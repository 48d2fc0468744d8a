/*
 * Multiplies together every input that is a boxed double and returns the product. Other entries,
 * such as UnsetValue, strings or boxed ints, are skipped.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Basler.Pylon.Controls.WPF.Converters
{
  public class MultiplyConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Starting at 1.0 means that with no double inputs the result is 1.0. Example: {2.0, 0.5,
      // "x"} gives 1.0.
      double result = 1.0;

      for (int i = 0; i < values.Length; i++)
      {
        if (values[i] is double)
        {
          result *= (double)values[i];
        }
      }

      return result;
    }

    public object[] ConvertBack(object value,
                                Type[] targetTypes,
                                object parameter,
                                System.Globalization.CultureInfo culture)
    {
      throw new System.Exception(@"Not implemented");
    }
  }
}
