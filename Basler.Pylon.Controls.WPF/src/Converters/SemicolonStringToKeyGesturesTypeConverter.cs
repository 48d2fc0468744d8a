/*
 * Parses a semicolon-separated string into a List<KeyGesture>, trimming each part and handing it
 * to one shared WPF KeyGestureConverter. Input that is not a string goes to the base
 * TypeConverter.
 */
namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Input;

    /// <summary>
    /// Converts a string of key gestures separated by semicolons, e.g. "Enter;Ctrl+O", to a list of
    /// key gestures.
    /// </summary>
    public sealed class SemicolonStringToKeyGesturesTypeConverter : TypeConverter
    {
        private static readonly KeyGestureConverter KeyGestureConverter = new KeyGestureConverter();

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            var gestures = new List<KeyGesture>();
            // RemoveEmptyEntries drops empty parts, so "Enter;;Ctrl+O;" yields two gestures and an
            // empty string yields an empty list. A part made only of spaces is not removed and
            // reaches the converter as an empty string once trimmed.
            foreach (var part in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each part is converted with the context and culture this converter received.
                gestures.Add((KeyGesture)KeyGestureConverter.ConvertFrom(context, culture, part.Trim()));
            }

            return gestures;
        }
    }
}
