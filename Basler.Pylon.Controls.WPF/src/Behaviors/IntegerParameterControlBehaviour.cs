using System.Windows;
using System.Windows.Input;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.WPF.Common;
using Basler.Pylon.Controls.WPF.Converters;
using System.ComponentModel;
using System.Collections.Generic;
using Basler.Pylon.Controls.WPF.Primitives;
using System.Windows.Controls;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
    /// <summary>
    /// This class provides slider control specific keyboard shortcut handling for increments and decrements
    /// </summary>
    public static class IntegerParameterControlBehaviour
    {
        #region Static Fields

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty ChangeSliderPopupStateOnKeypressProperty = DependencyProperty.RegisterAttached("ChangeSliderPopupStateOnKeypress", typeof(IList<KeyGesture>), typeof(IntegerParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));
        
		/// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty SmallDecreaseOnKeypressProperty = DependencyProperty.RegisterAttached("SmallDecreaseOnKeypress", typeof(IList<KeyGesture>), typeof(IntegerParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty SmallIncreaseOnKeypressProperty = DependencyProperty.RegisterAttached("SmallIncreaseOnKeypress", typeof(IList<KeyGesture>), typeof(IntegerParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty LargeDecreaseOnKeypressProperty = DependencyProperty.RegisterAttached("LargeDecreaseOnKeypress", typeof(IList<KeyGesture>), typeof(IntegerParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty LargeIncreaseOnKeypressProperty = DependencyProperty.RegisterAttached("LargeIncreaseOnKeypress", typeof(IList<KeyGesture>), typeof(IntegerParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty SetMinOnKeypressProperty = DependencyProperty.RegisterAttached("SetMinOnKeypress", typeof(IList<KeyGesture>), typeof(IntegerParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty SetMaxOnKeypressProperty = DependencyProperty.RegisterAttached("SetMaxOnKeypress", typeof(IList<KeyGesture>), typeof(IntegerParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty MoveFocusToValueOnKeypressProperty = DependencyProperty.RegisterAttached("MoveFocusToValueOnKeypress", typeof(IList<KeyGesture>), typeof(IntegerParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        #endregion

        #region Methods

        /// 
        /// Sets a value to the 'ChangeSliderPopupStateOnKeypress' attached property
        /// 
        /// The element where the value will be set for the attached property
        /// The value to be set for the property
		public static void SetChangeSliderPopupStateOnKeypress(UIElement element, IList<KeyGesture> value)
        {
			element.SetValue(ChangeSliderPopupStateOnKeypressProperty, value);
        }

        /// 
        /// Gets the 'ChangeSliderPopupStateOnKeypress' attached property' value
        /// 
        /// The element whose property will be looked up
        /// The property value
        [TypeConverter(typeof (SemicolonStringToKeyGesturesTypeConverter))]
		public static IList<KeyGesture> GetChangeSliderPopupStateOnKeypress(UIElement element)
        {
			return (IList<KeyGesture>) element.GetValue(ChangeSliderPopupStateOnKeypressProperty);
        }

        /// 
        /// Sets a value to the 'SmallDecreaseOnKeypress' attached property
        /// 
        /// The element where the value will be set for the attached property
        /// The value to be set for the property
		public static void SetSmallDecreaseOnKeypress(UIElement element, IList<KeyGesture> value)
        {
			element.SetValue(SmallDecreaseOnKeypressProperty, value);
        }

        /// 
        /// Gets the 'SmallDecreaseOnKeypress' attached property' value
        /// 
        /// The element whose property will be looked up
        /// The property value
        [TypeConverter(typeof (SemicolonStringToKeyGesturesTypeConverter))]
		public static IList<KeyGesture> GetSmallDecreaseOnKeypress(UIElement element)
        {
			return (IList<KeyGesture>) element.GetValue(SmallDecreaseOnKeypressProperty);
        }

        /// 
        /// Sets a value to the 'SmallIncreaseOnKeypress' attached property
        /// 
        /// The element where the value will be set for the attached property
        /// The value to be set for the property
		public static void SetSmallIncreaseOnKeypress(UIElement element, IList<KeyGesture> value)
        {
			element.SetValue(SmallIncreaseOnKeypressProperty, value);
        }

        /// 
        /// Gets the 'SmallIncreaseOnKeypress' attached property' value
        /// 
        /// The element whose property will be looked up
        /// The property value
        [TypeConverter(typeof (SemicolonStringToKeyGesturesTypeConverter))]
		public static IList<KeyGesture> GetSmallIncreaseOnKeypress(UIElement element)
        {
			return (IList<KeyGesture>) element.GetValue(SmallIncreaseOnKeypressProperty);
        }

        /// 
        /// Sets a value to the 'LargeDecreaseOnKeypress' attached property
        /// 
        /// The element where the value will be set for the attached property
        /// The value to be set for the property
		public static void SetLargeDecreaseOnKeypress(UIElement element, IList<KeyGesture> value)
        {
			element.SetValue(LargeDecreaseOnKeypressProperty, value);
        }

        /// 
        /// Gets the 'LargeDecreaseOnKeypress' attached property' value
        /// 
        /// The element whose property will be looked up
        /// The property value
        [TypeConverter(typeof (SemicolonStringToKeyGesturesTypeConverter))]
		public static IList<KeyGesture> GetLargeDecreaseOnKeypress(UIElement element)
        {
			return (IList<KeyGesture>) element.GetValue(LargeDecreaseOnKeypressProperty);
        }

        /// 
        /// Sets a value to the 'LargeIncreaseOnKeypress' attached property
        /// 
        /// The element where the value will be set for the attached property
        /// The value to be set for the property
		public static void SetLargeIncreaseOnKeypress(UIElement element, IList<KeyGesture> value)
        {
			element.SetValue(LargeIncreaseOnKeypressProperty, value);
        }

        /// 
        /// Gets the 'LargeIncreaseOnKeypress' attached property' value
        /// 
        /// The element whose property will be looked up
        /// The property value
        [TypeConverter(typeof (SemicolonStringToKeyGesturesTypeConverter))]
		public static IList<KeyGesture> GetLargeIncreaseOnKeypress(UIElement element)
        {
			return (IList<KeyGesture>) element.GetValue(LargeIncreaseOnKeypressProperty);
        }

        /// 
        /// Sets a value to the 'SetMinOnKeypress' attached property
        /// 
        /// The element where the value will be set for the attached property
        /// The value to be set for the property
		public static void SetSetMinOnKeypress(UIElement element, IList<KeyGesture> value)
        {
			element.SetValue(SetMinOnKeypressProperty, value);
        }

        /// 
        /// Gets the 'SetMinOnKeypress' attached property' value
        /// 
        /// The element whose property will be looked up
        /// The property value
        [TypeConverter(typeof (SemicolonStringToKeyGesturesTypeConverter))]
		public static IList<KeyGesture> GetSetMinOnKeypress(UIElement element)
        {
			return (IList<KeyGesture>) element.GetValue(SetMinOnKeypressProperty);
        }

        /// 
        /// Sets a value to the 'SetMaxOnKeypress' attached property
        /// 
        /// The element where the value will be set for the attached property
        /// The value to be set for the property
		public static void SetSetMaxOnKeypress(UIElement element, IList<KeyGesture> value)
        {
			element.SetValue(SetMaxOnKeypressProperty, value);
        }

        /// 
        /// Gets the 'SetMaxOnKeypress' attached property' value
        /// 
        /// The element whose property will be looked up
        /// The property value
        [TypeConverter(typeof (SemicolonStringToKeyGesturesTypeConverter))]
		public static IList<KeyGesture> GetSetMaxOnKeypress(UIElement element)
        {
			return (IList<KeyGesture>) element.GetValue(SetMaxOnKeypressProperty);
        }

        /// 
        /// Sets a value to the 'MoveFocusToValueOnKeypress' attached property
        /// 
        /// The element where the value will be set for the attached property
        /// The value to be set for the property
		public static void SetMoveFocusToValueOnKeypress(UIElement element, IList<KeyGesture> value)
        {
			element.SetValue(MoveFocusToValueOnKeypressProperty, value);
        }

        /// 
        /// Gets the 'MoveFocusToValueOnKeypress' attached property' value
        /// 
        /// The element whose property will be looked up
        /// The property value
        [TypeConverter(typeof (SemicolonStringToKeyGesturesTypeConverter))]
		public static IList<KeyGesture> GetMoveFocusToValueOnKeypress(UIElement element)
        {
			return (IList<KeyGesture>) element.GetValue(MoveFocusToValueOnKeypressProperty);
        }

        /// <summary>
        /// Every shortcut property shares this callback, so setting several of them runs it several
        /// times. Removing the handler before adding it keeps one subscription, so a key press
        /// never acts twice. The cast assumes the properties are only attached to
        /// FrameworkElements.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement) d;
            element.PreviewKeyDown -= OnPreviewKeyDown;
            element.PreviewKeyDown += OnPreviewKeyDown;
        }

        /// <summary>
        /// Same preview-pass handling as the float behaviour, plus a Boolean toggle. Unlike the
        /// float version, Up and Down get no special text box check. Focus is tested through
        /// IsFocusOnValueControl, which also treats a focused ComboBoxItem as value entry. All
        /// lists are checked with no early exit, so one key can trigger several actions.
        /// </summary>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts only act on IntegerParameterControl; the handler does nothing on other
            // elements that carry these properties.
            var owner = sender as IntegerParameterControl;
            
			if (owner == null)
            {
                return;
            }

			// With no model or only the empty placeholder model there is nothing to edit, so the
			// key passes through unhandled.
			if (owner.Model == null || owner.Model is EmptyParameterModel)
			{
			    return;
			}

			// Read-only parameters ignore every shortcut, including focusing the value box,
			// toggling and closing the popup.
			if (!owner.Model.IsEditable)
			{
    			return;
			}

            IList<KeyGesture> smallDecreaseKeys = GetSmallDecreaseOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(smallDecreaseKeys, e.Key))
            {
                // Small steps are suppressed while the value text box or a combo box item has
                // focus, so the key keeps its editing or selection meaning there. Returning here
                // also skips every later check for this key.
                if(IsFocusOnValueControl(owner)) return;
                ((IntegerParameterModel) owner.Model).SmallDecrement();
                e.Handled = true;
            }

            IList<KeyGesture> smallIncreaseKeys = GetSmallIncreaseOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(smallIncreaseKeys, e.Key))
            {
                if (IsFocusOnValueControl(owner)) return;
                ((IntegerParameterModel) owner.Model).SmallIncrement();
                e.Handled = true;
            }

            // Large steps, min and max do not check focus, so their gestures act even while a
            // value is being typed.
            IList<KeyGesture> largeDecreaseKeys = GetLargeDecreaseOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(largeDecreaseKeys, e.Key))
            {
                ((IntegerParameterModel) owner.Model).LargeDecrement();
                e.Handled = true;
            }

            IList<KeyGesture> largeIncreaseKeys = GetLargeIncreaseOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(largeIncreaseKeys, e.Key))
            {
                ((IntegerParameterModel) owner.Model).LargeIncrement();
                e.Handled = true;
            }

            IList<KeyGesture> setMinKeys = GetSetMinOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(setMinKeys, e.Key))
            {
                ((IntegerParameterModel) owner.Model).SetMin();
                e.Handled = true;
            }

            IList<KeyGesture> setMaxKeys = GetSetMaxOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(setMaxKeys, e.Key))
            {
                ((IntegerParameterModel) owner.Model).SetMax();
                e.Handled = true;
            }

            IList<KeyGesture> moveFocusToValueKeys = GetMoveFocusToValueOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(moveFocusToValueKeys, e.Key))
            {
                if(IsFocusOnValueControl(owner))
                {
                    return;
                }

                // Found by the template name "ParameterValueTextBox"; without that element the key
                // stays unhandled and focus stays put.
                var parameterTextBox = DependencyObjectHelper.FindChild<TextBox>((DependencyObject) sender, "ParameterValueTextBox");
                if(parameterTextBox != null)
                {
                    e.Handled = true;
                    parameterTextBox.Focus();
                }
            }

            // Enter and Space are hard-coded and need no configured gesture. They only toggle when
            // the integer is shown as an on/off switch. If a step, min or max gesture also uses
            // one of these keys, both actions run.
            if(((IntegerParameterModel) owner.Model).Representation == ParameterPropertyEnums.ParameterValueRepresentation.Boolean)
            {
                if (e.Key == Key.Enter || e.Key == Key.Space)
                {
                    ((IntegerParameterModel) owner.Model).Toggle();
                    e.Handled = true;
                }
            }

            IList<KeyGesture> changeSliderPopupStateOnKeypress = GetChangeSliderPopupStateOnKeypress(owner);
            // Despite the property name this only ever closes the popup. It runs after the toggle,
            // so a shared key both toggles the value and closes the popup.
            if (KeyboardHelper.IsShortcutMatches(changeSliderPopupStateOnKeypress, e.Key))
            {
                // get a reference to the slider whose popup is closed
                var sliderPopup = DependencyObjectHelper.FindChild<BaslerDynamicScaleSlider>((DependencyObject) sender, "PART_Slider");

                if (sliderPopup != null)
                {
                    e.Handled = true;
                    sliderPopup.IsPopupOpen = false;
                }
            }
        }

        /// <summary>
        /// Checks the element focused within the sender's focus scope, not the keyboard focus. In a
        /// separate scope such as a popup this can miss focus inside the control, or report a
        /// TextBox or ComboBoxItem elsewhere in the same scope. A null focused element counts as
        /// not in value entry.
        /// </summary>
        private static bool IsFocusOnValueControl(UIElement sender)
        {
            var peerFocusScope = FocusManager.GetFocusScope(sender);
            var focusedPeerElement = FocusManager.GetFocusedElement(peerFocusScope);
            return focusedPeerElement is TextBox || focusedPeerElement is ComboBoxItem;
        }

        #endregion
    }
}
