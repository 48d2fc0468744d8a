using System;

namespace Basler.Pylon.Controls.Common.Parameters
{
  using Basler.Pylon.Controls.Common.ParameterPropertyEnums;

  /// <summary>
  /// Extensions methods for the IParameter interface.
  /// </summary>
  public static class ParameterExtension
  {
    /// <summary>
    /// Gets the parameter type as enum.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <returns>
    /// The 'ParameterType' of this <see cref="IParameter"/>.
    /// </returns>
    public static ParameterType GetParameterType(this IParameter parameter)
    {
      // The checks run in a fixed order and the first matching interface wins, so a parameter
      // implementing several of these interfaces is classified by the earliest one; reordering
      // changes the result for such parameters.
      if (parameter is IBooleanParameter)
      {
        return ParameterType.Boolean;
      }

      if (parameter is IStringParameter)
      {
        return ParameterType.StringNode;
      }

      if (parameter is ICommandParameter)
      {
        return ParameterType.Command;
      }

      if (parameter is IIntegerParameter)
      {
        return ParameterType.Integer;
      }

      if (parameter is IFloatParameter)
      {
        return ParameterType.Float;
      }

      if (parameter is IEnumParameter)
      {
        return ParameterType.Enumeration;
      }

      // An empty parameter carries its own type, which is used only when none of the concrete
      // interfaces matched.
      var emptyParameter = parameter as IEmptyParameter;

      if (emptyParameter != null)
      {
        return emptyParameter.ParameterType;
      }

      // Anything else maps to Unknown, which the tree builder treats as an unsupported leaf and
      // drops.
      return ParameterType.Unknown;
    }

    /// <summary>
    /// Gets the parameter value representation.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <returns>
    /// The parameter value representation.
    /// </returns>
    public static ParameterValueRepresentation GetParameterValueRepresentation(this IParameter parameter)
    {
      ParameterValueRepresentation valueRepresentation = ParameterValueRepresentation.Undefined;

      // An advanced Representation property takes precedence over the value held by an empty
      // parameter; the empty parameter's value is used only when that property is absent.
      if (parameter.Advanced != null && parameter.Advanced.ContainsProperty(AdvancedParameterAccessKey.Representation))
      {
        string value = parameter.Advanced.GetProperty(AdvancedParameterAccessKey.Representation);
        // An unrecognized representation string throws rather than falling back to Undefined.
        valueRepresentation = ConvertToValueRepresentation(value);
      }
      else
      {
        var emptyParameter = parameter as IEmptyParameter;
        if (emptyParameter != null)
        {
          valueRepresentation = emptyParameter.ValueRepresentation;
        }
      }

      return valueRepresentation;
    }

    /// <summary>
    /// Gets the display name.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <returns>
    /// The display name.
    /// </returns>
    public static string GetDisplayName(this IParameter parameter)
    {
      // A missing Advanced object or missing DisplayName property yields an empty string, never
      // null.
      if (parameter.Advanced != null && parameter.Advanced.ContainsProperty(AdvancedParameterAccessKey.DisplayName))
      {
        return parameter.Advanced.GetProperty(AdvancedParameterAccessKey.DisplayName);
      }

      return string.Empty;
    }

    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <returns>
    /// The description.
    /// </returns>
    public static string GetDescription(this IParameter parameter)
    {
      if (parameter.Advanced != null && parameter.Advanced.ContainsProperty(AdvancedParameterAccessKey.Description))
      {
        return parameter.Advanced.GetProperty(AdvancedParameterAccessKey.Description);
      }

      return string.Empty;
    }

    /// <summary>
    /// Gets the visibility.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <returns>
    /// The visibility.
    /// </returns>
    public static ParameterVisibility GetVisibility(this IParameter parameter)
    {
      // A missing property yields Undefined, which the tree builder treats as not visible; a
      // present but unrecognized value throws.
      if (parameter.Advanced != null && parameter.Advanced.ContainsProperty(AdvancedParameterAccessKey.Visibility))
      {
        return ConvertToVisibility(parameter.Advanced.GetProperty(AdvancedParameterAccessKey.Visibility));
      }

      return ParameterVisibility.Undefined;
    }

    /// <summary>
    /// Gets the access mode.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <returns>
    /// The access mode.
    /// </returns>
    public static ParameterAccessMode GetAccessMode(this IParameter parameter)
    {
      // An unrecognized access mode string throws, while a missing property returns Undefined.
      if (parameter.Advanced != null && parameter.Advanced.ContainsProperty(AdvancedParameterAccessKey.AccessMode))
      {
        string value = parameter.Advanced.GetProperty(AdvancedParameterAccessKey.AccessMode);
        return ConvertToAccessMode(value);
      }

      return ParameterAccessMode.Undefined;
    }

