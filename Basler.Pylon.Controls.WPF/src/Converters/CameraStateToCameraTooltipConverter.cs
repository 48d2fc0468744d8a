/*
 * Builds a two-line tooltip for a camera in a WPF multi-binding. The first line is the camera's
 * display name and the second is a resource text chosen by its state. Only the first bound value
 * is read, and converting back throws NotSupportedException.
 */
namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using Common = Basler.Pylon.Controls.Common;
    using System.Windows.Data;

    public sealed class CameraStateToCameraTooltipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var tooltipFormat = "{0}" + Environment.NewLine + "{1}";
            // The first value must be a CameraModel, or the cast throws; any further bound values
            // are ignored.
            var cameraModel = (CameraModel)values[0];

            switch (cameraModel.CameraState)
            {
                case Common.Cameras.CameraState.Available:
                    return string.Format(tooltipFormat, cameraModel.DisplayName, Common.Properties.Resources.DoubleClickToOpenCamera);
                case Common.Cameras.CameraState.Blocked:
                    return string.Format(tooltipFormat, cameraModel.DisplayName, Common.Properties.Resources.BlockedStateToolTipText);
                case Common.Cameras.CameraState.Opened:
                    return string.Format(tooltipFormat, cameraModel.DisplayName, Common.Properties.Resources.OpenStateToolTipText);
                case Common.Cameras.CameraState.Unknown:
                    return string.Format(tooltipFormat, cameraModel.DisplayName, Common.Properties.Resources.UnknownStateToolTipText);
                // A state with no case gets an empty tooltip, not the name alone.
                default:
                    return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
