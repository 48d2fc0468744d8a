/*
 * Binds a WPF control to a floating-point camera parameter. It exposes text box style, display
 * precision, slider popup height mode and slider tick count as dependency properties. It also
 * fills in the base control's hooks for lookup, model creation and clipboard copy. FindParameter
 * resolves the path through the float-typed indexer of Camera.Parameters. CreateModel then wraps
 * an IFloatParameter in a FloatParameterModel that carries the current DisplayPrecision. Any other
 * input yields a placeholder EmptyParameterModel typed as Float. DisplayPrecision is coerced so
 * values outside 0 to 15 fall back to 4.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.WPF.Common;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Tells design tools that the style assigned to TextBoxStyle targets a TextBox, so they can
    /// offer matching styles.
    /// </summary>
    [StyleTypedProperty(Property = "TextBoxStyle", StyleTargetType = typeof (System.Windows.Controls.TextBox))]
    public class FloatParameterControl : BaseParameterControl, IConcreteParameterControl, INumericParameterControl
    {
        #region Dependency properties

        /// <summary>
        /// Defaults to null, so the template's own text box style applies until a caller sets one.
        /// </summary>
        public static readonly DependencyProperty TextBoxStyleProperty = DependencyProperty.Register(
            "TextBoxStyle", typeof (Style), typeof (FloatParameterControl),
            new PropertyMetadata(null));

        /// <summary>
        ///   Number of digits after the decimal point for floating-point values.
        /// </summary>
        /// <value>Range from 0 to 15.</value>
        public static readonly DependencyProperty DisplayPrecisionProperty = DependencyProperty.Register(
            "DisplayPrecision", typeof (int), typeof (FloatParameterControl),
            new PropertyMetadata(4, null, CoerceDisplayPrecisionCallback));

        /// <summary>
        /// Defaults to Max. Both slider settings are only stored here for the template to bind to.
        /// </summary>
        public static readonly DependencyProperty SliderPopupHeightModeProperty = DependencyProperty.Register(
            "SliderPopupHeightMode", typeof(SliderPopupHeightMode), typeof(FloatParameterControl),
            new PropertyMetadata(SliderPopupHeightMode.Max));

        public static readonly DependencyProperty SliderTickNumberProperty = DependencyProperty.Register(
            "SliderTickNumber", typeof (int), typeof (FloatParameterControl),
            new PropertyMetadata(5));

        #endregion

        /// <summary>
        /// Overrides the default style key so WPF looks up the theme style keyed by
        /// FloatParameterControl rather than the base control's style.
        /// </summary>
        static FloatParameterControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (FloatParameterControl),
                new FrameworkPropertyMetadata(typeof (FloatParameterControl)));
        }


        #region Wrapper properties

        public Style TextBoxStyle
        {
            get { return (Style) GetValue(TextBoxStyleProperty); }
            set { SetValue(TextBoxStyleProperty, value); }
        }

        [Category("Basler")]
        public int DisplayPrecision
        {
            get { return (int) GetValue(DisplayPrecisionProperty); }
            set { SetValue(DisplayPrecisionProperty, value); }
        }

        public SliderPopupHeightMode SliderPopupHeightMode
        {
            get { return (SliderPopupHeightMode) GetValue(SliderPopupHeightModeProperty); }
            set { SetValue(SliderPopupHeightModeProperty, value); }
        }
        
        public int SliderTickNumber
        {
            get { return (int) GetValue(SliderTickNumberProperty); }
            set { SetValue(SliderTickNumberProperty, value); }
        }

        #endregion

        #region BaseParameterControl overrides

        /// <summary>
        /// The precision is copied once, when the model is built. Nothing in this class pushes a
        /// later DisplayPrecision change into an existing model.
        /// </summary>
        protected override BaseParameterModel CreateModel(IParameter parameter)
        {
            var floatParameter = parameter as IFloatParameter;
            if (floatParameter != null)
            {
                return new FloatParameterModel(floatParameter) {DisplayPrecision = DisplayPrecision};
            }
            // A null parameter, or one of another type, falls through to the placeholder model
            // instead of failing.
            return CreateEmptyModel();
        }

        protected override BaseParameterModel CreateEmptyModel()
        {
            // The resource name is used only when both the path-derived name and
            // ParameterDisplayName are empty. If either is set, the path name (possibly empty) is
            // kept.
            string name = ParameterNameFromPath;
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(ParameterDisplayName))
            {
                name = Basler.Pylon.Controls.Common.Properties.Resources.FloatParameterName;
            }
            ParameterPropertyEnums.ParameterValueRepresentation representation =
                ParameterPropertyEnums.ParameterValueRepresentation.Default;
            // Unknown is treated as "not specified" and mapped to Default, so the placeholder
            // never carries Unknown.
            if (ValueRepresentaton != ParameterPropertyEnums.ParameterValueRepresentation.Unknown)
            {
                representation = ValueRepresentaton;
            }

            var emptyParameter = new Basler.Pylon.Controls.Common.Parameters.EmptyParameter(
                ParameterPropertyEnums.ParameterType.Float, name, representation
                );
            return new EmptyParameterModel(emptyParameter);
        }

        protected override IParameter FindParameter(string parameterPath)
        {
            // Casting the path to FloatName selects the float-typed lookup on the camera's
            // parameter collection.
            return Camera.Parameters[(FloatName) parameterPath];
        }

        protected override void CopyToClipboard()
        {
            // Only a real float model is copied. With the placeholder model the clipboard is left
            // untouched.
            var floatModel = Model as FloatParameterModel;
            if (floatModel != null)
            {
                // Copies ValueAsString, which is the plain double.ToString() of the value and is
                // not limited to DisplayPrecision digits.
                Clipboard.SetText((floatModel.ValueAsString));
            }
        }
        #endregion

        /// <summary>
        /// Keeps DisplayPrecision within 0 to 15. For example, 20 or -1 becomes 4, while 0 and 15
        /// pass through unchanged.
        /// </summary>
        private static object CoerceDisplayPrecisionCallback(DependencyObject dependencyObject, object baseValue)
        {
            if ((int) baseValue < 0 || (int) baseValue > 15)
            {
                return 4;
            }

            return baseValue;
        }
    }
}
