/*
 * Ties the keyboard focus of the attached element to IsActive. Turning it true focuses the element
 * unless focus is already inside it. Turning it false clears keyboard focus and resets the
 * remembered element of the focus scope. Changes made before attaching are ignored, and OnAttached
 * applies an IsActive value that is already true.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ElveDex.Common.Behaviors
{
  public class FocusOnActivateBehavior : Behavior<FrameworkElement>
  {
    public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
      "IsActive",
      typeof(bool),
      typeof(FocusOnActivateBehavior),
      new PropertyMetadata(false, OnIsActiveChanged));

    public bool IsActive
    {
      get
      {
        return (bool)GetValue(IsActiveProperty);
    }

      set
      {
        this.SetValue(IsActiveProperty, value);
      }
    }

    protected override void OnAttached()
    {
      if (this.IsActive == true && this.AssociatedObject.IsKeyboardFocusWithin == false)
      {
        this.AssociatedObject.Focus();
      }
    }

    private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((FocusOnActivateBehavior)(d)).OnIsActiveChanged(e);
    }

    private void OnIsActiveChanged(DependencyPropertyChangedEventArgs e)
    {
      if (this.AssociatedObject == null)
      {
        return;
      }

      if (this.IsActive == true)
      {
        if (this.AssociatedObject.IsKeyboardFocusWithin == false)
        {
          // Focus is requested later through the dispatcher rather than inside the property-change
          // callback.
          this.Dispatcher.BeginInvoke(new System.Action(() => this.AssociatedObject.Focus()));
        }
      }
      else
      {
        Keyboard.ClearFocus();
        var focusScope = FocusManager.GetFocusScope(this.AssociatedObject);
        if (focusScope == null)
        {
          return;
        }

        // Making the scope its own focused element drops this element as the scope's logical
        // focus, so it is not refocused when the scope regains focus.
        FocusManager.SetFocusedElement(focusScope, focusScope as IInputElement);
      }
    }

  }
}
