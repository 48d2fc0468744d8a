/*
 * Maps a CameraState to Visibility, showing the element in every state except Opened. The two
 * DataTemplate properties are settable, but Convert does not read them.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Basler.Pylon.Controls.Common.Cameras;

namespace Basler.Pylon.Controls.WPF.Converters
{
    class CameraNotOpenedStateToVisibilityConverter : IValueConverter
    {
        public DataTemplate CameraOpenedDataTemplate { get; set; }

		public DataTemplate CameraClosedDataTemplate { get; set; }

		public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
		{
			// The direct cast throws if the bound value is null or not a CameraState.
			var state = (CameraState)value;
			if (state == CameraState.Opened)
			{
				return Visibility.Collapsed;
			}
			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, Object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
    }
}
