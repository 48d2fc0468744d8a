/*
 * Maps a gamma value to a slider position and back, piecewise linearly so that gamma 1 sits at
 * slider 0. Gamma below 1 is divided by 0.99 and gamma from 1 upward by 8.99, giving a slider
 * range of -1 to 1 for gamma 0.01 to 9.99.
 */
using System;
using System.Windows.Data;

namespace ElveDex.Imaging.Filtering.Wrappers.Converters
{
    public class GammaSliderConverter : IValueConverter
    {
        private const double koef = 10;
        private const double koefOffset = koef / 1000;

        public object Convert(object value, Type targetType, object parameter,
                         System.Globalization.CultureInfo culture)
        {
            if (value is double)
            {
                var val = (double)value;

                // Example: gamma 0.01 gives (0.01 - 1) / 0.99 = -1, and gamma 9.99 below gives
                // 8.99 / 8.99 = 1.
                if (val < 1)
                    return (val - 1) / 0.99;

                return (val - 1) / 8.99;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value is double)
            {
                var val = (double)value;
                // Inverse of Convert: slider -1 gives 1 - 0.99 = 0.01, and slider 0.5 gives 1 +
                // 4.495 = 5.495. Non-double values pass through unchanged.
                if (val < 0)
                    return 1 + val * 0.99;
                return 1 + val * 8.99;
            }
            return value;
        }
    }
}
