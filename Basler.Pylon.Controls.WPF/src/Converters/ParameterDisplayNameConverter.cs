/*
 * Builds a lower-case label for a parameter from a multi-binding of model, display name and unit,
 * appending the unit in brackets. A non-empty display name wins over the model's Name, and with
 * neither the result is empty.
 */
namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    /// <summary>
    /// Parameter display name converter.
    /// Inputs: BaseParameterModel, unit.
    /// </summary>
    public sealed class ParameterDisplayNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object param, CultureInfo culture)
        {
            // ElementAtOrDefault lets a binding with only two values yield a null unit, which
            // appends nothing.
            var unit = values.ElementAtOrDefault((int)ValueIndexes.Unit) as string;
            if (!string.IsNullOrWhiteSpace(unit))
            {
                // "ms" becomes " [ms]"; a whitespace-only unit is appended unchanged.
                unit = " [" + unit + "]";
            }

            // the order is inverted for having consistance between initialization state (Unit bound to parameter) and normal execution state
            var displayName = values[(int)ValueIndexes.DisplayName] as string;
            
            if (!string.IsNullOrEmpty(displayName))
            {
                return displayName.ToLowerInvariant() + unit;
            }

            var parameter = values[(int)ValueIndexes.Parameter] as BaseParameterModel;

            if (parameter == null)
            {
                return string.Empty;
            }

            return parameter.Name.ToLowerInvariant() + unit;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Positions of the bound values, so the MultiBinding must list them in this order.
        /// </summary>
        private enum ValueIndexes
        {
            Parameter = 0,
            DisplayName = 1,
            Unit = 2
        }
    }
}
