/*
 * Keeps the selection of a list box visible and turns mouse-wheel motion into horizontal
 * scrolling. A selection change scrolls to the newly selected item, falling back to the removed
 * item and then to SelectedItem. Wheel events scroll the first ScrollViewer found inside the list
 * box one line left or right.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace ElveDex.Common.Behaviors
{
  public class ScrollIntoViewBehavior : Behavior<ListBox>
  {
    protected override void OnAttached()
    {
      ListBox listbox = this.AssociatedObject;
      listbox.SelectionChanged += this.OnListBoxSelectionChanged;
      listbox.PreviewMouseWheel += OnListBoxPreviewMouseWheel;
    }

    protected override void OnDetaching()
    {
      ListBox listbox = this.AssociatedObject;
      listbox.SelectionChanged -= this.OnListBoxSelectionChanged;
      listbox.PreviewMouseWheel -= OnListBoxPreviewMouseWheel;
    }

    void OnListBoxPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      var listBox = sender as ListBox;
      if (listBox == null)
        return;
      var scrollViewer = this.FindVisualChild<ScrollViewer>(listBox);
      if (scrollViewer!=null)
      {
        // A positive Delta, with the wheel rolled away from the user, moves one line left; zero or
        // negative moves one line right.
        if (e.Delta > 0)
        {
          scrollViewer.LineLeft();
        }
        else
        {
          scrollViewer.LineRight();
        }
      }
    }

    private void OnListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ListBox lb = this.AssociatedObject;
      // When several items are added at once, only the first is brought into view.
      if (e.AddedItems.Count > 0)
      {
        lb.ScrollIntoView(e.AddedItems[0]);
      }
      else if (e.RemovedItems.Count > 0)
      {
        lb.ScrollIntoView(e.RemovedItems[0]);
      }
      else
      {
        lb.ScrollIntoView(lb.SelectedItem);
      }
    }

    /// <summary>
    /// Depth-first search that checks each child and then descends into it before the next sibling,
    /// returning the first TChildItem found. Returns null when there is none, for example before
    /// the template is applied.
    /// </summary>
    private TChildItem FindVisualChild<TChildItem>(DependencyObject obj) where TChildItem : DependencyObject
    {
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
      {
        DependencyObject child = VisualTreeHelper.GetChild(obj, i);

        if (child != null && child is TChildItem)
          return (TChildItem)child;
        else
        {
          TChildItem childOfChild = FindVisualChild<TChildItem>(child);

          if (childOfChild != null)
            return childOfChild;
        }
      }

      return null;
    }
  }
}
