/*
 * Converts a TextBlock into a height of two lines of its text, measured with the block's own font
 * family, style, weight, stretch and size, so a binding can cap the block at two rows.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Basler.Pylon.Controls.WPF.Converters
{
    class CalculateTwoRowsMaxHeightForTextBlock : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var textBlock = value as TextBlock;
            if (textBlock == null)
            {
                // Any non-TextBlock input yields UnsetValue, so the binding falls back to its
                // default.
                return DependencyProperty.UnsetValue;
            }

            var text = textBlock.Text;
            if (string.IsNullOrEmpty(text))
            {
                // Empty text is replaced by a short sample so the measurement still returns one
                // line's height.
                text = "Ay";
            }
            var typeFace = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            var formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                typeFace, textBlock.FontSize, Brushes.Black);
            // For example, a measured line height of 16 gives 32.
            return formattedText.Height * 2;
        }

        public object ConvertBack(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
