/*
 * Gives the attached element focus whenever a mouse button is pressed on it or on a descendant,
 * since MouseDown bubbles up from children.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ElveDex.Common.Behaviors
{
  public class FocusOnMouseDownBehavior : Behavior<FrameworkElement>
  {
    protected override void OnAttached()
    {
      this.AssociatedObject.MouseDown += this.OnMouseDown;
    }

    protected override void OnDetaching()
    {
      this.AssociatedObject.MouseDown -= this.OnMouseDown;
    }

    private void OnMouseDown(object sender, MouseButtonEventArgs e)
    {
      this.AssociatedObject.Focus();
    }
  }
}
