/*
 * Maps a pin button position to a Grid row or column span, with the converter parameter naming
 * which definition type is being asked for.
 */
namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Primitives;

    /// <summary>
    /// A converter to convert position type to grid span.
    /// </summary>
    public class PinPositionToSpanConverter : IValueConverter
    {
        /// <summary>
        /// Converts position type to grid span.
        /// </summary>
        /// <param name="value">Position type.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Definition type.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Span value.</returns>
        public object Convert(
            object value, 
            Type targetType, 
            object parameter, 
            CultureInfo culture)
        {
            // A value that is not a PositionPinButton makes this cast throw.
            var buttonPosition = (PositionPinButton)value;

            // The parameter must be a non-null Type such as typeof(RowDefinition); a null
            // parameter throws here.
            bool isRowDefinition = parameter.Equals(typeof(RowDefinition));
            bool isColumnDefinition = parameter.Equals(typeof(ColumnDefinition));

            // Left and Right give mirrored spans: Left gives row span 1 and column span 2, Right
            // gives row span 2 and column span 1. For example, Right with typeof(ColumnDefinition)
            // returns 1.
            if (buttonPosition == PositionPinButton.Left)
            {
                if (isRowDefinition)
                {
                    return 1;
                }
            }

            if (buttonPosition == PositionPinButton.Right)
            {
                if (isRowDefinition)
                {
                    return 2;
                }
            }

            if (buttonPosition == PositionPinButton.Left)
            {
                if (isColumnDefinition)
                {
                    return 2;
                }
            }

            if (buttonPosition == PositionPinButton.Right)
            {
                if (isColumnDefinition)
                {
                    return 1;
                }
            }
            // Reached for any other position or parameter; null lets the binding fall back.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
