using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Internal;
using Basler.Pylon.Controls.Common.Parameters;
using Basler.Pylon.Controls.WPF.Common;

namespace Basler.Pylon.Controls.WPF
{
  /// <summary>
  ///   Base class for parameter model.
  /// </summary>
  public class BaseParameterModel : INotifyPropertyChanged, IDisposable
  {
    /// <summary>
    /// The parameter belonging to this model
    /// </summary>
    protected readonly IParameter parameter;

    /// <summary>
    /// The weak parameter changed event listener.
    /// </summary>
    private readonly IWeakEventListener parameterChangedEventListener;

    /// <summary>
    ///   Backs <see cref="VisualPath" />
    /// </summary>
#pragma warning disable 649
    private string visualPath;
#pragma warning restore 649

    /// <summary>
    ///   Triggered when a property changes value
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseParameterModel"/> class.
    /// </summary>
    /// <param name="parameter">The parameter belonging to this model.</param>
    protected BaseParameterModel(IParameter parameter)
    {
      // A null parameter is allowed for empty models, but Name, AccessMode and similar members
      // read it without a null check.
      this.parameter = parameter;
      if (parameter != null)
      {
        // A weak listener keeps the parameter from holding this model alive if Dispose is never
        // called.
        parameterChangedEventListener =
          new WeakEventListener<ParameterChangedEventManager, EventArgs>(OnParameterChanged);
        ParameterChangedEventManager.AddListener(parameter, parameterChangedEventListener);
      }
    }

    /// <summary>
    ///   Gets the parameter this control belongs to
    /// </summary>
    public IParameter Parameter
    {
      get { return parameter; }
    }

    /// <summary>
    ///   Gets the name of the parameter from Advanced Access object or as
    ///   fallback from the parameter object.
    /// </summary>
    public string Name
    {
      get
      {
        // A display name in Advanced access wins; when it is missing or empty, the parameter's own
        // Name is used.
        if (parameter.Advanced != null &&
            parameter.Advanced.ContainsProperty(AdvancedParameterAccessKey.DisplayName))
        {
          var display = parameter.Advanced.GetProperty(AdvancedParameterAccessKey.DisplayName);
          if (!string.IsNullOrEmpty(display))
          {
            return display;
          }

          return parameter.Name;
        }

        return parameter.Name;
      }
    }

    /// <summary>
    ///   Gets the description of the parameter from Advanced Access object or as
    ///   fallback from the parameter object.
    /// </summary>
    public string Description
    {
      get
      {
        if (parameter.Advanced != null &&
            parameter.Advanced.ContainsProperty(AdvancedParameterAccessKey.Description))
        {
          // When the Description key is missing, the result is an empty string, never null.
          return parameter.Advanced.GetProperty(AdvancedParameterAccessKey.Description);
        }

        return string.Empty;
      }
    }

    /// <summary>
    ///   Gets the access mode of the parameter.
    /// </summary>
    public ParameterPropertyEnums.ParameterAccessMode AccessMode
    {
      get { return parameter.GetAccessMode(); }
    }

    /// <summary>
    ///   Gets the type of the parameter.
    /// </summary>
    public ParameterPropertyEnums.ParameterType Type
    {
      get { return parameter.GetParameterType(); }
    }

    /// <summary>
    ///   Gets if the parameter is readable
    /// </summary>
    public bool IsReadable
    {
        get
        {
            return parameter.IsReadable;
        }
    }

    /// <summary>
    ///   Gets if the parameter is editable.
    /// </summary>
    public bool IsEditable
    {
        get
        {
            return parameter.IsWritable;
        }
    }

    /// <summary>
    ///   Gets the icon to display for this parameter.
    /// </summary>
    public ImageSource Icon
    {
      get { return null; }
    }

    /// <summary>
    ///   Gets or sets the hierarchical location of this parameter in the device configuration
    /// </summary>
    public string VisualPath
    {
      get { return visualPath; }
      set
      {
        if (value == visualPath)
        {
          return;
        }

        visualPath = value;
        OnPropertyChanged("VisualPath");
      }
    }

    /// <summary>
    ///   Gets the unit of the value of this parameter
    /// </summary>
    public string Unit
    {
      get
      {
        if (parameter == null || parameter.Advanced == null)
        {
          return null;
        }

        // When no unit is defined, the result is null.
        return parameter.Advanced.GetPropertyOrDefault<string>(AdvancedParameterAccessKey.Unit,
                                                               (string) null);
      }
    }

    protected virtual void OnParameterChanged(object sender, EventArgs e)
    {
      // An empty property name tells bindings that every property may have changed, since any
      // parameter change can affect access mode, value and range.
      OnPropertyChanged(string.Empty);
    }

    /// <summary>
    ///   Called whenever a property changes value.
    /// </summary>
    /// <param name="propertyName">Name of the property that just changed.</param>
    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      var handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Disposes this instance of the <see cref="BaseParameterModel"/> class.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// Internally disposes this instance of the <see cref="BaseParameterModel"/> class.
    /// </summary>
    /// <param name="disposing">Manages the resources only, if <see langword="true" />.</param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
        if (parameterChangedEventListener != null)
        {
          // Only the listener is removed; the parameter itself belongs to the camera and is not
          // disposed here.
          ParameterChangedEventManager.RemoveListener(parameter, parameterChangedEventListener);
        }
    }
  }
}
