/*
 * Makes a drop-down button whose content is a Fluent ColorGallery close once a color item is
 * clicked or Return is pressed. Each time the button loads, the handlers move from any previously
 * found gallery to the current DropDownContent, so repeated Loaded events do not stack
 * subscriptions. While the drop-down is open, the mouse handler marks clicks on the gallery
 * handled. The Return handler closes the drop-down and marks the key handled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

using Fluent;

using Xceed.Wpf.Toolkit;

namespace ElveDex.Common.Behaviors
{
  public class DropDownBehavior : Behavior<Xceed.Wpf.Toolkit.DropDownButton>
  {
    private ColorGallery colorGallery;

    protected override void OnAttached()
    {
      base.OnAttached();

      this.AssociatedObject.Loaded += this.AssociatedObjectLoaded;
    }

    protected override void OnDetaching()
    {
      this.AssociatedObject.Loaded -= this.AssociatedObjectLoaded;
    }

    private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
    {
      this.UnSubscribeColorGalery();
      this.colorGallery = AssociatedObject.DropDownContent as ColorGallery;
      if (this.colorGallery != null)
      {
        this.SubscribeColorGalery();
      }
    }

    private void SubscribeColorGalery()
    {
      // Passing true makes the handler receive MouseLeftButtonDown even after gallery items have
      // already marked it handled.
      this.colorGallery.AddHandler(UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(this.OnMouseLeftButtonDown), true);
      this.colorGallery.KeyDown += this.OnKeyDown;
    }

    private void UnSubscribeColorGalery()
    {
      if (this.colorGallery == null)
      {
        return;
      }

      this.colorGallery.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(this.OnMouseLeftButtonDown));
      this.colorGallery.KeyDown -= this.OnKeyDown;
    }

    private void OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
    {
      // Clicks while the drop-down is closed pass through untouched.
      if (this.AssociatedObject.IsOpen == false)
      {
        return;
      }

      ListBoxItem listBoxItem = null;
      // Walks up the visual ancestors of the clicked element. Only a click inside a ListBoxItem,
      // that is on a color, closes the drop-down; other clicks in the gallery are still marked
      // handled.
      var dependencyObject = e.OriginalSource as DependencyObject;
      while (dependencyObject != null)
      {
        dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
        listBoxItem = dependencyObject as ListBoxItem;

        if (listBoxItem != null)
        {
          break;
        }
      }

      if (listBoxItem != null)
      {
        this.AssociatedObject.IsOpen = false;
      }

      e.Handled = true;
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
      bool invokeCommand = false;

      // Only Return is acted on; other keys reach the gallery unhandled.
      switch (e.Key)
      {
        case Key.Return:
          this.AssociatedObject.IsOpen = false;
          invokeCommand = true;
          break;
      }

      if (invokeCommand)
      {
        e.Handled = true;
      }
    }
  }
}
