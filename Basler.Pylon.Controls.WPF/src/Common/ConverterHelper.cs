using System;
using System.Reflection;
using System.Windows;
using System.ComponentModel;

namespace Basler.Pylon.Controls.WPF.Common
{
    /// <summary>
    /// Helper class for Typeconverters
    /// </summary>
    public static class ConverterHelper
    {
        /// <summary>
        /// Converts value into the required type
        /// </summary>
        /// <param name="value">source</param>
        /// <param name="type">target</param>
        /// <returns>converted value</returns>
        public static object ConvertToType(object value, Type type)
        {
            // Null input returns null even when type is a value type such as int.
            if (value == null)
            {
                return null;
            }

            // value is of target type already
            if (type.IsAssignableFrom(value.GetType()))
            {
                return value;
            }

            // Null when the attribute names a type that is not a TypeConverter.
            TypeConverter converter = GetTypeConverter(type);
            if (converter != null && converter.CanConvertFrom(value.GetType()))
            {
                // Exceptions thrown by ConvertFrom, such as for text that does not parse, reach
                // the caller unhandled.
                value = converter.ConvertFrom(value);
                return value;
            }

            // A failed conversion also returns null, so the result alone cannot tell it from null
            // input.
            return null;
        }

        /// <summary>
        /// Gets a type converter for the provided type
        /// </summary>
        /// <param name="type">targetType</param>
        /// 
        /// <returns>TypeConverter for this type or DefaultTypeConverter</returns>
        public static TypeConverter GetTypeConverter(Type type)
        {
            // try to retrieve an explicit type
            var typeConverter = Attribute.GetCustomAttribute(type, typeof(TypeConverterAttribute), false) as TypeConverterAttribute;
            // Only an attribute declared on the type itself counts, since inherit is false.
            if (typeConverter != null)
            {
                try
                {
                    // An unresolvable name gives null; creation failures are swallowed; both fall
                    // back below.
                    Type typeConv = Type.GetType(typeConverter.ConverterTypeName, false);
                    if (typeConv != null)
                    {
                        return Activator.CreateInstance(typeConv) as TypeConverter;
                    }
                }
                catch
                {
                }
            }
            // since most target value (Text) properties are rendered into strings,
            // we better use a converter that does a ConvertFrom(string) by default
            return new ConvertFromStringConverter(type);
        }
    }
}
