using System.Windows;
using System.Windows.Input;
using Basler.Pylon.Controls.WPF.Common;
using Basler.Pylon.Controls.WPF.Converters;
using System.ComponentModel;
using System.Collections.Generic;
using Basler.Pylon.Controls.WPF.Primitives;
using System.Windows.Controls;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
    /// <summary>
	/// This class provides float slider control specific keyboard shortcut handling for increments and decrements
    /// </summary>
    public static class FloatParameterControlBehaviour
    {
        #region Static Fields

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty ChangeSliderPopupStateOnKeypressProperty = DependencyProperty.RegisterAttached("ChangeSliderPopupStateOnKeypress", typeof(IList<KeyGesture>), typeof(FloatParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));
        
		/// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty SmallDecreaseOnKeypressProperty = DependencyProperty.RegisterAttached("SmallDecreaseOnKeypress", typeof(IList<KeyGesture>), typeof(FloatParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty SmallIncreaseOnKeypressProperty = DependencyProperty.RegisterAttached("SmallIncreaseOnKeypress", typeof(IList<KeyGesture>), typeof(FloatParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty LargeDecreaseOnKeypressProperty = DependencyProperty.RegisterAttached("LargeDecreaseOnKeypress", typeof(IList<KeyGesture>), typeof(FloatParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty LargeIncreaseOnKeypressProperty = DependencyProperty.RegisterAttached("LargeIncreaseOnKeypress", typeof(IList<KeyGesture>), typeof(FloatParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty SetMinOnKeypressProperty = DependencyProperty.RegisterAttached("SetMinOnKeypress", typeof(IList<KeyGesture>), typeof(FloatParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty SetMaxOnKeypressProperty = DependencyProperty.RegisterAttached("SetMaxOnKeypress", typeof(IList<KeyGesture>), typeof(FloatParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// 
        /// Dependency property descriptor
        /// 
		public static readonly DependencyProperty MoveFocusToValueOnKeypressProperty = DependencyProperty.RegisterAttached("MoveFocusToValueOnKeypress", typeof(IList<KeyGesture>), typeof(FloatParameterControlBehaviour), new FrameworkPropertyMetadata(PropertyChangedCallback));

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
        /// Every shortcut property shares this callback, so setting several of them on one control
        /// runs it several times. Removing the handler before adding it keeps exactly one
        /// subscription, so one key press never steps the value twice. The cast assumes the
        /// properties are only attached to FrameworkElements; any other DependencyObject throws
        /// here.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement) d;
            element.PreviewKeyDown -= OnPreviewKeyDown;
            element.PreviewKeyDown += OnPreviewKeyDown;
        }

        /// <summary>
        /// Runs on the tunnelling preview pass, so shortcuts are seen before child controls such as
        /// the value text box or the slider handle the key. Every list is checked in turn with no
        /// early exit after a match, so a key listed in two properties fires both actions. A return
        /// from one focus check skips all later checks, including closing the popup.
        /// </summary>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The properties can be attached to any element, but shortcuts only act on
            // FloatParameterControl; on other elements the handler is subscribed and simply does
            // nothing.
            var owner = sender as FloatParameterControl;
            
			if (owner == null)
            {
                return;
            }

			// No parameter is bound yet, or an empty placeholder model is shown, so there is no
			// value to step and the key is left for normal routing.
			if (owner.Model == null || owner.Model is EmptyParameterModel)
			{
			    return;
			}

			// Read-only parameters ignore every shortcut here, including focusing the value box
			// and closing the slider popup.
			if (!owner.Model.IsEditable)
			{
    			return;
			}
			
            // Up and Down keep their caret and text meaning while the value text box has focus,
            // whichever shortcut lists they appear in. Returning here leaves e.Handled false so
            // the text box still gets the key.
            if(e.Key == Key.Up || e.Key == Key.Down)
            {
                if(DependencyObjectHelper.IsFocusOnControl<TextBox>(owner))
                {
                    return;
                }
            }

            // The cast below assumes every FloatParameterControl model that is not empty is a
            // FloatParameterModel.
            IList<KeyGesture> smallDecreaseKeys = GetSmallDecreaseOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(smallDecreaseKeys, e.Key))
            {
                // Small steps are suppressed while typing, so keys such as arrows reach the text
                // box and do not change the value mid-edit.
                if(DependencyObjectHelper.IsFocusOnControl<TextBox>(owner))
                {
                    return;
                }

                ((FloatParameterModel) owner.Model).SmallDecrement();
                e.Handled = true;
            }

            IList<KeyGesture> smallIncreaseKeys = GetSmallIncreaseOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(smallIncreaseKeys, e.Key))
            {
                if (DependencyObjectHelper.IsFocusOnControl<TextBox>(owner))
                {
                    return;
                }

                ((FloatParameterModel) owner.Model).SmallIncrement();
                e.Handled = true;
            }

            // Large steps, min and max have no text box check, so their gestures also fire while
            // the value is being typed into.
            IList<KeyGesture> largeDecreaseKeys = GetLargeDecreaseOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(largeDecreaseKeys, e.Key))
            {
                ((FloatParameterModel) owner.Model).LargeDecrement();
                e.Handled = true;
            }

            IList<KeyGesture> largeIncreaseKeys = GetLargeIncreaseOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(largeIncreaseKeys, e.Key))
            {
                ((FloatParameterModel) owner.Model).LargeIncrement();
                e.Handled = true;
            }

            IList<KeyGesture> setMinKeys = GetSetMinOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(setMinKeys, e.Key))
            {
                ((FloatParameterModel) owner.Model).SetMin();
                e.Handled = true;
            }

            IList<KeyGesture> setMaxKeys = GetSetMaxOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(setMaxKeys, e.Key))
            {
                ((FloatParameterModel) owner.Model).SetMax();
                e.Handled = true;
            }

            // Focusing the value box is skipped when a TextBox inside the control already has
            // focus, leaving the key for that box.
            IList<KeyGesture> moveFocusToValueKeys = GetMoveFocusToValueOnKeypress(owner);
            if (KeyboardHelper.IsShortcutMatches(moveFocusToValueKeys, e.Key))
            {
                if (DependencyObjectHelper.IsFocusOnControl<TextBox>(owner))
                {
                    return;
                }

                // The text box is found by the name "ParameterValueTextBox" in the control's
                // template; if the template does not use that name, the key is not handled and
                // focus does not move.
                var parameterTextBox = DependencyObjectHelper.FindChild<TextBox>((DependencyObject) sender, "ParameterValueTextBox");
                if(parameterTextBox != null)
                {
                    e.Handled = true;
                    parameterTextBox.Focus();
                }
            }

            IList<KeyGesture> changeSliderPopupStateOnKeypress = GetChangeSliderPopupStateOnKeypress(owner);
            // Despite the property name, this only ever closes the popup; it never opens it.
            if (KeyboardHelper.IsShortcutMatches(changeSliderPopupStateOnKeypress, e.Key))
            {
                // get a reference to the slider whose popup is closed
                var sliderPopup = DependencyObjectHelper.FindChild<BaslerDynamicScaleSlider>((DependencyObject) sender, "PART_Slider");

                // The slider is looked up by the template part name "PART_Slider". The key is
                // marked handled only when that slider exists, so other handlers still see it
                // otherwise.
                if (sliderPopup != null)
                {
                    e.Handled = true;
                    sliderPopup.IsPopupOpen = false;
                }
            }
        }
        #endregion
    }
}
