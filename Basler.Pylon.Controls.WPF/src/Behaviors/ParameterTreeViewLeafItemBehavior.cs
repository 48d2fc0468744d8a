/*
 * Defines an attached bool property that makes keyboard focus on a leaf tree item jump to the
 * parameter control inside it. Setting the property subscribes the element to GotKeyboardFocus.
 * When an EnhancedTreeViewItem bound to an ILeaf gains focus, the handler looks up the matching
 * parameter control for that item and focuses it.
 */
using System.Windows;
using System.Windows.Input;
using Basler.Pylon.Controls.WPF.Common;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
  public class ParameterTreeViewLeafItemBehavior
  {
    #region Attached Properties

    public static readonly DependencyProperty IsSetFocusToParameterControlProperty = DependencyProperty.RegisterAttached("IsSetFocusToParameterControl", typeof(bool), typeof(ParameterTreeViewLeafItemBehavior), new PropertyMetadata(false, PropertyChangedCallback));
    public static void SetIsSetFocusToParameterControl(UIElement element, bool value)
    {
      element.SetValue(IsSetFocusToParameterControlProperty, value);
    }
    public static bool GetIsSetFocusToParameterControl(UIElement element)
    {
      return (bool)element.GetValue(IsSetFocusToParameterControlProperty);
    }

    #endregion

    /// <summary>
    /// This runs on every change of the value and does not read the new value. The element must be
    /// a FrameworkElement, or the cast throws.
    /// </summary>
    private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      var fe = (FrameworkElement)dependencyObject;
      // Removing the handler before adding it keeps a single subscription even if the property
      // changes several times.
      fe.GotKeyboardFocus -= OnGotKeyboardFocus;
      fe.GotKeyboardFocus += OnGotKeyboardFocus;
    }
    private static void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      // GotKeyboardFocus bubbles, so NewFocus can be a descendant; only the tree item itself
      // receiving focus goes on.
      var item = e.NewFocus as Primitives.EnhancedTreeViewItem;
      if (item == null)
        return;

      if (item.DataContext is ILeaf)
      {
        var pc = DependencyObjectHelper.FindChild<BaseParameterControl, IConcreteParameterControl>(item);
        if (pc != null)
        {
          pc.Focus();
        }
      }
    }
  }
}
