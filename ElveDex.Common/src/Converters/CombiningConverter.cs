using System;
using System.Globalization;
using System.Windows.Data;

namespace ElveDex.Common.Converters
{
    /// <summary>Converter that combines two converters.</summary>
    public class CombiningConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Both converters must be set before the first conversion.
        /// </summary>
        public IValueConverter Converter1 { get; set; }
        public IValueConverter Converter2 { get; set; }

        /// <summary>Converts a value.</summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converter1 runs first and its result feeds Converter2. Both receive the same
            // targetType, parameter and culture, so the parameter has to suit both.
            object intermed = Converter1.Convert(value, targetType, parameter, culture);
            return Converter2.Convert(intermed, targetType, parameter, culture);
        }

        /// <summary>Converts a value.</summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
