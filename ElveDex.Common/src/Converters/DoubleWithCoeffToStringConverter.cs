/*
 * Multi-binding converter that scales values[0] by values[1] raised to the power values[2] and
 * formats the result; the back direction parses the text and reports a coefficient of 1.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElveDex.Common.Converters
{
    public class DoubleWithCoeffToStringConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return string.Empty;
            }

            const int numberIndex = 0;
            const int coeffIndex = 1;
            const int coeffDegreeIndex = 2;

            // Coefficient and degree are read before the number's null check, so values needs at
            // least three entries. A null coefficient or degree converts to 0, and a zero
            // coefficient is treated as 1, so either case leaves the number unscaled.
            double coeff = System.Convert.ToDouble(values[coeffIndex]);
            double degree = System.Convert.ToDouble(values[coeffDegreeIndex]);
            if (coeff == 0)
            {
                coeff = 1;
            }

            if (values[0] == null)
            {
                return string.Empty;
            }

            double number = System.Convert.ToDouble(values[numberIndex]);

            if (double.IsNaN(number))
            {
                return string.Empty;
            }
            var stringFormat = (string)parameter;
            if (string.IsNullOrEmpty(stringFormat))
            {
                stringFormat = "0:F2";
            }
            // Example: number 2, coefficient 10 and degree 3 give 2 × 1000 = 2000, printed to two
            // decimals by the default "0:F2".
            return string.Format("{" + stringFormat + "}", number * Math.Pow(coeff, degree));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            decimal number;

            decimal err = decimal.TryParse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture, out number) ? number : 0.0m;
            double coeff = 1;
            return new object[] { err, coeff };
        }

        #endregion
    }
}
