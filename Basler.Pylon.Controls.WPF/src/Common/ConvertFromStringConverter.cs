/*
 * Turns strings from XAML or a designer into values of the type given to the constructor.
 * ConvertFrom hands back the text as is for string or object, parses enum names, and converts any
 * other type with Convert.ChangeType, using the supplied culture or, when none is given, the
 * invariant culture. Input that is not a string goes to the base TypeConverter.
 */
namespace Basler.Pylon.Controls.WPF.Common
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// Converts a string to the given type, for types without a type converter of their own.
    /// </summary>
    public sealed class ConvertFromStringConverter : TypeConverter
    {
        private readonly Type type;

        public ConvertFromStringConverter(Type type)
        {
            this.type = type;
        }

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

            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }

            if (type.IsEnum)
            {
                // Enum.Parse here is case-sensitive and accepts comma-separated flag names, e.g.
                // "A, B".
                return Enum.Parse(type, text);
            }

            return Convert.ChangeType(text, type, culture ?? CultureInfo.InvariantCulture);
        }
    }
}
