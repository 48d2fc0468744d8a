using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Internal;
using Basler.Pylon.Controls.WPF.Common;

namespace Basler.Pylon.Controls.WPF
{
  /// <summary>
  ///   Base parameter control
  /// </summary>
  public abstract class BaseParameterControl : System.Windows.Controls.Control
  {
    /// <summary>
    /// Default Name width
    /// </summary>
    private static readonly GridLength DefaultNameWidth = new GridLength(33, GridUnitType.Star);
    /// <summary>
    /// Default value width
    /// </summary>
    private static readonly GridLength DefaultValueWidth = new GridLength(67, GridUnitType.Star);
    /// <summary>
    /// Flag indicating whether the application is closing
    /// </summary>
    private static bool isApplicationClosing;
    /// <summary>
    /// The drag start point of mouse
    /// </summary>
    private Point? dragStartPoint;
    /// <summary>
    /// Flag indicating whether this control has already a drag drop operation ongoing
    /// </summary>
    private bool isDragging;

    /// <summary>
    /// Identifies the <see cref="HasFocus"/> dependency property
    /// </summary>
    [Browsable(false)]
    public static readonly DependencyProperty HasFocusProperty = DependencyProperty.Register(
      "HasFocus",
      typeof(bool),
      typeof(BaseParameterControl),
      new PropertyMetadata(false));

    /// <summary>
    /// Identifies the <see cref="Camera"/> dependency property.
    /// </summary>
    [Category("Basler")]
    public static readonly DependencyProperty CameraProperty = DependencyProperty.Register(
      "Camera",
      typeof(ICamera),
      typeof(BaseParameterControl),
      new PropertyMetadata(null, OnCameraPropertyChanged));
      
    /// <summary>
    /// Identifies the <see cref="Model "/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
        "Model",
        typeof(BaseParameterModel),
        typeof(BaseParameterControl),
        new PropertyMetadata(null, null, CoerceModelValueCallback));

    /// <summary>
    /// Identifies the <see cref="ParameterPath"/> dependency property.
    /// Refers to the camera name and in case of a parameter not available
    /// in the current level the path to the root category not to display
    /// if it is not available in the device
    /// </summary>
    public static readonly DependencyProperty ParameterPathProperty = DependencyProperty.Register(
      "ParameterPath",
      typeof(string),
      typeof(BaseParameterControl),
      new PropertyMetadata(string.Empty, OnParameterPathPropertyChanged));

