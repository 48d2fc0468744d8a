/*
 * Picks the step size for a gamma up-down control: 0.01 for gamma up to 1 and 0.1 above it;
 * converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace ElveDex.Imaging.Filtering.Wrappers.Converters
{
    public class GammaDoubleUpDownIntervalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value is double)
            {
                // Exactly 1 is not above 1, so it gets the finer 0.01 step; 2.5 gets 0.1.
                return (double)value > 1 ? 0.1 : 0.01;
            }

            // Null or non-double input gets the coarse step.
            return 0.1;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
