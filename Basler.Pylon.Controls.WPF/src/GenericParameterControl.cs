/*
 * Shows any camera parameter without knowing its type in advance. FindParameter looks the path up
 * with the untyped indexer. CreateModel lets ParameterModelBuilder choose the concrete model and
 * adds FloatDisplayPrecision only when the result is a FloatParameterModel. Setting ParameterType
 * rebuilds the model through ReinitializeModel. CreateEmptyModel returns the existing placeholder
 * when it still matches the requested type, name and representation, and builds a new one
 * otherwise. The static constructor sets all keyboard navigation modes to Continue and points the
 * default style key at this class.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.WPF.Common;
using Basler.Pylon.Controls.WPF.Primitives;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// These attributes list, for design tools, the target types of the styles the generic
    /// control's template may use for each kind of parameter.
    /// </summary>
    [StyleTypedProperty(Property = "ToggleButtonStyle", StyleTargetType = typeof (ToggleButton))]
    [StyleTypedProperty(Property = "TextBoxStyle", StyleTargetType = typeof (System.Windows.Controls.TextBox))]
    [StyleTypedProperty(Property = "ComboBoxStyle", StyleTargetType = typeof (System.Windows.Controls.ComboBox))]
    [StyleTypedProperty(Property = "DynamicScaleSliderStyle", StyleTargetType = typeof (DynamicScaleSlider))]
    [StyleTypedProperty(Property = "LinearScaleSliderStyle", StyleTargetType = typeof (LinearScaleSlider))]
    public class GenericParameterControl : BaseParameterControl
    {
        #region Dependency properties

        /// <summary>
        /// Defaults to Unknown. The change callback rebuilds the model so the placeholder reflects
        /// the new type.
        /// </summary>
        public static readonly DependencyProperty ParameterTypeProperty = DependencyProperty.Register(
            "ParameterType", typeof (ParameterPropertyEnums.ParameterType), typeof (GenericParameterControl),
            new PropertyMetadata(ParameterPropertyEnums.ParameterType.Unknown, OnParameterTypePropertyChangedCallback));

        /// <summary>
        ///   Number of digits after the decimal point for floating-point values.
        /// </summary>
        /// <value>Range from 0 to 15.</value>
        public static readonly DependencyProperty FloatDisplayPrecisionProperty = DependencyProperty.Register(
            "FloatDisplayPrecision", typeof (int), typeof (GenericParameterControl),
            new PropertyMetadata(Constants.DefaultFloatDisplayPrecision, null, CoerceDisplayPrecisionCallback));

        /// <summary>
        /// Defaults to Max. As with SliderTickNumber, the value is only stored for the template.
        /// </summary>
        public static readonly DependencyProperty SliderPopupHeightModeProperty = DependencyProperty.Register(
            "SliderPopupHeightMode", typeof (SliderPopupHeightMode), typeof (GenericParameterControl),
            new PropertyMetadata(SliderPopupHeightMode.Max));

        public static readonly DependencyProperty SliderTickNumberProperty = DependencyProperty.Register(
            "SliderTickNumber", typeof (int), typeof (GenericParameterControl),
            new PropertyMetadata(5));

        #endregion

        static GenericParameterControl()
        {
            // Continue lets Tab, Ctrl+Tab and arrow keys move through the inner elements and then
            // on past the control's edge, without wrapping or stopping at it.
            KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(typeof (GenericParameterControl),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.Continue));
            KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof (GenericParameterControl),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.Continue));
            KeyboardNavigation.ControlTabNavigationProperty.OverrideMetadata(typeof (GenericParameterControl),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.Continue));
            DefaultStyleKeyProperty.OverrideMetadata(typeof (GenericParameterControl),
                new FrameworkPropertyMetadata(typeof (GenericParameterControl)));
        }


        /// <summary>
        /// Ignores any sender that is not a GenericParameterControl.
        /// </summary>
        private static void OnParameterTypePropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = dependencyObject as GenericParameterControl;
            if (control == null)
            {
                return;
            }

            control.ReinitializeModel(false);
        }

        
        #region Wrapper properties

        /// <summary>
        /// Hidden from the designer's property grid.
        /// </summary>
        [Browsable(false)]
        public ParameterPropertyEnums.ParameterType ParameterType
        {
            get { return (ParameterPropertyEnums.ParameterType) GetValue(ParameterTypeProperty); }
            set { SetValue(ParameterTypeProperty, value); }
        }

        /// <summary>
        /// An out-of-range value becomes the literal 4, not Constants.DefaultFloatDisplayPrecision.
        /// For example, 16 becomes 4.
        /// </summary>
        private static object CoerceDisplayPrecisionCallback(DependencyObject dependencyObject, object baseValue)
        {
            if ((int) baseValue < 0 || (int) baseValue > 15)
            {
                return 4;
            }

            return baseValue;
        }

        [Category("Basler")]
        public int FloatDisplayPrecision
        {
            get { return (int) GetValue(FloatDisplayPrecisionProperty); }
            set { SetValue(FloatDisplayPrecisionProperty, value); }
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
        /// A null parameter gets the placeholder so the control can still show a name and type.
        /// </summary>
        protected override BaseParameterModel CreateModel(IParameter parameter)
        {
            if (parameter == null)
            {
                return CreateEmptyModel();
            }


            var model = ParameterModelBuilder.Build(parameter);
            // Only float models take a display precision. Other model types are returned
            // unchanged.
            var floatParameterModel = model as FloatParameterModel;
            if (floatParameterModel != null)
            {
                floatParameterModel.DisplayPrecision = FloatDisplayPrecision;
            }

            return model;
        }

        protected override BaseParameterModel CreateEmptyModel()
        {
            // The placeholder is rebuilt only if the current model is missing, is not a
            // placeholder, or differs in type, name or representation. For example, changing
            // ParameterType from Integer to Float fails the type check, so a new placeholder is
            // built.
            if (Model == null
                || !(Model is EmptyParameterModel)
                || Model.Type != ParameterType
                || Model.Name != ParameterNameFromPath
                || ((EmptyParameterModel) Model).Representation != ValueRepresentaton)
            {
                string name = ParameterNameFromPath;
                // This checks Name, the element name, rather than ParameterDisplayName as the
                // typed controls do. The resource name applies only when both are empty.
                if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(Name))
                {
                    name = Basler.Pylon.Controls.Common.Properties.Resources.GenericParameterName;
                }
                // ValueRepresentaton is passed through as is, including Unknown. The typed
                // controls map Unknown to Default instead.
                return
                    new EmptyParameterModel(new Basler.Pylon.Controls.Common.Parameters.EmptyParameter(ParameterType, name, ValueRepresentaton));
            }
            return Model;
        }

        protected override IParameter FindParameter(string parameterPath)
        {
            // The untyped indexer is used because the parameter type is not fixed for this
            // control.
            return Camera.Parameters[parameterPath];
        }
        #endregion
    }
}
