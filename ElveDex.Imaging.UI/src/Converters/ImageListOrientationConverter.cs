using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ElveDex.Imaging.UI.Converters
{
	/// <summary>
	/// Converts width and height values of ImageList control to Fluent.RibbonTabControlGroupByItem.Vertical property.
	/// </summary>
	public class ImageListOrientationConverter : IMultiValueConverter
	{
		/// <summary>
		/// Gets or sets horizontal value.
		/// </summary>
		public object HorizontalValue { get; set; }

		/// <summary>
		/// Gets or sets vertical value.
		/// </summary>
		public object VerticalValue { get; set; }

		/// <summary>
		/// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
		/// </summary>
		/// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding"/> produces.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty"/>.<see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding"/>.<see cref="F:System.Windows.Data.Binding.DoNothing"/> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> or the default value.
		/// </returns>
		/// <exception cref="T:System.InvalidOperationException">
		/// The binding is a one-time binding and <paramref name="values" /> has already been bound once.
		/// </exception>
		/// <exception cref="T:System.NotSupportedException">
		/// The return type is not supported.
		/// </exception>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// The first two bindings must supply width and height as boxed doubles, in that order,
			// or the casts throw.
			double width = (double)values[0];
			double height = (double)values[1];

			// A square area counts as vertical, for example 300 by 300 picks VerticalValue.
			object value = width <= height ? VerticalValue : HorizontalValue;

			if (value == null)
			{
				// A null cannot be assigned to a non-nullable value type, so UnsetValue lets the
				// binding fall back to its fallback or default value.
				if (targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null)
				{
					return DependencyProperty.UnsetValue;
				}
				return null;
			}

			// Values already of the target type are returned unchanged without any type converter.
			if (targetType.IsInstanceOfType(value))
			{
				return value;
			}

			// This lets XAML set the properties as strings, which are then converted to the target
			// type.
			var converter = TypeDescriptor.GetConverter(targetType);
			if (converter.CanConvertFrom(value.GetType()))
			{
				return converter.ConvertFrom(value);
			}

			// If no converter applies, the raw value is returned and WPF decides whether it fits.
			return value;
		}

		/// <summary>
		/// Converts a binding target value to the source binding values.
		/// </summary>
		/// <param name="value">The value that the binding target produces.</param>
		/// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// An array of values that have been converted from the target value back to the source values.
		/// </returns>
		/// <exception cref="System.NotImplementedException">This method is not implemented.</exception>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
