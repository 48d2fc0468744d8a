/*
 * Two attached boolean properties on a TextBox add or remove static event handlers when their
 * value changes. All state lives in the TextBox itself. SelectTextOnFocus selects all text when
 * keyboard focus arrives. While the box is not yet focused, it also swallows the left mouse press
 * and focuses the box instead, so the click cannot place the caret and undo that selection.
 * SelectAllTextByDoubleClick selects all text on double-click, and when the box gains focus it
 * collapses any existing selection to the start.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
  public static class TextBoxBehavior
  {
    /// <summary>
    /// WPF calls OnSelectTextOnFocusChanged only when the effective value actually changes, so
    /// setting true twice does not subscribe the handlers twice.
    /// </summary>
    public static readonly DependencyProperty SelectTextOnFocusProperty = DependencyProperty.RegisterAttached("SelectTextOnFocus", typeof(bool), typeof(TextBoxBehavior), new PropertyMetadata(OnSelectTextOnFocusChanged));

    [AttachedPropertyBrowsableForType(typeof(TextBox))]
    public static bool GetSelectTextOnFocus(TextBox target)
    {
      return (bool)target.GetValue(SelectTextOnFocusProperty);
    }

    public static void SetSelectTextOnFocus(TextBox target, bool value)
    {
      target.SetValue(SelectTextOnFocusProperty, value);
    }


    public static readonly DependencyProperty SelectAllTextByDoubleClickProperty = DependencyProperty.RegisterAttached("SelectAllTextByDoubleClick", typeof(bool), typeof(TextBoxBehavior), new PropertyMetadata(OnSelectAllTextByDoubleClickChanged));

    [AttachedPropertyBrowsableForType(typeof(TextBox))]
    public static bool GetSelectAllTextByDoubleClick(TextBox target)
    {
      return (bool)target.GetValue(SelectAllTextByDoubleClickProperty);
    }

    public static void SetSelectAllTextByDoubleClick(TextBox target, bool value)
    {
      target.SetValue(SelectAllTextByDoubleClickProperty, value);
    }

    /// <summary>
    /// Targets that are not a TextBox are ignored. True subscribes both handlers and false removes
    /// them; removing handlers that were never added has no effect on a .NET event.
    /// </summary>
    static void OnSelectTextOnFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      TextBox textBox = d as TextBox;

      if (textBox == null)
      {
        return;
      }

      bool isEnabled = (bool)e.NewValue;

      if (isEnabled)
      {
        textBox.GotKeyboardFocus += SelectAllOnFocus;
        textBox.PreviewMouseLeftButtonDown += IgnoreMouseDown;
      }
      else
      {
        textBox.PreviewMouseLeftButtonDown -= IgnoreMouseDown;
        textBox.GotKeyboardFocus -= SelectAllOnFocus;
      }
    }

    /// <summary>
    /// Same pattern as OnSelectTextOnFocusChanged, pairing the double-click selection with the
    /// focus-time selection clearing.
    /// </summary>
    static void OnSelectAllTextByDoubleClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var textBox = d as TextBox;

      if (textBox == null)
      {
        return;
      }

      bool isEnabled = (bool)e.NewValue;

      if (isEnabled)
      {
        textBox.MouseDoubleClick += SelectAllByDoubleClick;
        textBox.GotFocus += IgnoreMouseDownIfSelected;
      }
      else
      {
        textBox.MouseDoubleClick -= SelectAllByDoubleClick;
        textBox.GotFocus -= IgnoreMouseDownIfSelected;
      }
    }

    /// <summary>
    /// Uses OriginalSource rather than sender, so it only selects when the element that received
    /// focus is itself a TextBox; focus arriving at some other element leaves the selection
    /// unchanged.
    /// </summary>
    static void SelectAllOnFocus(object sender, RoutedEventArgs e)
    {
      var textBox = e.OriginalSource as TextBox;

      if (textBox != null)
      {
        textBox.SelectAll();
      }
    }

    static void SelectAllByDoubleClick(object sender, RoutedEventArgs e)
    {
      var textbox = sender as TextBox;
      if (textbox != null)
      {
        textbox.SelectAll();
      }
    }

    /// <summary>
    /// Acts only while focus is outside the box. Marking the press handled keeps the TextBox from
    /// positioning the caret, and Focus() then raises GotKeyboardFocus, which selects all text.
    /// Once the box has focus, clicks pass through and place the caret normally.
    /// </summary>
    static void IgnoreMouseDown(object sender, MouseButtonEventArgs e)
    {
      var textbox = sender as TextBox;

      if (textbox == null || textbox.IsKeyboardFocusWithin)
      {
        return;
      }

      e.Handled = true;
      textbox.Focus();
    }

    /// <summary>
    /// When the box gains focus with text selected, the event is marked handled and the selection
    /// collapses to an empty range at index 0.
    /// </summary>
    static void IgnoreMouseDownIfSelected(object sender, RoutedEventArgs e)
    {
      var textbox = sender as TextBox;

      if (textbox == null || textbox.SelectedText.Length == 0)
      {
        return;
      }

      e.Handled = true;
      textbox.Select(0, 0);
    }
  }
}
