/*
 * A value converter that picks one of three settable DataTemplates for a parameter, based on its
 * parameter type. Integer parameters whose value representation is Boolean get the boolean
 * template, and other integers get the generic one. Boolean parameters get the boolean template,
 * Command parameters the command template, and every other type the generic template. Conversion
 * is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Basler.Pylon.Controls.Common.Parameters;
using Basler.Pylon.Controls.Common.ParameterPropertyEnums;

namespace Basler.Pylon.Controls.WPF.Converters
{
  public class GenericParameterValueDataTemplateSelector : IValueConverter
  {
    public DataTemplate ParameterBooleanDataTemplate { get; set; }

    public DataTemplate ParameterCommandDataTemplate { get; set; }

    public DataTemplate ParameterGenericDataTemplate { get; set; }

    #region IValueConverter

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Any value that is not an EmptyParameter, including null, yields null, so no template is
      // chosen.
      var par = value as EmptyParameter;
      if (par == null)
      {
        return null;
      }

      ParameterType type = par.GetParameterType();

      switch (type)
      {
        case ParameterType.Integer:
          {
            // Example: an Integer parameter reporting ParameterValueRepresentation.Boolean gets
            // ParameterBooleanDataTemplate, the same as a true Boolean parameter.
            ParameterValueRepresentation representation = par.GetParameterValueRepresentation();

            return representation == ParameterValueRepresentation.Boolean
              ? ParameterBooleanDataTemplate
              : ParameterGenericDataTemplate;
          }
        case ParameterType.Boolean:
          return ParameterBooleanDataTemplate;
        case ParameterType.Command:
          return ParameterCommandDataTemplate;
        default:
          return ParameterGenericDataTemplate;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
