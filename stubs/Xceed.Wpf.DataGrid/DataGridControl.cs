// Stands in for Xceed.Wpf.DataGrid's DataGridControl: the WPF DataGrid, with the selection
// callback, row containers and row selector pane that the callers use.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.DataGrid
{
    public class DataGridControl : System.Windows.Controls.DataGrid
    {
        public DependencyObject GetContainerFromItem(object item)
        {
            return ItemContainerGenerator.ContainerFromItem(item);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DataRow();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            OnSelectionChanged(new DataGridSelectionChangedEventArgs(e.RemovedItems, e.AddedItems));
        }

        protected virtual void OnSelectionChanged(DataGridSelectionChangedEventArgs e)
        {
        }
    }

    public class DataGridSelectionChangedEventArgs : RoutedEventArgs
    {
        public DataGridSelectionChangedEventArgs(System.Collections.IList removedItems, System.Collections.IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public System.Collections.IList RemovedItems { get; private set; }

        public System.Collections.IList AddedItems { get; private set; }
    }

    /// <summary>
    /// A grid row that ends its own edit.
    /// </summary>
    public class DataRow : DataGridRow
    {
        public bool IsBeingEdited
        {
            get { return IsEditing; }
        }

        public void EndEdit()
        {
            var grid = ItemsControl.ItemsControlFromItemContainer(this) as System.Windows.Controls.DataGrid;
            if (grid != null)
            {
                grid.CommitEdit(DataGridEditingUnit.Row, true);
            }
        }
    }

    public class RowSelectorPane : Border
    {
    }
}
