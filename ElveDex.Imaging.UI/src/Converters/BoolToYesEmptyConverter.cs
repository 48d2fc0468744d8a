using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Catel.IoC;
using Catel.Services;

using WPFLocalizeExtension.Engine;

namespace ElveDex.Imaging.UI.Converters
{
	/// <summary>
	/// Converter that converts bool values into Yes, No and Empty values depending on a bool value.
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	public class BoolToYesEmptyConverter : System.Windows.Data.IValueConverter
	{
		#region Static members
		/// <summary>
		/// Stores the localized values for conversion.
		/// </summary>
		private static readonly Dictionary<bool, string> LocalizedValues;

		/// <summary>
		/// Initializes static members of the <see cref="BoolToYesEmptyConverter"/> class.
		/// </summary>
		static BoolToYesEmptyConverter()
		{
			// The strings are read once per process when the type is first used, so a later change
			// of UI language is not reflected here.
			ILanguageService LanguageService = ServiceLocator.Default.ResolveType<ILanguageService>();
			// False maps to an empty string, so a false value shows as a blank cell rather than a
			// "No" text.
			LocalizedValues = new Dictionary<bool, string>() { { false, string.Empty }, { true, LanguageService.GetString("ElveDex.Imaging.UI:ManageCalibrationView:BoolTrueYes") } };		}
		#endregion
		#region Methods
		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value produced by the binding destination.</param>
		/// <param name="targetType">The type of the binding destination property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value passes through as null instead of failing the cast to bool below.
			if (value == null)
				return null;
			return LocalizedValues[(bool)value];
		}

		/// <summary>
		/// Converts a value back.
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Single throws unless exactly one stored string equals the value, so any text other
			// than the localized yes or the empty string fails here.
			return LocalizedValues.Single(x => x.Value.Equals(value)).Key;
		}
		#endregion
	}
}
