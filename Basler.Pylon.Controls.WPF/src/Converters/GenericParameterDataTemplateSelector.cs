/*
 * Works as a converter that picks a template: it returns GenericParameterDataTemplate when the
 * bound value is an EmptyParameter, and null for anything else, including a null value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF.Converters
{
    public class GenericParameterDataTemplateSelector : IValueConverter
    {
        public DataTemplate GenericParameterDataTemplate { get; set; }

        public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var emptyParameter = value as EmptyParameter;
            // A null result leaves the consuming template property unset, so nothing is shown for
            // ordinary parameters.
            if (emptyParameter == null)
            {
                return null;
            }
            return GenericParameterDataTemplate;
        }

	    public object ConvertBack(object value, Type targetType, Object parameter, CultureInfo culture)
	    {
            throw new NotImplementedException();
	    }
    }
}
