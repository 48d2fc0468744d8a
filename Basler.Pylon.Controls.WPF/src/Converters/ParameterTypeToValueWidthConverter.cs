/*
 * Gives the value-column width for a parameter type: 80 for integer, enumeration and float
 * parameters, and NaN for every other type, which for a FrameworkElement Width means automatic
 * sizing.
 */
namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using Basler.Pylon.Controls.Common.ParameterPropertyEnums;

    /// <summary>
    /// The parameter type to value width converter.
    /// </summary>
    [ValueConversion(typeof(ParameterType), typeof(double))]
    public sealed class ParameterTypeToValueWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-ParameterType value throws on this cast.
            var parameterType = (ParameterType)value;
            switch (parameterType)
            {
                case ParameterType.Integer:
                    return 80d;
                case ParameterType.Enumeration:
                    return 80d;
                case ParameterType.Float:
                    return 80d;
                default:
                    {
                        return double.NaN;
                    }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; a two-way binding throws here on write-back.
            throw new NotImplementedException();
        }
    }
}
