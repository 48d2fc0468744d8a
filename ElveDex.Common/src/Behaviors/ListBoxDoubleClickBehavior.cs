/*
 * Runs Command with the data item of the ListBoxItem that was double-clicked in the attached list
 * box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

using Xceed.Wpf.AvalonDock.Controls;

namespace ElveDex.Common.Behaviors
{
  public class ListBoxDoubleClickBehavior : Behavior<ListBox>
  {
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
      "Command",
      typeof(ICommand),
      typeof(ListBoxDoubleClickBehavior));

    public ICommand Command
    {
      get
      {
        return (ICommand)this.GetValue(CommandProperty);
      }

      set
      {
        this.SetValue(CommandProperty, value);
      }
    }

    protected override void OnAttached()
    {
      this.AssociatedObject.MouseDoubleClick += this.AssociatedObjectOnMouseDoubleClick;

      base.OnAttached();
    }

    protected override void OnDetaching()
    {
      this.AssociatedObject.MouseDoubleClick -= this.AssociatedObjectOnMouseDoubleClick;

      base.OnDetaching();
    }

    private void AssociatedObjectOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      var element = e.OriginalSource as UIElement;
      // The search starts from the element under the pointer; a double-click on empty space or on
      // a scroll bar finds no item and does nothing.
      var item = element?.FindVisualAncestor<ListBoxItem>();
      if (item == null)
      {
        return;
      }

      // A null Command, or one whose CanExecute returns false, is skipped; the item's Content,
      // normally the bound data object, is the parameter.
      if (this.Command?.CanExecute(item.Content) == true)
      {
        this.Command.Execute(item.Content);
      }
    }
  }
}
