/*
 * Formats a calibration model as display text: its name, then the coefficient and length unit per
 * pixel in brackets. Any other value comes back as its plain string. The unit text comes from a
 * shared EnumDescriptionConverter called with no parameter, so it takes that converter's
 * localized-description path for a single enum.
 */
using System;
using System.Globalization;
using System.Text;
using Catel;
using Catel.MVVM.Converters;
using Catel.Windows;
using ElveDex.Common.Models;

namespace ElveDex.Common.Converters
{
    public class CalibrationToStringConverter : IValueConverter
    {
        private static readonly EnumDescriptionConverter EnumDescriptionConverter = new EnumDescriptionConverter();
        
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var calibration = value as CalibrationModel;
            if (calibration == null)
            {
                // Non-calibration input, including null, still yields a string; null formats as an
                // empty string.
                return string.Format("{0}", value);
            }

            var format = parameter as string;
            if (format == null)
            {
                format = "#.00";
            }

            StringBuilder result = new StringBuilder();
            
            if (!string.IsNullOrEmpty(calibration.Name))
            {
                result.Append(calibration.Name);
                result.Append(" ");
            }

            result.Append("[");
            // The parameter is a custom numeric format spliced into a composite item. With the
            // default "#.00", a coefficient of 0.5 prints as ".50", so a calibration named Cal
            // gives "Cal [.50 <unit> / Pixel ]".
            result.AppendFormat("{0:" + format + "}",calibration.Coefficient);
            object unit = EnumDescriptionConverter.Convert(calibration.Unit, typeof(LengthUnit), null, CultureInfo.CurrentUICulture);
            result.Append(" ");
            result.Append(unit);

            result.Append(" / Pixel ");
            result.Append("]");
            return result.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
