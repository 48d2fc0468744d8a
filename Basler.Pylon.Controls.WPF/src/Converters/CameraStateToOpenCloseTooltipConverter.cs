/*
 * Chooses the tooltip text for a camera's open/close toggle from resource strings according to
 * camera state. Unlisted states get an empty string, and converting back yields UnsetValue.
 */
namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using Common = Basler.Pylon.Controls.Common;
    using System.Windows;
    using System.Windows.Data;

    public sealed class CameraStateToOpenCloseTooltipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var state = (Common.Cameras.CameraState)value;

            switch (state)
            {
                case Common.Cameras.CameraState.Available:
                    // Available uses the toggle-off text and Opened uses the toggle-on text.
                    // Blocked reuses the same blocked-state text as the camera tooltip converter.
                    return Common.Properties.Resources.ToggleOffToolTipText;
                case Common.Cameras.CameraState.Blocked:
                    return Common.Properties.Resources.BlockedStateToolTipText;
                case Common.Cameras.CameraState.Opened:
                    return Common.Properties.Resources.ToggleOnToolTipText;
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