    /// <summary>
    /// Converts from AccessMode.
    /// </summary>
    /// <param name="mode">
    /// The mode.
    /// </param>
    /// <returns>
    /// The access mode as string.
    /// </returns>
    public static string ConvertFromAccessMode(ParameterAccessMode mode)
    {
      switch (mode)
      {
        case ParameterAccessMode.NotImplemented:
          return "NI";
        case ParameterAccessMode.NotAvailable:
          return "NA";
        case ParameterAccessMode.WriteOnly:
          return "WO";
        case ParameterAccessMode.ReadOnly:
          return "RO";
        case ParameterAccessMode.ReadWrite:
          return "RW";
        case ParameterAccessMode.Undefined:
          // This text must match the case in ConvertToAccessMode exactly, including its spelling,
          // so the two methods round-trip.
          return "_UndefinedAccesMode";
        default:
          // Reached only for enum values outside the listed members, for example an integer cast
          // to the enum.
          throw new Exception("Not specified access mode");
      }
    }

    /// <summary>
    /// Converts from value representation.
    /// </summary>
    /// <param name="representation">
    /// The representation.
    /// </param>
    /// <returns>
    /// The representation as string.
    /// </returns>
    public static string ConvertFromValueRepresentation(ParameterValueRepresentation representation)
    {
      switch (representation)
      {
        case ParameterValueRepresentation.Linear:
          return "Linear";
        case ParameterValueRepresentation.Logarithmic:
          return "Logarithmic";
        case ParameterValueRepresentation.Boolean:
          return "Boolean";
        case ParameterValueRepresentation.PureNumber:
          return "PureNumber";
        case ParameterValueRepresentation.HexNumber:
          return "HexNumber";
        case ParameterValueRepresentation.Undefined:
          // Must match the Undefined case in ConvertToValueRepresentation so a converted value
          // reads back unchanged.
          return "_UndefinedRepresentation";
        default:
          throw new Exception("Not specified parameter value representation");
      }
    }

    /// <summary>
    /// Converts access mode value from string.
    /// </summary>
    /// <param name="mode">
    /// The mode.
    /// </param>
    /// <returns>
    /// The access mode as enum.
    /// </returns>
    public static ParameterAccessMode ConvertToAccessMode(string mode)
    {
      // Matching is exact and case-sensitive; null, empty or lower-case input falls to the default
      // case and throws.
      switch (mode)
      {
        case "NI":
          return ParameterAccessMode.NotImplemented;
        case "NA":
          return ParameterAccessMode.NotAvailable;
        case "WO":
          return ParameterAccessMode.WriteOnly;
        case "RO":
          return ParameterAccessMode.ReadOnly;
        case "RW":
          return ParameterAccessMode.ReadWrite;
        case "_UndefinedAccesMode":
          return ParameterAccessMode.Undefined;
        default:
          throw new Exception("Not specified access mode");
      }
    }

    /// <summary>
    /// Converts visibility value from string.
    /// </summary>
    /// <param name="visibility">
    /// The visibility.
    /// </param>
    /// <returns>
    /// The visibility as enum.
    /// </returns>
    public static ParameterVisibility ConvertToVisibility(string visibility)
    {
      // Case-sensitive; the Undefined case is the literal word, unlike the underscore-prefixed
      // texts used for access mode and representation.
      switch (visibility)
      {
        case "Beginner":
          return ParameterVisibility.Beginner;
        case "Expert":
          return ParameterVisibility.Expert;
        case "Guru":
          return ParameterVisibility.Guru;
        case "Invisible":
          return ParameterVisibility.Invisible;
        case "Undefined":
          return ParameterVisibility.Undefined;
        default:
          throw new Exception("Not specified parameter visibility value");
      }
    }

    /// <summary>
    /// Converts from visibility.
    /// </summary>
    /// <param name="visibility">
    /// The visibility.
    /// </param>
    /// <returns>
    /// The visibility as string.
    /// </returns>
    public static string ConvertFromVisibility(ParameterVisibility visibility)
    {
      switch (visibility)
      {
        case ParameterVisibility.Beginner:
          return "Beginner";
        case ParameterVisibility.Expert:
          return "Expert";
        case ParameterVisibility.Guru:
          return "Guru";
        case ParameterVisibility.Invisible:
          return "Invisible";
        case ParameterVisibility.Undefined:
          return "Undefined";
        default:
          throw new Exception("Not specified parameter visibility value");
      }
    }

    /// <summary>
    /// Converts string representation to enum.
    /// </summary>
    /// <param name="representationString">
    /// The representation string.
    /// </param>
    /// <returns>
    /// The <see cref="ParameterValueRepresentation"/>.
    /// </returns>
    public static ParameterValueRepresentation ConvertToValueRepresentation(string representationString)
    {
      // Accepts exactly the strings ConvertFromValueRepresentation produces; any other input,
      // including null, throws.
      switch (representationString)
      {
        case "Linear":
          return ParameterValueRepresentation.Linear;
        case "Logarithmic":
          return ParameterValueRepresentation.Logarithmic;
        case "Boolean":
          return ParameterValueRepresentation.Boolean;
        case "PureNumber":
          return ParameterValueRepresentation.PureNumber;
        case "HexNumber":
          return ParameterValueRepresentation.HexNumber;
        case "_UndefinedRepresentation":
          return ParameterValueRepresentation.Undefined;
        default:
          throw new Exception("Not specified parameter value representation");
      }
    }
  }
}
