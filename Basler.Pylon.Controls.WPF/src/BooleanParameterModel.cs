using Basler.Pylon.Controls.Common;

namespace Basler.Pylon.Controls.WPF
{
  /// <summary>
  ///   Model for a boolean parameter as a bool
  ///   value
  /// </summary>
  public class BooleanParameterModel : BaseParameterModel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="BooleanParameterModel"/> class.
    /// </summary>
    public BooleanParameterModel(IBooleanParameter parameter) 
      : base(parameter)
    {
    }

    /// <summary>
    ///   Gets or sets the value of this parameter
    /// </summary>
    public bool Value
    {
      get
      {
        var param = (IBooleanParameter) parameter;
        // An unreadable parameter reads as false without querying the device.
        return param.IsReadable && param.GetValue();
      }

      set
      {
        if (IsEditable)
        {
          var param = (IBooleanParameter) parameter;
          // The device is written, and a change notice sent, only when the value actually differs.
          if (param.GetValue() != value)
          {
            param.SetValue(value);
            // With no name given, CallerMemberName fills in "Value".
            OnPropertyChanged();
          }
        }
        else
        {
          // Emit property changed for binding to update the value
          // in GUI even if the value has not been changed.
          OnPropertyChanged();
        }
      }
    }
  }
}
