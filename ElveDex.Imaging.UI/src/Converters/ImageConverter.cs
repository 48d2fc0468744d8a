namespace ElveDex.Imaging.UI.Converters
{
    using System;
    using System.Collections.Concurrent;
    using System.Globalization;

    using ElveDex.Imaging.Models;

    /// <summary>
    /// Converts a measurement model to source of his icon image.
    /// </summary>
    public class ImageConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Converts a value to source of his icon image.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The value is expected to be a measurement model type itself, not an instance; an
            // instance fails this cast and yields null.
            var targetValue = value as Type;
            if (targetValue != null)
            {
	            // Comparison is by exact type, so a subclass of a listed model gets no icon; add a
	            // new measurement kind here together with its png under Resources/Images16.
	            if (targetValue == typeof(AngleMeasurementModel))
		            return "pack://application:,,,/ElveDex.Imaging.UI;component/Resources/Images16/AngleMeasurementIcon_16.png";
	            // This type uses the CircleR icon, unlike the D and T circle types that follow.
	            if (targetValue == typeof(CircleMeasurementModel))
		            return "pack://application:,,,/ElveDex.Imaging.UI;component/Resources/Images16/CircleRMeasurementIcon_16.png";
	            if (targetValue == typeof(CircleDMeasurementModel))
		            return "pack://application:,,,/ElveDex.Imaging.UI;component/Resources/Images16/CircleDMeasurementIcon_16.png";
	            if (targetValue == typeof(CircleTMeasurementModel))
		            return "pack://application:,,,/ElveDex.Imaging.UI;component/Resources/Images16/CircleTMeasurementIcon_16.png";
	            if (targetValue == typeof(EllipseMeasurementModel))
		            return "pack://application:,,,/ElveDex.Imaging.UI;component/Resources/Images16/EllipseMeasurementIcon_16.png";
	            if (targetValue == typeof(LineMeasurementModel))
		            return "pack://application:,,,/ElveDex.Imaging.UI;component/Resources/Images16/LineMeasurementIcon_16.png";
	            if (targetValue == typeof(ParallelMeasurementModel))
		            return "pack://application:,,,/ElveDex.Imaging.UI;component/Resources/Images16/ParallelMeasurementIcon_16.png";
	            if (targetValue == typeof(PolygonMeasurementModel))
		            return "pack://application:,,,/ElveDex.Imaging.UI;component/Resources/Images16/PolygonMeasurementIcon_16.png";
	            if (targetValue == typeof(RectangleMeasurementModel))
		            return "pack://application:,,,/ElveDex.Imaging.UI;component/Resources/Images16/RectangleMeasurementIcon_16.png";
	            if (targetValue == typeof(PolylineMeasurementModel))
		            return "pack://application:,,,/ElveDex.Imaging.UI;component/Resources/Images16/PolylineMeasurementIcon_16.png";
	            if (targetValue == typeof(LinearAngleMeasurementModel))
		            return "pack://application:,,,/ElveDex.Imaging.UI;component/Resources/Images16/LinearAngleMeasurementIcon_16.png";
            }

            // Null here means no icon for unknown types and for null input.
            return null;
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
        /// <exception cref="System.NotImplementedException">The method is not implemented.</exception>
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way; a two-way binding through this converter throws.
            throw new NotImplementedException();
        }
    }
}
