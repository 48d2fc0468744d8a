/*
 * A WPF value converter that upper-cases string values with the binding's culture and passes every
 * other value, null included, through unchanged; converting back is not supported and yields
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;

#pragma warning disable 1591
namespace Basler.Pylon.Controls.WPF.Converters
{
    internal class StringToUpperCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var str = value as string;
            if (str != null)
            {
                return str.ToUpper(culture);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
#pragma warning restore 1591
