using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// A parameter control for a parameter of type IStringParameter.
    /// </summary>
    [System.Windows.StyleTypedProperty(Property="TextBoxStyle", StyleTargetType = typeof(System.Windows.Controls.TextBox))]
    [System.Windows.StyleTypedProperty(Property="ButtonStyle", StyleTargetType = typeof(System.Windows.Controls.Button))]
    public class StringParameterControl : BaseParameterControl, IConcreteParameterControl
    {
        /// <summary>
        /// Initializes static members of the <see cref="StringParameterControl"/> class.
        /// </summary>
        static StringParameterControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof (StringParameterControl),
                new FrameworkPropertyMetadata(typeof (StringParameterControl)));

            CommandManager.RegisterClassCommandBinding(typeof(StringParameterControl), new CommandBinding(ExecuteCommand, OnExecuteCommandExecuted));

            // add the Space and Enter key to the given object type
            CommandManager.RegisterClassInputBinding(typeof(StringParameterControl), new InputBinding(ExecuteCommand, new KeyGesture(Key.Enter)));
            CommandManager.RegisterClassInputBinding(typeof(StringParameterControl), new InputBinding(ExecuteCommand, new KeyGesture(Key.Space)));
        }


        /// <summary>
        /// Gets or sets the Style of the TextBox.
        /// </summary>
        public Style TextBoxStyle
        {
            get { return (Style)GetValue(TextBoxStyleProperty); }
            set { SetValue(TextBoxStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Style of the Button.
        /// </summary>
        public Style ButtonStyle
        {
            get { return (Style)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }


        /// <summary>
        /// Called when the Execute command for a command parameter is executing.
        /// This method is called, when the Enter key or Space is pressed down or the Execute Button is clicked.
        /// </summary>
        protected virtual void OnExecuteCommandExecuted(ExecutedRoutedEventArgs e)
        {
            if ((Model == null)||(!Model.IsEditable))
            {
                return;
            }

            StringParameterModel model = Model as StringParameterModel;
            if (model == null)
            {
                return;
            }

            model.Execute();
        }

        /// <summary>
        /// Static handler for the ExecuteCommand command.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The executed command arguments.</param>
        private static void OnExecuteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ((StringParameterControl)sender).OnExecuteCommandExecuted(e);
        }

        /// <summary>
        /// Creates the model.
        /// </summary>
        /// <param name="parameter">The parameter object.</param>
        /// <returns>The string parameter control model.</returns>
        protected override BaseParameterModel CreateModel(IParameter parameter)
        {
            IStringParameter stringParameter = parameter as IStringParameter;

            if (stringParameter != null)
            {
                return new StringParameterModel(stringParameter);
            }

            return CreateEmptyModel();
        }

        /// <summary>
        /// Creates an empty model.
        /// </summary>
        /// <returns>An EmptyParameterModel</returns>
        protected override BaseParameterModel CreateEmptyModel()
        {
            string name = ParameterNameFromPath;
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(ParameterDisplayName))
            {
                name = Basler.Pylon.Controls.Common.Properties.Resources.StringParameterName;
            }

            return new EmptyParameterModel(new EmptyParameter(ParameterPropertyEnums.ParameterType.String,name));
        }

#if !NETWORK
        /// <summary>
        /// Looks for a parameter on the camera object.
        /// </summary>
        /// <param name="parameterPath">The path to the parameter.</param>
        /// <returns>An IParameter object. Null if the path is invalid or the parameter
        /// could not be found.</returns>
        protected override IParameter FindParameter(string parameterPath)
        {
            return Camera.Parameters[parameterPath];
        }
#else
        /// <summary>
        /// Looks for a parameter on the camera object.
        /// </summary>
        /// <param name="parameterPath">The path to the parameter.</param>
        /// <returns>An IParameter object. Null if the path is invalid or the parameter
        /// could not be found.</returns>
        protected override IParameter FindParameter(string parameterPath)
        {
            return Camera.Parameters[(StringName)parameterPath];
        }
#endif

        #region dependency properties

        /// <summary>
        /// Identifies the TextBox style dependency property.
        /// </summary>
        public static readonly DependencyProperty TextBoxStyleProperty =
            DependencyProperty.Register("TextBoxStyle", typeof(Style), typeof(StringParameterControl), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the CommandParameter Style dependency property.
        /// </summary>
        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyProperty.Register("ButtonStyle", typeof(Style), typeof(StringParameterControl), new PropertyMetadata(null));

        #endregion
    }
}
