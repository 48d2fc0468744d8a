/*
 * Maps false to Visible and true to Collapsed for bindings, and back again.
 */
namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// The boolean to visibility converter.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class InvertedBoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value throws when unboxed.
            return !(bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both Collapsed and Hidden convert back to true.
            return (Visibility)value != Visibility.Visible;
        }
    }
}
