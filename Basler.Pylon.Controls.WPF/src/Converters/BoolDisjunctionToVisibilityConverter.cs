namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converts collection of boolean values to a visibility value. True, if at least one value is true, otherwise False.
    /// </summary>
    [ValueConversion(typeof(bool[]), typeof(Visibility))]
    public sealed class BoolDisjunctionToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not bool, such as UnsetValue while bindings initialise, are ignored.
            var list = values.OfType<bool>().ToList();
            
            if (!list.Any())
            {
                // With no bool inputs, null is returned rather than a Visibility, so the target
                // falls back to its default.
                return null;
            }

            var isVisible = list.Any(x => x);
            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
