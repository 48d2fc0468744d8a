/*
 * Swallows mouse-wheel input on the element it is attached to and hands the wheel to the element's
 * logical parent instead. The preview handler marks the wheel as handled, so the element itself
 * does not react to it. It then raises a fresh bubbling MouseWheel event on the parent, so outer
 * containers still scroll.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Basler.Pylon.Controls.WPF.Primitives;
using System.Windows.Interactivity;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
  public class IgnoreMouseWheelBehavior : Behavior<UIElement>
  {
    protected override void OnAttached()
    {
      base.OnAttached();
      this.AssociatedObject.PreviewMouseWheel += new MouseWheelEventHandler(AssociatedObject_PreviewMouseWheel);
    }
    protected override void OnDetaching()
    {
      this.AssociatedObject.PreviewMouseWheel -= new MouseWheelEventHandler(AssociatedObject_PreviewMouseWheel);
      base.OnDetaching();
    }

    void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      // Marking the preview event handled also stops WPF from raising the paired bubbling
      // MouseWheel event on the original element.
      e.Handled = true;
      var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
      e2.RoutedEvent = UIElement.MouseWheelEvent;
      e2.Source = sender;
      // Only a FrameworkElement's logical Parent is used, so if there is none the wheel input is
      // dropped.
      var parent = sender is FrameworkElement ? ((FrameworkElement)sender).Parent as UIElement : null;
      if (parent != null)
        parent.RaiseEvent(e2);
    }
  }
}
