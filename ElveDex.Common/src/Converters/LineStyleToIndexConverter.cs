/*
 * Converts a LineStyle value to its position in the order Enum.GetValues lists the enum, and a
 * position back to the value, for index-based selectors.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using ElveDex.Common.Enums;

namespace ElveDex.Common.Converters
{
    public class LineStyleToIndexConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is LineStyle)
            {
                return Enum.GetValues(typeof(LineStyle)).Cast<LineStyle>().ToList().IndexOf((LineStyle)value);
            }

            return value;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The incoming value must be a boxed int; an index past the end falls back to
            // LineStyle.Dot.
            int index = (int)value;
            Array values = Enum.GetValues(typeof(LineStyle));

            if (index < values.Length)
            {
                return values.GetValue(index);
            }

            return LineStyle.Dot;

        }

        #endregion
    }
}
