/*
 * Maps a camera state to a text brush: blocked cameras are drawn gray, and all other states,
 * including unlisted ones, are drawn black. The brushes are the predefined WPF Brushes instances.
 */
namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using Common = Basler.Pylon.Controls.Common;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;

    public sealed class CameraStateToForegroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing requires the bound value to be a CameraState.
            var state = (Common.Cameras.CameraState)value;

            switch (state)
            {
                case Common.Cameras.CameraState.Available:
                    return Brushes.Black;
                case Common.Cameras.CameraState.Blocked:
                    return Brushes.Gray;
                case Common.Cameras.CameraState.Opened:
                    return Brushes.Black;
                default:
                    return Brushes.Black;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reverse conversion yields UnsetValue, so no value flows back to the source.
            return DependencyProperty.UnsetValue;
        }
    }
}
