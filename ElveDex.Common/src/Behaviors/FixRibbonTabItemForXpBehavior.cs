/*
 * Sets the height of the tab label in a Fluent RibbonTabItem template to 25 when the OS major
 * version is below 6, as on Windows XP, and leaves it unchanged elsewhere.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

using Fluent;

namespace ElveDex.Common.Behaviors
{
  public class FixRibbonTabItemForXpBehavior : Behavior<RibbonTabItem>
  {
    protected override void OnAttached()
    {
      // An item that is already loaded when the behavior attaches may raise no further Loaded
      // event, so the height is set here as well.
      if (AssociatedObject.IsLoaded) 
      {
        this.SetLabelHeight();
      }

      AssociatedObject.Loaded += this.OnLoaded;
    }

    protected override void OnDetaching()
    {
      AssociatedObject.Loaded -= this.OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      this.SetLabelHeight();
    }

    private void SetLabelHeight()
    {
      var label = AssociatedObject.Template.FindName("contentPresenter", AssociatedObject) as Label;
      if (label == null)
      {
        return;
      }

      if (Environment.OSVersion.Version.Major < 6)
      {
        label.Height = 25;
      }
    }
  }
}
