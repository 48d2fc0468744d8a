/*
 * On every layout pass, gives the panel's children falling z-indexes so that earlier children are
 * drawn above later ones.
 */
using System.Windows.Interactivity;
using System.Windows.Controls;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
  public class PanelReverseZIndexBehavior : Behavior<Panel>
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
      // With three children the loop assigns 2, 1 and 0, so the first child ends up on top and the
      // last gets 0.
      int zIndex = AssociatedObject.Children.Count;

      foreach (System.Windows.UIElement element in AssociatedObject.Children)
      {
        Panel.SetZIndex(element, --zIndex);
      }
    }
  }

}
