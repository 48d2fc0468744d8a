/*
 * Scroll viewer that reads the mouse wheel by the exact modifier keys held. With no modifier it
 * scrolls vertically, with Shift it scrolls horizontally, and with Ctrl it zooms. Zooming first
 * uses the bindable ZoomInCommand or ZoomOutCommand property. Only when the needed one is null
 * does it fall back to the shared CommonCommands command, targeted at this control.
 */
using System.Windows;
using System.Windows.Input;

using ElveDex.Common.Commands;

namespace ElveDex.Common.Controls
{
  public class EnhancedScrollViewer : ScrollViewerWithPanning
  {
    public EnhancedScrollViewer()
    {
    }

    #region Commands

    public ICommand ZoomInCommand
    {
      get { return (ICommand)GetValue(ZoomInCommandProperty); }
      set { SetValue(ZoomInCommandProperty, value); }
    }

    public static readonly DependencyProperty ZoomInCommandProperty =
     DependencyProperty.Register("ZoomInCommand", typeof(ICommand),
      typeof(EnhancedScrollViewer), new PropertyMetadata(null));

    public ICommand ZoomOutCommand
    {
      get { return (ICommand)GetValue(ZoomOutCommandProperty); }
      set { SetValue(ZoomOutCommandProperty, value); }
    }

    public static readonly DependencyProperty ZoomOutCommandProperty =
     DependencyProperty.Register("ZoomOutCommand", typeof(ICommand),
      typeof(EnhancedScrollViewer), new PropertyMetadata(null));
    #endregion

    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {
      if (ScrollInfo != null)
      {
        // Keyboard.Modifiers must equal a single value exactly, so a combination such as
        // Ctrl+Shift falls through to the base handling, as does a null ScrollInfo.
        switch (Keyboard.Modifiers)
        {
          case ModifierKeys.None:
            ScrollVertically(e);
            return;

          case ModifierKeys.Shift:
            ScrollHorizontally(e);
            return;

          case ModifierKeys.Control:
            Zoom(e);
            return;
        }
      }

      base.OnMouseWheel(e);
    }

    private void ScrollHorizontally(MouseWheelEventArgs e)
    {
      // A negative Delta means the wheel turned toward the user, which scrolls right; zero or a
      // positive Delta scrolls left.
      if (e.Delta < 0)
      {
        ScrollInfo.MouseWheelRight();
      }
      else
      {
        ScrollInfo.MouseWheelLeft();
      }

      e.Handled = true;
    }

    private void ScrollVertically(MouseWheelEventArgs e)
    {
      if (e.Delta < 0)
      {
        ScrollInfo.MouseWheelDown();
      }
      else
      {
        ScrollInfo.MouseWheelUp();
      }

      e.Handled = true;
    }

    private void Zoom(MouseWheelEventArgs e)
    {
      // A negative Delta zooms out and any other value zooms in; a bound command runs without a
      // CanExecute check, while the CommonCommands fallback is checked first.
      if (e.Delta < 0)
      {
        if (ZoomOutCommand != null)
        {
          ZoomOutCommand.Execute(null);
          e.Handled = true;
          return;
        }

        if (CommonCommands.ZoomOutCommand.CanExecute(null, this))
        {
          CommonCommands.ZoomOutCommand.Execute(null, this);
        }
      }
      else
      {
        if (ZoomInCommand != null)
        {
          ZoomInCommand.Execute(null);
          e.Handled = true;
          return;
        }

        if (CommonCommands.ZoomInCommand.CanExecute(null, this))
        {
          CommonCommands.ZoomInCommand.Execute(null, this);
        }
      }

      // The event is marked handled even when the fallback cannot execute, so Ctrl+wheel never
      // reaches the base scrolling.
      e.Handled = true;
    }
  }
}
