/*
 * Maps a camera state to a WPF font weight so that only opened cameras appear bold, while every
 * other state, including unlisted ones, stays normal.
 */
namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using Common = Basler.Pylon.Controls.Common;
    using System.Windows;
    using System.Windows.Data;

    public sealed class CameraStateToFontWeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a CameraState; anything else makes the unboxing cast throw.
            var state = (Common.Cameras.CameraState)value;

            switch (state)
            {
                case Common.Cameras.CameraState.Available:
                    return FontWeights.Normal;
                case Common.Cameras.CameraState.Blocked:
                    return FontWeights.Normal;
                case Common.Cameras.CameraState.Opened:
                    return FontWeights.Bold;
                default:
                    return FontWeights.Normal;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning UnsetValue makes WPF skip updating the source.
            return DependencyProperty.UnsetValue;
        }
    }
}
