/*
 * Two multi-value converters that AND together the boolean inputs of a MultiBinding: one returns
 * the bool and the other maps it to Visibility. Non-bool inputs, such as
 * DependencyProperty.UnsetValue while a binding is unresolved, are dropped before the check.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Basler.Pylon.Controls.WPF.Converters
{
    [ValueConversion(typeof(bool[]), typeof(bool))]
    public sealed class BoolConjunctionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, {true, UnsetValue, false} filters to {true, false} and gives false.
            var boolOpenedValues = values.OfType<bool>().ToList();
            // With no bool input at all, null is returned rather than true.
            if (!boolOpenedValues.Any())
            {
                return null;
            }
            var result = boolOpenedValues.All(x => x);

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    [ValueConversion(typeof(bool[]), typeof(Visibility))]
    public sealed class BoolConjunctionToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var boolOpenedValues = values.OfType<bool>().ToList();
            if (!boolOpenedValues.Any())
            {
                return null;
            }
            var result = boolOpenedValues.All(x => x);

            // False maps to Collapsed, so the element also gives up its layout space.
            return result ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Both converters are one-way; ConvertBack throws.
            throw new NotImplementedException();
        }
    }
}
