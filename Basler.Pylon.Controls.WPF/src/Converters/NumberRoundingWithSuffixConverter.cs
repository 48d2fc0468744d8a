/*
 * Formats a double through NumberPrefixFormatter for display, with two decimals below 1000 and
 * none from 1000 up; converting back is not supported.
 */
namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Basler.Pylon.Controls.Common.Helpers;

    public sealed class NumberRoundingWithSuffixConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var amount = (double)value;

            // So 999.5 keeps 2 decimals, 1000 gets 0, and every negative amount gets 2.
            string formatted = NumberPrefixFormatter.GetFormattedAmount(amount, amount < 1000.0 ? 2 : 0);

            return formatted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
