/*
 * Picks an icon for a camera state from four settable image properties. A property left unset
 * returns null, so the bound image shows nothing for that state.
 */
namespace Basler.Pylon.Controls.WPF.Converters
{
    using Basler.Pylon.Controls.Common.Cameras;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;

    public sealed class CameraStateToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Convert returns each of these four properties directly for its matching state.
        /// </summary>
        public ImageSource BlockedState { get; set; }
        public ImageSource OpenedState { get; set; }
        public ImageSource AvailableState { get; set; }
        public ImageSource UnknownState { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing requires the bound value to be a CameraState.
            var state = (CameraState)value;

            switch (state)
            {
                case CameraState.Opened:
                    return OpenedState;
                case CameraState.Available:
                    return AvailableState;
                case CameraState.Blocked:
                    return BlockedState;
                default:
                    // Unknown and any other unlisted state share the UnknownState image.
                    return UnknownState;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
