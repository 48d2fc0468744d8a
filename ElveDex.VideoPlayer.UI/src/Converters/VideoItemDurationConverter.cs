/*
 * Formats a nullable TimeSpan for display: "--:--" when no duration is given, "m:ss" under an
 * hour, "h:mm:ss" otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElveDex.VideoPlayer.UI.Converters
{
	public class VideoItemDurationConverter : IValueConverter
	{
		public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
		{
			TimeSpan? duration = value as TimeSpan?;

			if (!duration.HasValue)
			{
				return "--:--";
			}

			// TotalHours is truncated and folds whole days into hours. For example, 65 min 9 s
			// gives "1:05:09", 26 h gives "26:00:00", and 4 min 7 s gives "4:07".
			int hours = (int)duration.Value.TotalHours;
			int minutes = duration.Value.Minutes;
			int seconds = duration.Value.Seconds;

			return string.Format ((hours > 0 ? "{0:D1}:{1:D2}:{2:D2}" : "{0:D1}:{1:D2}"), (hours > 0 ? new object[] { hours, minutes, seconds } : new object[] { minutes, seconds }));
		}

		public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException ();
		}
	}
}
