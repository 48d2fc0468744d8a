using System;
using System.Globalization;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
  /// <summary>
  /// Arithmetic on property values for animated property changes.
  /// </summary>
  internal static class FluidBindPropertyBehavior
  {
    /// <summary>
    /// Adds two numeric values and returns the sum in the type of the current value; values that
    /// are not numbers are returned unchanged.
    /// </summary>
    internal static object Add(object value, object currentValue)
    {
      if (!(value is IConvertible) || !(currentValue is IConvertible) || value is string || currentValue is string)
        return value;

      var sum = Convert.ToDouble(value, CultureInfo.InvariantCulture) + Convert.ToDouble(currentValue, CultureInfo.InvariantCulture);
      return Convert.ChangeType(sum, currentValue.GetType(), CultureInfo.InvariantCulture);
    }
  }
}
