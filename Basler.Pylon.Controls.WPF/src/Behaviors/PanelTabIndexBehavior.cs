/*
 * On every layout pass, numbers the panel's children from 0 in Children order, so that keyboard
 * Tab order follows their position in the collection.
 */
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows.Input;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
  public class PanelTabIndexBehavior : Behavior<Panel>
  {
    protected override void OnAttached()
    {
      AssociatedObject.LayoutUpdated += OnLayoutUpdated;
    }
    protected override void OnDetaching()
    {
      AssociatedObject.LayoutUpdated -= OnLayoutUpdated;
    }
    private void OnLayoutUpdated(object sender, System.EventArgs e)
    {
      int i = 0;

      foreach (UIElement element in AssociatedObject.Children)
      {
        // Children added or reordered later get renumbered on the next LayoutUpdated.
        KeyboardNavigation.SetTabIndex((DependencyObject)element, i++);
      }
    }
  }

}