    /// <summary>
    /// Identifies the <see cref="ParameterDisplayName"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ParameterDisplayNameProperty = DependencyProperty.Register(
      "ParameterDisplayName",
      typeof(string),
      typeof(BaseParameterControl),
      new PropertyMetadata(string.Empty));

    /// <summary>
    /// Identifies the <see cref="Parameter"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register(
      "Parameter",
      typeof(IParameter),
      typeof(BaseParameterControl),
      new PropertyMetadata(null, OnParameterPropertyChanged));

    /// <summary>
    /// Identifies the <see cref="IsNameVisible"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsNameVisibleProperty = DependencyProperty.Register(
      "IsNameVisible",
      typeof (bool),
      typeof (BaseParameterControl),
      new PropertyMetadata(true));

    /// <summary>
    /// Identifies the <see cref="IsValueVisible"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsValueVisibleProperty = DependencyProperty.Register(
      "IsValueVisible",
      typeof (bool),
      typeof (BaseParameterControl),
      new PropertyMetadata(true));

    /// <summary>
    /// Identifies the <see cref="IsFocusVisualStyleEnabled"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsFocusVisualStyleEnabledProperty = DependencyProperty.Register(
      "IsFocusVisualStyleEnabled",
      typeof(bool),
      typeof(BaseParameterControl),
      new PropertyMetadata(true));

    /// <summary>
    /// Identifies the <see cref="ValueRepresentaton"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ValueRepresentatonProperty = DependencyProperty.Register(
        "ValueRepresentaton",
        typeof(ParameterPropertyEnums.ParameterValueRepresentation),
        typeof(BaseParameterControl),
        new PropertyMetadata(default(ParameterPropertyEnums.ParameterValueRepresentation), OnValueRepresentationPropertyChanged));

    /// <summary>
    /// Identifies the <see cref="VisualPath"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty VisualPathProperty = DependencyProperty.Register(
      "VisualPath",
      typeof(string),
      typeof(BaseParameterControl),
      new FrameworkPropertyMetadata(null));

    /// <summary>
    /// Identifies the <see cref="NameWidth"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty NameWidthProperty =
      DependencyProperty.Register("NameWidth", typeof (GridLength), typeof (BaseParameterControl), 
      new FrameworkPropertyMetadata(DefaultNameWidth));

    /// <summary>
    /// Identifies the <see cref="ValueWidth"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ValueWidthProperty =
      DependencyProperty.Register("ValueWidth", typeof (GridLength), typeof (BaseParameterControl),
      new FrameworkPropertyMetadata(DefaultValueWidth));

    /// <summary>
    /// Identifies the <see cref="AllowDrag"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty AllowDragProperty = DependencyProperty.Register(
        "AllowDrag",
        typeof(bool),
        typeof(BaseParameterControl),
        new PropertyMetadata(false));

    /// <summary>
    /// Identifies the <see cref="IsGenericControl"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsGenericControlProperty = DependencyProperty.Register(
        "IsGenericControl",
        typeof(bool),
        typeof(BaseParameterControl),
        new PropertyMetadata(false));

    /// <summary>
    /// Identifies the <see cref="CopyToClipboardCommand"/> routed UI command.
    /// </summary>
    public static readonly ICommand CopyToClipboardCommand = new RoutedUICommand();

    /// <summary>
    /// Called when [can copy to clipboard command executed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
    private static void OnCopyToClipboardCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Only a BaseParameterControl can copy; any other sender disables the command instead of
      // failing.
      var parameterControl = sender as BaseParameterControl;
      if (parameterControl == null)
      {
        e.CanExecute = false;
        return;
      }
      // Copy is offered only while HasFocus is true, so Ctrl+C on an unfocused control falls
      // through to other bindings.
      e.CanExecute = parameterControl.HasFocus;
    }

    /// <summary>
    /// Called when [copy to clipboard command executed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
    private static void OnCopyToClipboardCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // The class binding can be reached by a sender of another type; such a call does nothing.
      var parameterControl = sender as BaseParameterControl;
      if (parameterControl == null)
      {
        return;
      }
      parameterControl.CopyToClipboard();
    }

    /// <summary>
    /// Called when copy the content to clipboard.
    /// </summary>
    protected virtual void CopyToClipboard()
    {
    }

    /// <summary>
    ///  Initializes static members of the <see cref = "BaseParameterControl" /> class.
    /// </summary>
    static BaseParameterControl()
    {
      // Register common color properties at this class.
      BaseColorProperties.AddOwner(typeof(BaseParameterControl));

      // Register an event handler to the base controls keyboard navigation mode events to keep them from using the arrow keys.
      KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(typeof (BaseParameterControl), new FrameworkPropertyMetadata(KeyboardNavigationMode.None));
      // Tab and Ctrl+Tab navigation are also turned off inside the control, so focus does not move
      // into the template's parts.
      KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof (BaseParameterControl), new FrameworkPropertyMetadata(KeyboardNavigationMode.None));
      KeyboardNavigation.ControlTabNavigationProperty.OverrideMetadata(typeof (BaseParameterControl), new FrameworkPropertyMetadata(KeyboardNavigationMode.None));

      // Layout rounding is on by default so the name and value columns snap to whole pixels.
      UseLayoutRoundingProperty.OverrideMetadata(typeof(BaseParameterControl), new FrameworkPropertyMetadata(true));

      // Bind the default CopyToClupboard() calls to the CopyToClipboardCommand and Ctrl+C.
      CommandManager.RegisterClassCommandBinding(
        typeof(BaseParameterControl),
        new CommandBinding(
          CopyToClipboardCommand,
          OnCopyToClipboardCommandExecuted,
          OnCopyToClipboardCommandCanExecute));
      // Ctrl+C is bound at class level, so every derived control copies through its own
      // CopyToClipboard override.
      CommandManager.RegisterClassInputBinding(
        typeof(BaseParameterControl), new KeyBinding(
          CopyToClipboardCommand,
          new KeyGesture(Key.C, ModifierKeys.Control)));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseParameterControl" /> class.
    /// </summary>
    protected BaseParameterControl()
    {
      // The model is rebuilt on load, because Camera and ParameterPath may be set before the
      // template exists.
      Loaded += OnControlLoaded;
      // There is no application object in some hosts, such as a designer or an interop window, so
      // the exit hook is skipped there.
      if (Application.Current != null)
      {
        // Every instance subscribes to the application's Exit event and never unsubscribes, so the
        // application keeps each control reachable.
        Application.Current.Exit += OnApplicationExit;
      }
    }

    /// <summary>
    /// Called when the application is closing.
    /// </summary>
    private void OnApplicationExit(object sender, ExitEventArgs e)
    {
      // The flag is static: once any control sees Exit, all controls stop accepting new Model
      // values.
      isApplicationClosing = true;
    }

    /// <summary>
    ///  Gets or Sets if this control has focus
    /// </summary>
    public bool HasFocus
    {
      get { return (bool) GetValue(HasFocusProperty); }
      set { SetValue(HasFocusProperty, value); }
    }

    /// <summary>
    ///   Gets or sets the device of this control the parameter should be taken from in the design view
    /// </summary>
    [Category("Basler")]
    public ICamera Camera
    {
      get { return (ICamera) GetValue(CameraProperty); }
      set { SetValue(CameraProperty, value); }
    }

    /// <summary>
    /// Coerces the model value callback. Fixes the model at application shutdown in design view to avoid the model to set to null
    /// because the camera is disposed first.
    /// </summary>
    private static object CoerceModelValueCallback(DependencyObject dependencyObject, object baseValue)
    {
        // Outside shutdown, any value, null included, is accepted unchanged.
        if (!isApplicationClosing)
        {
            return baseValue;
        }
        // During shutdown the new value is discarded and the current Model is kept, so a camera
        // disposed first cannot reset the model to null.
        return ((BaseParameterControl)dependencyObject).Model;
    }

    /// <summary>
    /// Gets the model based on this control.
    /// </summary>
    [Browsable(false)]
    public BaseParameterModel Model
    {
      get { return (BaseParameterModel) GetValue(ModelProperty); }
      set { SetValue(ModelProperty, value); }
    }

    /// <summary>
    ///   Gets or sets the parameter path comprising names of the nodes separated with "/"  to the
    ///   parameter this control belongs to. If set, <see cref="Parameter"/> will be ignored.
    /// </summary>
    [Category("Basler")]
    public string ParameterPath
    {
      get { return (string) GetValue(ParameterPathProperty); }
      set { SetValue(ParameterPathProperty, value); }
    }

    /// <summary>
    /// Gets or sets the display name of the parameter.
    /// </summary>
    [Category("Basler")]
    public string ParameterDisplayName
    {
      get { return (string)GetValue(ParameterDisplayNameProperty); }
      set { SetValue(ParameterDisplayNameProperty, value); }
    }

    /// <summary>
    ///   Called when [parameter property changed].
    /// </summary>
    private static void OnParameterPropertyChanged(DependencyObject dependencyObject, 
      DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      var parameterControl = dependencyObject as BaseParameterControl;
      if (parameterControl == null)
      {
        return;
      }
      parameterControl.ReinitializeModel();
    }

    /// <summary>
    ///   Gets or Sets the parameter this control belongs to. Only valid, if <see cref="Camera"/> is set, and in this case
    ///   overrides the value of <see cref="ParameterPath"/>
    /// </summary>
    [Browsable(false)]
    public IParameter Parameter
    {
      get { return (IParameter) GetValue(ParameterProperty); }
      set { SetValue(ParameterProperty, value); }
    }

    /// <summary>
    ///   Gets or sets whether the name of the parameter is visible
    /// </summary>
    [Category("Basler")]
    public bool IsNameVisible
    {
      get { return (bool) GetValue(IsNameVisibleProperty); }
      set { SetValue(IsNameVisibleProperty, value); }
    }

    /// <summary>
    ///   Gets or sets whether the value of the parameter is visible
    /// </summary>
    [Category("Basler")]
    public bool IsValueVisible
    {
      get { return (bool) GetValue(IsValueVisibleProperty); }
      set { SetValue(IsValueVisibleProperty, value); }
    }

    /// <summary>
    ///   Gets or Sets if the focus visual style of this control is enabled
    /// </summary>
    [Browsable(false)]
    public bool IsFocusVisualStyleEnabled
    {
      get { return (bool) GetValue(IsFocusVisualStyleEnabledProperty); }
      set { SetValue(IsFocusVisualStyleEnabledProperty, value); }
    }

    /// <summary>
    /// Called when [value representaton property changed].
    /// </summary>
    private static void OnValueRepresentationPropertyChanged(DependencyObject dependencyObject,
      DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      var parameterControl = dependencyObject as BaseParameterControl;
      if (parameterControl == null)
      {
        return;
      }
      parameterControl.ReinitializeModel();
    }

    /// <summary>
    /// Gets or sets the representation of this parameter.
    /// </summary>
    [Browsable(false)]
    public ParameterPropertyEnums.ParameterValueRepresentation ValueRepresentaton
    {
      get { return (ParameterPropertyEnums.ParameterValueRepresentation)GetValue(ValueRepresentatonProperty); }
      set { SetValue(ValueRepresentatonProperty, value); }
    }

    /// <summary>
    ///   Gets or sets the visual path to this parameter.
    ///   VisualPath is the CategoryProperty value of the Advanced access parameter, i.e. the camera data model, for the control's represented parameter.
    /// </summary>
    [Browsable(false)]
    public string VisualPath
    {
        get { return (string)GetValue(VisualPathProperty); }
        set { SetValue(VisualPathProperty, value); }
    }

    /// <summary>
    /// Gets or sets the name width of this control in relation to the value.
    /// </summary>
    [Category("Basler")]
    public GridLength NameWidth
    {
      get { return (GridLength) GetValue(NameWidthProperty); }
      set { SetValue(NameWidthProperty, value); }
    }

    /// <summary>
    /// Gets or sets the value width of this control in relation to the name.
    /// </summary>
    [Category("Basler")]
    public GridLength ValueWidth
    {
      get { return (GridLength) GetValue(ValueWidthProperty); }
      set { SetValue(ValueWidthProperty, value); }
    }

    /// <summary>
    ///   Gets or sets if the control may be dragged to another view.
    /// </summary>
    public bool AllowDrag
    {
      get { return (bool) GetValue(AllowDragProperty); }
      set { SetValue(AllowDragProperty, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the control is created from a generic parameter control.
    /// </summary>
    /// <value>
    /// <see langword="true" /> indicates to copy the parameter, 
    /// <see langword="false" /> indicates to clear the parameter if available.
    /// </value>
    public bool IsGenericControl
    {
      get { return (bool)GetValue(IsGenericControlProperty); }
      set { SetValue(IsGenericControlProperty, value); }
    }

    /// <summary>
    /// The event flow of bubbling routed events is as follows:
    ///   Tunneling event flow: 
    ///     Gets raised on the root element
    ///   Bubbling event flow: 
    ///     Gets raised on the element that actually did the raising.
    /// </summary>
    /// <param name="e">
    /// Event data for the event.
    /// </param>
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonDown(e);
      // Clicking takes keyboard focus, which HasFocus and the Ctrl+C and key bindings rely on.
      Focus();

      if (AllowDrag)
      {
        // The start point is recorded only when dragging is allowed; OnMouseMove needs it to
        // measure the drag distance.
        dragStartPoint = e.GetPosition(this);
      }

      // The event is marked handled so parent elements do not also react to the click.
      e.Handled = true;
    }

    /// <summary>
    /// The event flow of bubbling routed events is as follows:
    ///   Tunneling event flow: 
    ///     Gets raised on the root element
    ///   Bubbling event flow: 
    ///     Gets raised on the element that actually did the raising.
    /// </summary>
    /// <param name="e">
    /// Event data for the event.
    /// </param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (AllowDrag)
      {
        // A drag starts only while the left button stays pressed after a press on this control,
        // and never while one is already starting.
        if (e.LeftButton == MouseButtonState.Pressed
          && dragStartPoint.HasValue
          && !isDragging)
        {
          var dragEndPoint = e.GetPosition(this);
          var dragDelta = dragEndPoint - dragStartPoint.Value;
          // The system drag thresholds keep small jitter from starting a drag; either axis
          // reaching its threshold is enough.
          if (Math.Abs( dragDelta.X ) >= SystemParameters.MinimumHorizontalDragDistance ||
            Math.Abs( dragDelta.Y ) >= SystemParameters.MinimumVerticalDragDistance)
          {
            try
            {
              // isDragging is set and cleared within this block, while DoDragDrop runs later from
              // the dispatcher, so it guards only this call, not the whole drag.
              isDragging = true;
              e.Handled = true;
              // The drag data carries the camera, the parameter and a path, so a drop target can
              // rebuild the control from whichever is set.
              var dragData = new ParameterControlDragData(this, Camera, Parameter, GetParameterPath());
              var data = new DataObject(dragData);
              // DoDragDrop is posted at Background priority so it starts after the current mouse
              // event has finished.
              Dispatcher.BeginInvoke(DispatcherPriority.Background, 
                                                  new Action(
                                                    () =>
                                                    {
                                                      DragDrop.DoDragDrop(this, data, DragDropEffects.Copy);
                                                    }));
            }
            finally
            {
              isDragging = false;
            }
          }
        }
      }
      // Base handling runs last, after any drag has been queued.
      base.OnMouseMove(e);
    }

    /// <summary>
    /// The event flow of bubbling routed events is as follows:
    ///   Tunneling event flow: 
    ///     Gets raised on the root element
    ///   Bubbling event flow: 
    ///     Gets raised on the element that actually did the raising.
    /// </summary>
    /// <param name="e">
    /// Event data for the event.
    /// </param>
    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
      if (AllowDrag)
      {
        // Any button release ends the chance of a drag until the next left press.
        dragStartPoint = null;
      }

      base.OnMouseUp(e);
    }

    /// <summary>
    /// Reinitializes the model.
    /// </summary>
    /// <param name="eraseParameter">If set to <c>true</c> erase parameter.</param>
    protected void ReinitializeModel(bool eraseParameter = false)
    {
      // Camera events may arrive on a non-UI thread; the rebuild is re-posted to the UI thread
      // with the same flag, and the caller does not wait.
      if (!Dispatcher.CheckAccess())
      {
        // We have this multicast delegate here to decide, which method has to be called
        // with TValue.
        // ReSharper disable once RedundantDelegateCreation
        Dispatcher.BeginInvoke(new Action<bool>(ReinitializeModel), eraseParameter);
        return;
      }

      // && binds tighter than ||: an empty model is used when the camera is missing or closed, or
      // when neither a path nor a parameter is given.
      if ((Camera == null || !Camera.IsOpen) || string.IsNullOrEmpty(ParameterPath) && Parameter == null)
      {
        // The old model is disposed before it is replaced, so it stops listening for parameter
        // changes.
        if (Model != null)
        {
          Model.Dispose();
        }
        Model = CreateEmptyModel();
      }
      else
      {
        // Parameter may be cleared, e.g. after device closing	
        if (eraseParameter && !IsGenericControl)
        {
          Parameter = null;
        }

        var parameter = Parameter;
        // The path is looked up only when no Parameter is set and the camera contains that path; a
        // path the camera lacks gives an empty model.
        if (parameter == null && Camera.IsOpen && (!string.IsNullOrEmpty(ParameterPath)
            && Camera.Parameters.Contains(ParameterPath)))
        {
          parameter = FindParameter(ParameterPath);
          // Writing Parameter raises OnParameterPropertyChanged, which calls this method again and
          // rebuilds the model with the parameter now set.
          Parameter = parameter;
        }

        if (parameter == null)
        {
          // On this branch the previous model is replaced without being disposed.
          Model = CreateEmptyModel();
        }
        else
        {
          if (Model != null)
          {
            Model.Dispose();
          }
          Model = CreateModel(parameter);
        }
      }
    }

    /// <summary>
    /// Gets the name of the parameter from parameter path.
    /// </summary>
    /// <value>
    /// The name of the parameter.
    /// </value>
    protected string ParameterNameFromPath
    {
      get
      {
        var parameterName = ParameterDisplayName;
        if (!string.IsNullOrEmpty(ParameterPath))
        {
          // Only the last path segment is used as the name, for example "Root/Sub/Gain" gives
          // "Gain"; with no path the display name is used.
          var parameterPath = ParameterPath.Split('/');
          parameterName = parameterPath.LastOrDefault();
        }

        return parameterName;
      }
    }

    /// <summary>
    /// Creates the model for the parameter control.
    /// </summary>
    /// <param name="parameter">The parameter for which we need the model.</param>
    /// <returns>
    /// The parameter model.
    /// </returns>
    protected abstract BaseParameterModel CreateModel(IParameter parameter);

    /// <summary>
    /// Creates an empty model, if the parameter requested could not be found.
    /// </summary>
    /// <returns>
    /// An empty <see cref="BaseParameterModel"/>.
    /// </returns>
    protected abstract BaseParameterModel CreateEmptyModel();

    /// <summary>
    /// Finds the parameter specified by the parameter path and returns it.
    /// </summary>
    /// <param name="parameterPath">The parameter path.</param>
    /// <returns>
    /// The parameter specified by the parameter path.
    /// </returns>
    protected abstract IParameter FindParameter(string parameterPath);

    /// <summary>
    ///   Called when [device changed].
    /// </summary>
    /// <param name = "dependencyObject">The dependencyObject to <see cref = "BaseParameterControl" /> this is relevant for</param>
    /// <param name = "dependencyPropertyChangedEventArgs">old and new values</param>
    private static void OnCameraPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      var parameterControl = dependencyObject as BaseParameterControl;
      if (parameterControl == null)
      {
        return;
      }

      // Handlers are moved from the old camera to the new one, so a replaced camera no longer
      // rebuilds this control.
      if (dependencyPropertyChangedEventArgs.OldValue != null)
      {
        ((ICamera) dependencyPropertyChangedEventArgs.OldValue).CameraOpened -= parameterControl.OnDeviceOpened;
        ((ICamera) dependencyPropertyChangedEventArgs.OldValue).CameraClosed -= parameterControl.OnDeviceClosed;
      }

      if (dependencyPropertyChangedEventArgs.NewValue != null)
      {
        ((ICamera) dependencyPropertyChangedEventArgs.NewValue).CameraOpened += parameterControl.OnDeviceOpened;
        ((ICamera) dependencyPropertyChangedEventArgs.NewValue).CameraClosed += parameterControl.OnDeviceClosed;
      }
      // A new camera erases the cached Parameter, which may belong to the old camera, unless the
      // control is generic.
      parameterControl.ReinitializeModel(true);
    }

    /// <summary>
    /// Called when [parameter path changed].
    /// </summary>
    /// <param name="dependencyObject">The dependency object dependent of this control.</param>
    /// <param name="dependencyPropertyChangedEventArgs">The old and new values.</param>
    private static void OnParameterPathPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      var parameterControl = dependencyObject as BaseParameterControl;
      if (parameterControl == null)
      {
        return;
      }

      // A new path erases the cached Parameter so it is looked up again from the path.
      parameterControl.ReinitializeModel(true);
    }
    
    /// <summary>
    /// Called when [control loaded].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="routedEventArgs">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    private void OnControlLoaded(object sender, RoutedEventArgs routedEventArgs)
    {
      ReinitializeModel();
    }

    /// <summary>
    /// Called when [device opened].
    /// </summary>
    private void OnDeviceOpened(object sender, EventArgs e)
    {
      if (!Dispatcher.CheckAccess())
      {
        Dispatcher.BeginInvoke(new Action<object, EventArgs>(OnDeviceOpened), sender, e);
        return;
      }
      // Parameter objects from an earlier session are dropped, so the lookup runs again against
      // the device as it is now.
      Parameter = null;
      ReinitializeModel();
    }

    /// <summary>
    /// Called when [device closed].
    /// </summary>
    private void OnDeviceClosed(object sender, EventArgs e)
    {
      if (!Dispatcher.CheckAccess())
      {
        Dispatcher.BeginInvoke(new Action<object, EventArgs>(OnDeviceClosed), sender, e);
        return;
      }
      // After closing, the cached parameter belongs to a closed device and is dropped; with the
      // camera closed, an empty model is built.
      Parameter = null;
      ReinitializeModel();
    }

    /// <summary>
    /// Resets the value representation and model asynchronously.
    /// </summary>
    private void ResetModel()
    {
      if (Dispatcher.CheckAccess())
      {
        Model = CreateEmptyModel();
        return;
      }

      // Invoke blocks the calling thread until the UI thread has replaced the model.
      Dispatcher.Invoke(new Action(() => { Model = CreateEmptyModel(); }));
    }

    /// <summary>
    /// Gets the parameter path or the full name of the parameter.
    /// </summary>
    /// <returns></returns>
    private string GetParameterPath()
    {
      if (!string.IsNullOrEmpty(ParameterPath))
      {
        // A path takes priority over the Parameter's full name; null means neither is set.
        return ParameterPath; // Return parameter path in favor.
      }

      if (Parameter != null)
      {
        return Parameter.FullName;
      }

      return null;
    }
  }
}
