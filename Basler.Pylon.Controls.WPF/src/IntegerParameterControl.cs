/*
 * Binds a WPF control to an integer camera parameter. It exposes text box and check box styles,
 * slider popup height mode and slider tick count as dependency properties. It also overrides the
 * base control's lookup, model creation and clipboard copy. FindParameter casts the path to
 * IntegerName for a typed lookup on Camera.Parameters. CreateModel wraps an IIntegerParameter in
 * an IntegerParameterModel. Any other input, including null, falls back to a placeholder
 * EmptyParameterModel typed as Integer. Unlike the float control there is no display precision.
 */
using System.Windows;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.WPF.Common;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Declares for design tools that TextBoxStyle targets TextBox and ComboBoxStyle targets
    /// ComboBox.
    /// </summary>
    [StyleTypedProperty(Property = "TextBoxStyle", StyleTargetType = typeof (System.Windows.Controls.TextBox))]
    [StyleTypedProperty(Property = "ComboBoxStyle", StyleTargetType = typeof (System.Windows.Controls.ComboBox))]
    public class IntegerParameterControl : BaseParameterControl, IConcreteParameterControl, INumericParameterControl
    {
        #region Dependency properties

        public static readonly DependencyProperty TextBoxStyleProperty = DependencyProperty.Register(
            "TextBoxStyle", typeof (Style), typeof (IntegerParameterControl),
            new PropertyMetadata(null));

        /// <summary>
        /// Defaults to null, so the template's own check box style applies until one is set.
        /// </summary>
        public static readonly DependencyProperty CheckBoxStyleProperty = DependencyProperty.Register(
            "CheckBoxStyle", typeof (Style), typeof (IntegerParameterControl),
            new PropertyMetadata(null));

        /// <summary>
        /// Defaults to Max. The slider settings are only stored for the template to bind to.
        /// </summary>
        public static readonly DependencyProperty SliderPopupHeightModeProperty = DependencyProperty.Register(
            "SliderPopupHeightMode", typeof (SliderPopupHeightMode), typeof (IntegerParameterControl),
            new PropertyMetadata(SliderPopupHeightMode.Max));

        public static readonly DependencyProperty SliderTickNumberProperty = DependencyProperty.Register(
            "SliderTickNumber", typeof (int), typeof (IntegerParameterControl),
            new PropertyMetadata(5));
        #endregion

        #region Wrapper properties

        public int SliderTickNumber
        {
            get { return (int) GetValue(SliderTickNumberProperty); }
            set { SetValue(SliderTickNumberProperty, value); }
        }

        public SliderPopupHeightMode SliderPopupHeightMode
        {
            get { return (SliderPopupHeightMode) GetValue(SliderPopupHeightModeProperty); }
            set { SetValue(SliderPopupHeightModeProperty, value); }
        }
        

        public Style TextBoxStyle
        {
            get { return (Style) GetValue(TextBoxStyleProperty); }
            set { SetValue(TextBoxStyleProperty, value); }
        }

        public Style CheckBoxStyle
        {
            get { return (Style) GetValue(CheckBoxStyleProperty); }
            set { SetValue(CheckBoxStyleProperty, value); }
        }

        #endregion

        /// <summary>
        /// Makes WPF apply the theme style keyed by IntegerParameterControl.
        /// </summary>
        static IntegerParameterControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (IntegerParameterControl),
                new FrameworkPropertyMetadata(typeof (IntegerParameterControl)));
        }


        #region BaseParameterControl overrides

        /// <summary>
        /// No precision is passed, because integer values are shown whole.
        /// </summary>
        protected override BaseParameterModel CreateModel(IParameter parameter)
        {
            var integerParameter = parameter as IIntegerParameter;
            if (integerParameter != null)
            {
                return new IntegerParameterModel(integerParameter);
            }
            return CreateEmptyModel();
        }

        protected override BaseParameterModel CreateEmptyModel()
        {
            string name = ParameterNameFromPath;
            // The resource name is used only when both the path-derived name and
            // ParameterDisplayName are empty.
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(ParameterDisplayName))
            {
                name = Basler.Pylon.Controls.Common.Properties.Resources.IntegerParameterName;
            }


            ParameterPropertyEnums.ParameterValueRepresentation representation =
                ParameterPropertyEnums.ParameterValueRepresentation.Default;
            // Unknown is replaced by Default, so the placeholder always has a concrete
            // representation.
            if (ValueRepresentaton != ParameterPropertyEnums.ParameterValueRepresentation.Unknown)
            {
                representation = ValueRepresentaton;
            }

            var emptyParameter = new Basler.Pylon.Controls.Common.Parameters.EmptyParameter(
                ParameterPropertyEnums.ParameterType.Integer, name, representation
                );
            return new EmptyParameterModel(emptyParameter);
        }


        protected override IParameter FindParameter(string parameterPath)
        {
            // The IntegerName cast selects the integer-typed lookup.
            return Camera.Parameters[(IntegerName) parameterPath];
        }

        protected override void CopyToClipboard()
        {
            // Only a real integer model is copied as ValueAsString. With a placeholder the
            // clipboard is left untouched.
            var intModel = Model as IntegerParameterModel;
            if (intModel != null)
            {
                Clipboard.SetText((intModel.ValueAsString));
            }
        }
        #endregion
    }
}
