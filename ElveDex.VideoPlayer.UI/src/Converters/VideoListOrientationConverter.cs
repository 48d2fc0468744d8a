/*
 * Picks VerticalValue or HorizontalValue by comparing two doubles. It then adapts the chosen value
 * to the binding's target type: it returns the value as is, converts it through the type's
 * TypeConverter, or returns UnsetValue/null when no value is set.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ElveDex.VideoPlayer.UI.Converters
{
	public class VideoListOrientationConverter : IMultiValueConverter
	{
		public object HorizontalValue
		{
			get;
			set;
		}

		public object VerticalValue
		{
			get;
			set;
		}

		public object Convert (object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// values must hold two boxed doubles, the horizontal one first.
			double horizontalOffset = (double)values[0];
			double verticalOffset = (double)values[1];
			// Ties go to VerticalValue; for example, 0 and 0 selects VerticalValue.
			object result = horizontalOffset <= verticalOffset ? VerticalValue : HorizontalValue;

			if (result == null)
			{
				// A non-nullable value type cannot take null, so the binding gets UnsetValue
				// instead.
				return (targetType.IsValueType && Nullable.GetUnderlyingType (targetType) == null ? DependencyProperty.UnsetValue : null);
			}
			if (targetType.IsInstanceOfType (result))
			{
				return result;
			}

			TypeConverter converter = TypeDescriptor.GetConverter (targetType);
			if (converter.CanConvertFrom (result.GetType ()))
			{
				return converter.ConvertFrom (result);
			}

			return result;
		}

		public object[] ConvertBack (object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException ();
		}
	}
}
