/*
 * A multi-value converter that picks a modifier template. values[0] holds the parameter's value
 * representation, and an optional values[1] holds a read-only flag. Any unset input yields the
 * default disabled template. A read-only parameter gets a disabled variant. Otherwise Linear and
 * Logarithmic representations get the slider template, Boolean gets the boolean template, and
 * anything else gets the default template. Conversion is one-way.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Basler.Pylon.Controls.Common.ParameterPropertyEnums;

namespace Basler.Pylon.Controls.WPF.Converters
{
  internal class ParameterModifierTemplateSelector : IMultiValueConverter
  {
    public DataTemplate SliderModifierDataTemplate { get; set; }

    public DataTemplate BooleanModifierDataTemplate { get; set; }

    public DataTemplate DefaultDataTemplate { get; set; }

    public DataTemplate BooleanDisabledDataTemplate { get; set; }

    public DataTemplate DefaultDisabledDataTemplate { get; set; }

    #region Implementation of IMultiValueConverter

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Checking for UnsetValue before the casts below keeps them from throwing when any binding
      // supplies UnsetValue.
      if (values.Contains(DependencyProperty.UnsetValue))
      {
        return DefaultDisabledDataTemplate;
      }

      // values[0] must be a ParameterValueRepresentation and values[1], if present, a bool, or the
      // casts throw.
      var modifierType = (ParameterValueRepresentation)values[0];

      // With a single bound value the read-only check is skipped and the parameter is treated as
      // writable.
      if (values.Length > 1)
      {
        bool isReadonly = (bool)values[1];

        if (isReadonly)
        {
          return modifierType == ParameterValueRepresentation.Boolean
            ? BooleanDisabledDataTemplate
            : DefaultDisabledDataTemplate;
        }
      }
      
      // Example: Logarithmic with read-only false gives SliderModifierDataTemplate, and Boolean
      // with read-only true gives BooleanDisabledDataTemplate.
      switch (modifierType)
      {
        case ParameterValueRepresentation.Linear:
        case ParameterValueRepresentation.Logarithmic:
          return SliderModifierDataTemplate;
        case ParameterValueRepresentation.Boolean:
          return BooleanModifierDataTemplate;
        default:
          return DefaultDataTemplate;
      }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
