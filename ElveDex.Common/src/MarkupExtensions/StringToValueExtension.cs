/*
 * A XAML markup extension that turns a string into a value of a given type when the markup is
 * loaded.
 */
using System;
using System.ComponentModel;

namespace ElveDex.Common.MarkupExtensions
{
    public class StringToValueExtension : System.Windows.Markup.MarkupExtension
    {
        private readonly Type valueType;
        private readonly string value;

        public StringToValueExtension(Type valueType, string value)
        {
            if (valueType == null) throw new ArgumentNullException("valueType");
            this.value = value;
            this.valueType = valueType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Uses the TypeConverter registered for the type; a string it cannot convert makes the
            // converter throw.
            return TypeDescriptor.GetConverter(this.valueType).ConvertFromString(value);
        }
    }
}
