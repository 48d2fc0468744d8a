/*
 * Formats a nullable double for display with a composite format taken from the binding parameter,
 * and parses edited text back to a decimal.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElveDex.Common.Converters
{
    public class DoubleToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // A non-null value must be a boxed double; null and NaN both show as empty text.
            double number = (double)value;

            if (double.IsNaN(number))
            {
                return string.Empty;
            }
            var stringFormat = (string)parameter;
            if (string.IsNullOrEmpty(stringFormat))
            {
                // The parameter must include the placeholder index, as in "0:F1"; the default
                // "0:#.00" turns 3.14159 into "3.14".
                stringFormat = "0:#.00";
            }

            return string.Format("{" + stringFormat + "}", number);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal number;
            return decimal.TryParse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture, out number) ? number : 0.0m;
        }

        #endregion
    }
}
