using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Properties;
using Basler.Pylon.Controls.WPF.Common;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// A control that can display and modify string type parameter values.
    /// </summary>
    [StyleTypedProperty(Property = "TextBoxStyle", StyleTargetType = typeof(TextBox))]
    [StyleTypedProperty(Property = "ButtonStyle", StyleTargetType = typeof(Button))]
    public class StringParameterControl : BaseParameterControl, IConcreteParameterControl
    {

        #region Commands
        /// <summary>
        /// Command that sets the focus on the parameter control.
        /// </summary>
        /// <example>
        /// Sending the "SetFocus" command to a focus scope that contains a string parameter control.
        /// <code>
        /// &lt;ui:StringParameterControl 
        ///         Parameter="Root/ActionControl/DeviceKey"     />
        /// &lt;Button Command="{x:Static ui:StringParameterControl.SetFocusCommand}"
        ///                   Content="Set Focus"          />
        /// </code>
        /// </example>
        public static readonly ICommand SetFocusCommand;
        #endregion Commands

        #region Dependency properties
        /// <summary>
        /// Identifies the <see cref="StringParameterControl.TextBoxStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TextBoxStyleProperty;

        /// <summary>
        /// Identifies the CommandParameter Style dependency property.
        /// </summary>
        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyProperty.Register("ButtonStyle", typeof(Style), typeof(StringParameterControl), new PropertyMetadata(null));
        #endregion Dependency properties

        #region Constructors
        /// <summary>
        /// Initializes the <see cref="StringParameterControl"/> class.
        /// </summary>
        static StringParameterControl( )
        {
            // The command is routed, so a button elsewhere in the focus scope can reach this
            // control through the class binding registered below.
            SetFocusCommand = new RoutedCommand("SetFocus", typeof(StringParameterControl));

            TextBoxStyleProperty = DependencyProperty.Register("TextBoxStyle", typeof(Style), typeof(StringParameterControl), new PropertyMetadata(null));
            // Points the default style lookup at this type, so the control picks up its own theme
            // template instead of the base control's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StringParameterControl), new FrameworkPropertyMetadata(typeof (StringParameterControl)));

            // A class binding applies to every instance, so no per-instance binding is needed for
            // the focus command.
            CommandManager.RegisterClassCommandBinding(typeof(StringParameterControl), new CommandBinding(SetFocusCommand, OnSetFocusExecuted));

            // Enter and Space both move focus into the text box, letting a keyboard user start
            // editing once the control itself has focus.
            CommandManager.RegisterClassInputBinding(typeof(StringParameterControl), new InputBinding(SetFocusCommand, new KeyGesture(Key.Enter)));
            CommandManager.RegisterClassInputBinding(typeof(StringParameterControl), new InputBinding(SetFocusCommand, new KeyGesture(Key.Space)));
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Sets or gets the <see cref="Style"/> that is applied to TextBoxes in the StringParameterControl.
        /// </summary>
        public Style TextBoxStyle
        {
            get
            {
                return (Style) GetValue(TextBoxStyleProperty);
            }
            set
            {
                SetValue(TextBoxStyleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Style of the Button.
        /// </summary>
        public Style ButtonStyle
        {
            get { return (Style)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates a <see cref="BaseParameterModel"/> that represents a string parameter.
        /// </summary>
        /// <param name="parameter">An <see cref="IParameter"/> for which to create a model.</param>
        /// <returns>A string parameter model.</returns>
        protected override BaseParameterModel CreateModel(IParameter parameter)
        {
            // A parameter of any other type, or null, yields the empty placeholder model instead
            // of an exception.
            IStringParameter stringParameter = parameter as IStringParameter;

            return ( stringParameter != null ? new StringParameterModel(stringParameter) : CreateEmptyModel() );
        }

        /// <summary>
        /// Creates an empty model that represents a string parameter with no name.
        /// </summary>
        /// <returns>A string parameter model with no name.</returns>
        protected override BaseParameterModel CreateEmptyModel( )
        {
            string name = ParameterNameFromPath;
            // The generic resource name is used only when neither the path nor a display name
            // supplies a label.
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(ParameterDisplayName))
            {
                name = Basler.Pylon.Controls.Common.Properties.Resources.StringParameterName;
            }
            return new EmptyParameterModel(new Basler.Pylon.Controls.Common.Parameters.EmptyParameter(ParameterPropertyEnums.ParameterType.String, name));
        }

        /// <summary>
        /// Finds a string parameter by its node map path.
        /// </summary>
        /// <param name="parameterPath">The path to the string parameter.</param>
        /// <returns>The found <see cref="IStringParameter"/> or null.</returns>
        protected override IParameter FindParameter(string parameterPath)
        {
            // The cast picks the string-typed indexer, so the lookup returns a string parameter or
            // whatever the indexer yields when it finds none.
            return Camera.Parameters[(StringName)parameterPath];
        }

        /// <summary>
        /// Copies the current <see cref="StringParameterModel"/> value to the clipboard.
        /// </summary>
        protected override void CopyToClipboard()
        {
            // Only a string model has a value to copy; the empty placeholder model copies nothing.
            StringParameterModel stringParamModel = Model as StringParameterModel;
            if (stringParamModel != null)
            {
                Clipboard.SetText(stringParamModel.Value);
            }
        }

        /// <summary>
        /// Runs when the Execution member of <see cref="ICommand"/> is called.
        /// </summary>
        /// <param name="sender">The <see cref="StringParameterControl"/> to execute the <see cref="ICommand"/> on.</param>
        /// <param name="e">Marked as handled when the text box was found.</param>
        private static void OnSetFocusExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The name must match the text box name in the control template; if it is renamed, the
            // command finds nothing and leaves the event unhandled.
            TextBox textBox = DependencyObjectHelper.FindChild<TextBox>((DependencyObject) sender, "ParameterValueTextBox");
            if (textBox != null)
            {
                // The event is marked handled only when a text box exists, so otherwise the routed
                // command keeps bubbling to other handlers.
                e.Handled = true;
                textBox.Focus();
            }
        }
        #endregion Methods
    }
}
