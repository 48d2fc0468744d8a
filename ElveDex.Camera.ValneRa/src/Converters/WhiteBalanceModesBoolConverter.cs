/*
 * Converts between a white balance mode and a bool for data binding, where true means Auto.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElveDex.Camera.ValneRa.Converters
{
    public class WhiteBalanceModesBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (CCI.WhiteBalanceModes)value == CCI.WhiteBalanceModes.Auto;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True casts to 1, which is Auto, and false casts to 0, which is Manual. So ROI
            // converts to false and comes back as Manual.
            return (CCI.WhiteBalanceModes)((bool)value ? 1 : 0);
        }
    }
}
