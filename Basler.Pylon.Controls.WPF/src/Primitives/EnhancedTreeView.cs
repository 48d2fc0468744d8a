namespace Basler.Pylon.Controls.WPF.Primitives
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    [System.ComponentModel.DesignTimeVisible(false)]
    public class EnhancedTreeView : TreeView
    {
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register(
                "SelectedObject",
                typeof(object),
                typeof(EnhancedTreeView),
                new PropertyMetadata(SelectedObjectChangedCallback));

        [System.ComponentModel.Bindable(true)]
        public object SelectedObject
        {
            get
            {
                return this.GetValue(SelectedObjectProperty);
            }

            set
            {
                this.SetValue(SelectedObjectProperty, value);
            }
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // Before containers are generated, a WPF placeholder object can appear as the selected
            // item. It is mapped to null so bindings never receive it.
            if (e.NewValue == null || e.NewValue.GetType().FullName == "MS.Internal.NamedObject")
            {
                this.SelectedObject = null;
            }
            else
            {
               this.SelectedObject = e.NewValue;
            }
            
            base.OnSelectedItemChanged(e);
        }

        /// <summary>
        /// Scrolls the tree so that the given item's header is at the top of the view; a null item
        /// is ignored.
        /// </summary>
        public void ScrollToTopOfView(TreeViewItem item)
        {
            ScrollItemIntoView(item, true);
        }

        /// <summary>
        /// Scrolls the tree so that the given item's header is at the bottom of the view; a null
        /// item is ignored.
        /// </summary>
        public void ScrollToBottomOfView(TreeViewItem item)
        {
            ScrollItemIntoView(item, false);
        }

        private void ScrollItemIntoView(TreeViewItem item, bool toTop)
        {
            var scrollViewer = Common.DependencyObjectHelper.FindChild<ScrollViewer>(this, null);
            if (item == null || scrollViewer == null || !item.IsDescendantOf(scrollViewer))
            {
                return;
            }

            var header = item.Template == null ? null : item.Template.FindName("PART_Header", item) as FrameworkElement;
            var headerHeight = header != null ? header.ActualHeight : item.ActualHeight;
            var top = item.TransformToAncestor(scrollViewer).Transform(new Point(0, 0)).Y;
            var offset = toTop ? top : top + headerHeight - scrollViewer.ViewportHeight;
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + offset);
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is EnhancedTreeViewItem);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new EnhancedTreeViewItem();
        }

        private static void SelectedObjectChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs eventArgs)
        {
            var tv = (EnhancedTreeView)obj;
            // Guards against re-entry: selecting the item raises OnSelectedItemChanged, which
            // writes SelectedObject back with the same reference.
            if (!ReferenceEquals(tv.SelectedItem, eventArgs.NewValue))
            {
                SelectItem(tv, eventArgs.NewValue, new Ref<bool>());
            }
        }

        private static bool SelectItem(ItemsControl parent, object itemToSelect, Ref<bool> found)
        {
            // Don't do anything if either parent or itemToSelect are null
            if (parent == null || itemToSelect == null)
            {
                return false;
            }

            //if found the item directly in the current ItemsControl then select it.
            var itemContainer = parent.ItemContainerGenerator.ContainerFromItem(itemToSelect) as TreeViewItem;
            if (itemContainer != null)
            {
                // Marks the item found and selected; the assignment chain makes the method return
                // true.
                return itemContainer.IsSelected = found.Value = true;
            }
            else
            {
                if (parent.Items.Count > 0)
                {
                    // Only iterate on children if itemContainer's items are
                    // generated: they're lazily generated!
                    if (parent.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        foreach (var item in parent.Items)
                        {
                            // Recurses depth-first into child containers. Children that are not
                            // generated yet give null, and that returns false at once.
                            var childNode = parent.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;
                            if (SelectItem(childNode, itemToSelect, found))
                            {
                                found.Value = true;
                                return true;
                            }
                        }
                    }
                    else if (parent.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.NotStarted && !found.Value)
                    {
                        // If items are not generated, we attach an event handler to select the item when it'll finish and we'll give it another try (above)
                        // Event will not be raised when collapsed
                        // Also, event will be raised event if item count is 0, but not if we already found our item.
                        EventHandler handler = null;
                        handler = (s, e) =>
                                      {
                                          // If the ItemsControl we're waiting for finished its generation
                                          if (parent.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated
                                              || found.Value)
                                          {
                                              // The handler detaches itself, so each pending
                                              // container retries at most once.
                                              parent.ItemContainerGenerator.StatusChanged -= handler;
                                              if (!found.Value)
                                              {
                                                  SelectItem(parent, itemToSelect, found);
                                              }
                                          }
                                      };
                        parent.ItemContainerGenerator.StatusChanged += handler;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reference box so the found flag set in nested recursion and in deferred handlers is seen
        /// by all of them.
        /// </summary>
        private class Ref<T>
        {
            public T Value { get; set; }
        }
    }
}
