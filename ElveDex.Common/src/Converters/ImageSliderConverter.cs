/*
 * Maps a zoom factor to a slider position around zero and back. Factors below 1 are spread out by
 * dividing their distance from 1 by 0.9, and factors above 1 are compressed by dividing by 7. An
 * optional integer string parameter scales the factor down before mapping and back up after the
 * inverse.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElveDex.Common.Converters
{
    public class ImageSliderConverter : IValueConverter
    {
        private const double koef1 = 0.9;

        private const double koef2 = 7.0;

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double)
            {
                double input = (double)value;
                int scaleFactor;


                if (parameter != null
                    && int.TryParse((string)parameter, out scaleFactor)
                    && scaleFactor != 0)
                {
                    // A zero scale factor is skipped here, so it never divides by zero; the
                    // parameter must be a string or the cast throws.
                    input /= scaleFactor;
                }

                if (input < 1.0)
                {
                    // Example: factor 0.5 gives (0.5 − 1) / 0.9 ≈ −0.56, and factor 8 gives 7 / 7
                    // = 1.
                    return (input - 1.0) / koef1;
                }

                return (input - 1.0) / koef2;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double)
            {
                double num = (double)value;
                double result;
                // Inverse of Convert: position 1 gives 1 + 7 = 8, and −0.56 gives back about 0.5.
                // With parameter "2" the result is doubled, undoing the earlier division.
                if (num < 0.0)
                {
                    result = 1.0 + num * koef1;
                }
                else
                {
                    result = 1.0 + num * koef2;
                }

                int scaleFactor;
                if (parameter != null
                    && int.TryParse((string)parameter, out scaleFactor))
                {
                    result *= scaleFactor;
                }

                return result;
            }
            return value;

        }

        #endregion
    }
}
