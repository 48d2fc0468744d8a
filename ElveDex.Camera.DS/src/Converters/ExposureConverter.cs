/*
 * Converts between an integer exposure step and a value scaled by the binding parameter, each step
 * doubling or halving it.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElveDex.Camera.DS.Converters {
    public class ExposureConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            int flvalue = (int)value;
            double coefficient = (flvalue < 0)
                ? 1.0 / Math.Pow(2, Math.Abs(flvalue))
                : Math.Pow(2, flvalue);
            return coefficient * (double)parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            double flvalue = (double)(value ?? 1.0) / (double)parameter;
            // With parameter 10.0, step -2 gives 0.25 * 10 = 2.5, and 2.5 maps back to
            // -round(log2(4)) = -2; null reads as 1.0.
            return flvalue >= 1
                ? (int)Math.Round(Math.Log(+flvalue, 2))
                : (int)(-Math.Round(Math.Log(1.0 / flvalue, 2)));
        }
    }
}
