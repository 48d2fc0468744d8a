using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
  /// <summary>
  ///   Control for a boolean parameter
  /// </summary>
  [StyleTypedProperty(Property = "CheckBoxStyle", StyleTargetType = typeof (CheckBox))]
  public class BooleanParameterControl : BaseParameterControl, IConcreteParameterControl
  {
    /// <summary>
    ///   Identifies <see cref="CheckBoxStyle" />
    /// </summary>
    public static readonly DependencyProperty CheckBoxStyleProperty = DependencyProperty.Register(
      "CheckBoxStyle",
      typeof(Style),
      typeof(BooleanParameterControl),
      new PropertyMetadata(null));

    /// <summary>
    ///   Identifies the <see cref="CheckCommand"/> command
    /// </summary>
    public static readonly ICommand CheckCommand = new RoutedCommand("Check", typeof(BooleanParameterControl));

    /// <summary>
    ///   Identifies the <see cref="CheckOnCommand"/> command
    /// </summary>
    public static readonly ICommand CheckOnCommand = new RoutedCommand("CheckOn", typeof(BooleanParameterControl));

    /// <summary>
    ///   Identifies the <see cref="CheckOffCommand"/> command
    /// </summary>
    public static readonly ICommand CheckOffCommand = new RoutedCommand("CheckOff", typeof(BooleanParameterControl));

    /// <summary>
    ///   Initializes static members of the <see cref = "BooleanParameterControl" /> class.
    /// </summary>
    static BooleanParameterControl()
    {
      // The control's default style is looked up under its own type key, so the theme must provide
      // a style for BooleanParameterControl.
      DefaultStyleKeyProperty.OverrideMetadata(
        typeof (BooleanParameterControl), new FrameworkPropertyMetadata(typeof (BooleanParameterControl)));

      // Bind common commands to their handlers.
      CommandManager.RegisterClassCommandBinding(
        typeof(BooleanParameterControl),
        new CommandBinding(CheckCommand, OnCheckExecuted));
      CommandManager.RegisterClassCommandBinding(
        typeof(BooleanParameterControl),
        new CommandBinding(CheckOnCommand, OnCheckOnExecuted));
      CommandManager.RegisterClassCommandBinding(
        typeof(BooleanParameterControl),
        new CommandBinding(CheckOffCommand, OnCheckOffExecuted));
      // Space and Enter toggle the value, Y sets it on and N sets it off; these work only while
      // the control has keyboard focus.
      CommandManager.RegisterClassInputBinding(
        typeof(BooleanParameterControl),
        new InputBinding(CheckCommand, new KeyGesture(Key.Space)));
      CommandManager.RegisterClassInputBinding(
        typeof(BooleanParameterControl),
        new InputBinding(CheckCommand, new KeyGesture(Key.Enter)));
      CommandManager.RegisterClassInputBinding(
        typeof(BooleanParameterControl),
        new InputBinding(CheckOnCommand, new KeyGesture(Key.Y)));
      CommandManager.RegisterClassInputBinding(
        typeof(BooleanParameterControl),
        new InputBinding(CheckOffCommand, new KeyGesture(Key.N)));
    }

    /// <summary>
    /// Gets or sets the check box style.
    /// </summary>
    public Style CheckBoxStyle
    {
      get { return (Style)GetValue(CheckBoxStyleProperty); }
      set { SetValue(CheckBoxStyleProperty, value); }
    }

    /// <summary>
    /// Called when check executed.
    /// </summary>
    /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
    protected virtual void OnCheckExecuted(ExecutedRoutedEventArgs e)
    {
      // The checks on the model come before the cast, so an empty or read-only model is never cast
      // to BooleanParameterModel.
      if (Model == null || Model is EmptyParameterModel || !Model.IsEditable)
      {
        return;
      }

      // This cast assumes that every model passing the checks is a BooleanParameterModel, which
      // CreateModel ensures in this class.
      var booleanModel = (BooleanParameterModel) Model;
      booleanModel.Value = !booleanModel.Value;
    }

    /// <summary>
    /// Called when [check on executed].
    /// </summary>
    /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
    protected virtual void OnCheckOnExecuted(ExecutedRoutedEventArgs e)
    {
      if (Model == null || Model is EmptyParameterModel || !Model.IsEditable)
      {
        return;
      }

      var booleanModel = (BooleanParameterModel) Model;
      booleanModel.Value = true;
    }

    /// <summary>
    /// Called when [check off executed].
    /// </summary>
    /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
    protected virtual void OnCheckOffExecuted(ExecutedRoutedEventArgs e)
    {
      if (Model == null || Model is EmptyParameterModel || !Model.IsEditable)
      {
        return;
      }

      var booleanModel = (BooleanParameterModel) Model;
      booleanModel.Value = false;
    }

    /// <summary>
    ///   Creates the model for this control
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <returns>a <see cref = "BaseParameterModel" /></returns>
    protected override BaseParameterModel CreateModel(IParameter parameter)
    {
      var param = parameter as IBooleanParameter;
      if (param != null)
      {
        return new BooleanParameterModel(param);
      }

      // A parameter of another type gives an empty model instead of failing.
      return CreateEmptyModel();
    }

    /// <summary>
    /// Creates the empty model.
    /// </summary>
    /// <returns></returns>
    protected override BaseParameterModel CreateEmptyModel()
    {
      var parameterName = ParameterNameFromPath;
      // A built-in default name is used only when neither the path nor the display name gives one.
      if (string.IsNullOrEmpty(parameterName) && string.IsNullOrEmpty(ParameterDisplayName))
      {
        parameterName = Basler.Pylon.Controls.Common.Properties.Resources.BooleanParameterName;
      }
      return new EmptyParameterModel(new EmptyParameter(ParameterPropertyEnums.ParameterType.Boolean, parameterName));
    }

    /// <summary>
    /// Finds the parameter specified by the parameter path and returns it.
    /// </summary>
    /// <param name="parameterPath">The parameter path.</param>
    /// <returns>
    /// The parameter specified by the parameter path.
    /// </returns>
    protected override IParameter FindParameter(string parameterPath)
    {
      // The path string is converted to a typed boolean name, so the lookup returns the parameter
      // as a boolean parameter.
      return Camera.Parameters[(BooleanName)parameterPath];
    }

    /// <summary>
    /// Copies the content of this control to the clipboard.
    /// </summary>
    protected override void CopyToClipboard()
    {
      var model = Model as BooleanParameterModel;
      if (model != null)
      {
        // The value is copied as text, either True or False; an empty model copies nothing.
        Clipboard.SetText(model.Value.ToString());
      }
    }

    /// <summary>
    /// Called when <see cref="CheckCommand"/> is executed.
    /// </summary>
    private static void OnCheckExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      ((BooleanParameterControl) sender).OnCheckExecuted(e);
    }

    /// <summary>
    /// Called when [check on executed].
    /// </summary>
    private static void OnCheckOnExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      ((BooleanParameterControl) sender).OnCheckOnExecuted(e);
    }

    /// <summary>
    /// Called when [check off executed].
    /// </summary>
    private static void OnCheckOffExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      ((BooleanParameterControl) sender).OnCheckOffExecuted(e);
    }
  }
}
