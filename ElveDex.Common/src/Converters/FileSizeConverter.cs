/*
 * Formats a byte count as text in B, KB, MB or GB, picking the unit from the base-2 logarithm of
 * the size.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElveDex.Common.Converters
{
    public class FileSizeConverter : IValueConverter
    {
        #region Constants

        // Byte multipliers
        private const int KB = 1024;
        private const int MB = KB * KB;
        private const int GB = KB * KB * KB;

        #endregion //Constants
        
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed long or long? matches; other numeric types such as int give null here,
            // and the converter then returns null.
            var bytes = value as long?;
            
            if (bytes == null)
            {
                return null;
            }

            double size = bytes.Value;

            // Example: 1536 bytes gives log2 ≈ 10.58, so the KB branch prints 1536 / 1024 as "1.5
            // KB". Zero gives negative infinity and prints "0 B".
            var p = Math.Log(size, 2);

            if (p < 10)
            {
                return size.ToString("F0") + " B";
            }
            if (p < 20)
            {
                return (size / KB).ToString("F1") + " KB";
            }
            if (p < 30)
            {
                return (size / MB).ToString("F1") + " MB";
            }

            return (size / GB).ToString("F1") + "GB";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
