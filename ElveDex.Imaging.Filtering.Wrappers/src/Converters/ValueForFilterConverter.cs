/*
 * Multiplies a float by an integer factor given as a string converter parameter, and divides by it
 * on the way back. A value within 0.001 of zero, a missing parameter or one that is not an integer
 * leaves the value unchanged.
 */
using System;
using System.Windows.Data;

namespace ElveDex.Imaging.Filtering.Wrappers.Converters
{
    public class ValueForFilterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
        {
            var param = parameter as String;
            // Anything that is not a float counts as 0, fails the 0.001 test and is returned as it
            // came in.
            var val = value is float ? (float)value : 0;
            int valueProportionally;
            if (param != null && Math.Abs(val) > 0.001 && int.TryParse(param, out valueProportionally))
            {
                // Example: 0.5f with parameter "100" returns 50 as a float.
                return val * valueProportionally;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                        System.Globalization.CultureInfo culture)
        {
            var param = parameter as String;
            // Int and double both become a double, so the result is a double: int 50 with "100"
            // gives 0.5.
            var val = value is int ? (int)value : value is double ? (double)value : 0;
            int valueProportionally;
            if (param != null && Math.Abs(val) > 0.001 && int.TryParse(param, out valueProportionally))
            {
                return val / valueProportionally;
            }

            return value;
        }
    }
}
