namespace Basler.Pylon.Controls.WPF.Behaviors
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Basler.Pylon.Controls.WPF.Common;
    using Basler.Pylon.Controls.WPF.Converters;
    using Basler.Pylon.Controls.WPF.Primitives;

    /// <summary>
    /// Provides some kind of replacement for TreeViewItem to be able to select item by a single click.
    /// </summary>
    public partial class ParameterTreeViewItemBehavior
    {
        /// <summary>
        /// The expand by single click property
        /// </summary>
        public static readonly DependencyProperty ExpandBySingleClickProperty = DependencyProperty.RegisterAttached(
            "ExpandBySingleClick", typeof(bool), typeof(ParameterTreeViewItemBehavior), new PropertyMetadata(false, PropertyChangedCallback));

        /// <summary>
        /// The content presenter property
        /// </summary>
        public static readonly DependencyProperty ContentPresenterProperty = DependencyProperty.RegisterAttached(
            "ContentPresenter", typeof(ContentPresenter), typeof(ParameterTreeViewItemBehavior), new PropertyMetadata(null));

        /// <summary>
        /// The expand collapse single category keys property
        /// </summary>
        public static readonly DependencyProperty ExpandCollapseSingleCategoryKeysProperty =
            DependencyProperty.RegisterAttached(
                "ExpandCollapseSingleCategoryKeys", typeof(IList<KeyGesture>), typeof(ParameterTreeViewItemBehavior), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// <summary>
        /// The expand single category keys property
        /// </summary>
        public static readonly DependencyProperty ExpandSingleCategoryKeysProperty =
            DependencyProperty.RegisterAttached(
                "ExpandSingleCategoryKeys", typeof(IList<KeyGesture>), typeof(ParameterTreeViewItemBehavior), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// <summary>
        /// The collapse single category keys property
        /// </summary>
        public static readonly DependencyProperty CollapseSingleCategoryKeysProperty =
            DependencyProperty.RegisterAttached(
                "CollapseSingleCategoryKeys", typeof(IList<KeyGesture>), typeof(ParameterTreeViewItemBehavior), new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// <summary>
        /// The is mouse down property
        /// </summary>
        public static readonly DependencyProperty IsMouseDownProperty = DependencyProperty.RegisterAttached(
            "IsMouseDown", typeof(bool), typeof(ParameterTreeViewItemBehavior), null);

        /// <summary>
        /// Sets the expand by single click.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static void SetExpandBySingleClick(UIElement element, bool value)
        {
            element.SetValue(ExpandBySingleClickProperty, value);
        }

        /// <summary>
        /// Gets the expand by single click.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>A bool.</returns>
        public static bool GetExpandBySingleClick(UIElement element)
        {
            return (bool)element.GetValue(ExpandBySingleClickProperty);
        }

        /// <summary>
        /// Sets the content presenter.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The value.</param>
        public static void SetContentPresenter(UIElement element, ContentPresenter value)
        {
            element.SetValue(ContentPresenterProperty, value);
        }

        /// <summary>
        /// Gets the content presenter.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>A ContentPresenter.</returns>
        public static ContentPresenter GetContentPresenter(UIElement element)
        {
            return (ContentPresenter)element.GetValue(ContentPresenterProperty);
        }

        /// <summary>
        /// Sets the expand collapse single category keys.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The value.</param>
        public static void SetExpandCollapseSingleCategoryKeys(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(ExpandCollapseSingleCategoryKeysProperty, value);
        }

        /// <summary>
        /// Gets the expand collapse single category keys.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>A list of key gestures.</returns>
        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetExpandCollapseSingleCategoryKeys(UIElement element)
        {
            return (IList<KeyGesture>)element.GetValue(ExpandCollapseSingleCategoryKeysProperty);
        }

        /// <summary>
        /// Sets the expand single category keys.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The value.</param>
        public static void SetExpandSingleCategoryKeys(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(ExpandSingleCategoryKeysProperty, value);
        }

        /// <summary>
        /// Gets the expand single category keys.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>A list of key gestures.</returns>
        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetExpandSingleCategoryKeys(UIElement element)
        {
            return (IList<KeyGesture>)element.GetValue(ExpandSingleCategoryKeysProperty);
        }

        /// <summary>
        /// Sets the collapse single category keys.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The value.</param>
        public static void SetCollapseSingleCategoryKeys(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(CollapseSingleCategoryKeysProperty, value);
        }

        /// <summary>
        /// Gets the collapse single category keys.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>A list of key gestures.</returns>
        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetCollapseSingleCategoryKeys(UIElement element)
        {
            return (IList<KeyGesture>)element.GetValue(CollapseSingleCategoryKeysProperty);
        }

        /// <summary>
        /// Sets the is mouse down.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static void SetIsMouseDown(UIElement element, bool value)
        {
            element.SetValue(IsMouseDownProperty, value);
        }

        /// <summary>
        /// Gets the is mouse down.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>A bool.</returns>
        public static bool GetIsMouseDown(UIElement element)
        {
            return (bool)element.GetValue(IsMouseDownProperty);
        }

        /// <summary>
        /// Properties the changed callback.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="dependencyPropertyChangedEventArgs">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // This is a hard cast. Attaching any of these properties to an element that is not a
            // FrameworkElement throws here.
            var fe = (FrameworkElement)dependencyObject;
            // Every attached property shares this callback, so it can run several times for the
            // same element. Unsubscribing before each subscribe keeps every handler attached once,
            // so a click never toggles a category twice.
            fe.MouseLeftButtonUp -= OnMouseLeftButtonUp;
            fe.MouseLeftButtonUp += OnMouseLeftButtonUp;
            fe.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            fe.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            fe.MouseLeave -= OnMouseLeave;
            fe.MouseLeave += OnMouseLeave;
            fe.LostFocus -= OnLostFocus;
            fe.LostFocus += OnLostFocus;
            fe.PreviewKeyDown -= OnPreviewKeyDown;
            fe.PreviewKeyDown += OnPreviewKeyDown;
            fe.PreviewKeyUp -= OnPreviewKeyUp;
            fe.PreviewKeyUp += OnPreviewKeyUp;
            // Removing the handler before adding it keeps exactly one subscription, even though
            // this callback runs again each time any of the attached properties changes.
            fe.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(OnMouseLeftButtonDown));
            // Registered with handledEventsToo set to true, so this handler still runs after the
            // tree view or an item has already marked the mouse-down as handled. A plain +=
            // subscription would miss those clicks, and IsMouseDown would never be set.
            fe.AddHandler(UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(OnMouseLeftButtonDown), true);
        }

        /// <summary>
        /// Called when [lost focus].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private static void OnLostFocus(object sender, RoutedEventArgs e)
        {
            var enhancedTreeView = sender as EnhancedTreeView;
            if (enhancedTreeView != null)
            {
                // Focus leaving the tree ends any pending press, so the pressed state of the
                // selected item is cleared.
                var tvi = (TreeViewItem)FindTreeItem<TreeViewItem>(enhancedTreeView, enhancedTreeView.SelectedItem);
                if (tvi != null)
                {
                    SetIsMouseDown(tvi, false);
                }
            }
        }

        /// <summary>
        /// Called when [mouse leave].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            var enhancedTreeView = sender as EnhancedTreeView;
            if (enhancedTreeView != null)
            {
                // Moving the pointer out of the tree is treated like releasing the button. Without
                // this, a press that ends outside the tree would leave IsMouseDown set to true.
                var tvi = (TreeViewItem)FindTreeItem<TreeViewItem>(enhancedTreeView, enhancedTreeView.SelectedItem);
                if (tvi != null)
                {
                    SetIsMouseDown(tvi, false);
                }
            }
        }

        /// <summary>
        /// Called when [preview mouse left button down].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var enhancedTreeView = sender as EnhancedTreeView;
            if (enhancedTreeView == null)
            {
                return;
            }

            Point hitPoint = e.GetPosition((UIElement)sender);
            // Hit testing happens in the preview phase, so the selection is updated before the
            // clicked editor processes the press.
            var dependencyObject = enhancedTreeView.InputHitTest(hitPoint) as DependencyObject;
            if (dependencyObject == null)
            {
                return;
            }

            var parameterControl = dependencyObject.FindParent<BaseParameterControl>();
            if (parameterControl != null)
            {
                var treeViewItem = parameterControl.FindParent<EnhancedTreeViewItem>();
                if (treeViewItem == null)
                {
                    return;
                }

                // Clicks on enum editors do not change the selection here. The combo box handles
                // them itself.
                if (!(parameterControl is EnumParameterControl))
                {
                    // The selection moves to the clicked setting only while the current selection
                    // is not a command. This leaves a selected command item in place, which could
                    // be the target of the pending click.
                    INodeBasedItem nodeBasedItem = enhancedTreeView.SelectedObject as INodeBasedItem;
                    if (nodeBasedItem == null
                        || nodeBasedItem.Node.ParameterNodeType != Basler.Pylon.Controls.Common.ParameterPropertyEnums.ParameterType.Command)
                    {
                        enhancedTreeView.SelectedObject = treeViewItem.DataContext;
                    }
                }
            }
        }

        /// <summary>
        /// Called when [mouse left button down].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private static void OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (ShouldEventBeIgnored((UIElement)sender))
            {
                return;
            }

            // The handler is registered as a RoutedEventHandler, so the arguments must be cast
            // back to mouse arguments before a position can be read.
            var mouseButtonEventArgs = e as MouseEventArgs;
            if (mouseButtonEventArgs == null)
            {
                return;
            }

            Point hitPoint = mouseButtonEventArgs.GetPosition((UIElement)sender);
            var dependencyObject = ((UIElement)sender).InputHitTest(hitPoint) as DependencyObject;
            // Walks up from the hit element to the enclosing TreeViewItem, so clicks on any part
            // of the row's template count for that row.
            var tvi = dependencyObject.GetDependencyObjectFromVisualTree(typeof(TreeViewItem)) as TreeViewItem;
            if (tvi != null)
            {
                SetIsMouseDown(tvi, true);
            }
        }

        /// <summary>
        /// Called when [mouse left button up].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="mouseButtonEventArgs">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private static void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Clicks that end while a combo box entry or a slider part has focus are ignored.
            // Otherwise the release would toggle the category or steal focus from that control.
            if (ShouldEventBeIgnored((UIElement)sender))
            {
                return;
            }

            Point hitPoint = mouseButtonEventArgs.GetPosition((UIElement)sender);
            var dependencyObject = ((UIElement)sender).InputHitTest(hitPoint) as DependencyObject;
            var tvi = dependencyObject.GetDependencyObjectFromVisualTree(typeof(TreeViewItem)) as TreeViewItem;
            if (tvi != null)
            {
                // If the clicked item is not the selected one yet, the flag is cleared on the item
                // that was selected before. This stops the old item from staying marked as
                // pressed.
                if (tvi.IsSelected)
                {
                    SetIsMouseDown(tvi, false);
                }
                else
                {
                    var enhancedTreeView = sender as EnhancedTreeView;
                    if (enhancedTreeView != null)
                    {
                        var treeViewItem = (TreeViewItem)FindTreeItem<TreeViewItem>(enhancedTreeView, enhancedTreeView.SelectedItem);
                        if (treeViewItem != null)
                        {
                            SetIsMouseDown(treeViewItem, false);
                        }
                    }
                }

                // The clicked item takes keyboard focus before its editor is looked up, so the key
                // handlers see the item as the focus source when no editor is found.
                tvi.Focus();
            }

            if (tvi != null)
            {
                Control cp = null;
                var category = tvi.DataContext as Category;
                if (category != null)
                {
                    // A click on a category header flips its expansion state. A second click on
                    // the same header collapses it again.
                    category.IsExpanded = !category.IsExpanded;

                    // A selector category carries its own editor in the header, so focus moves to
                    // that editor the same way it does for a leaf.
                    if (category is ISelectorCategory)
                    {
                        cp = tvi.FindChild<BaseParameterControl, IConcreteParameterControl>();
                    }
                }
                else if (tvi.DataContext is ILeaf)
                {
                    cp = tvi.FindChild<BaseParameterControl, IConcreteParameterControl>();
                }

                if (cp != null)
                {
                    cp.Focus();
                }
            }
        }

        /// <summary>
        /// Called when [preview key up].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private static void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            var enhancedTreeView = sender as EnhancedTreeView;
            if (enhancedTreeView == null)
            {
                return;
            }

            DependencyObject dobj = FocusManager.GetFocusScope(sender as DependencyObject);
            var focusedElement = FocusManager.GetFocusedElement(dobj);

            // if textbox has focus then do not send key events
            if (focusedElement is TextBox)
            {
                return;
            }

            // When focus sits inside an editor rather than on an item, a key release returns focus
            // to the selected category's item. It does this only when the selection is a category.
            if (!(focusedElement is TreeViewItem))
            {
                var category = enhancedTreeView.SelectedItem as ICategory;
                if (category == null)
                {
                    return;
                }

                // An open selector combo box keeps focus, so arrow keys choose its entries instead
                // of moving through the tree.
                if (category is INodeBasedItemSelectorCategory
                    && focusedElement is ComboBoxItem)
                {
                    // Selector entry selection is supposed to happen through combo box popup.
                    return;
                }

                var treeViewItem = (TreeViewItem)FindTreeItem<TreeViewItem>(enhancedTreeView, enhancedTreeView.SelectedItem);
                if (treeViewItem == null)
                {
                    return;
                }

                // Restore focus first
                treeViewItem.Focus();
                return;
            }

            // A key release on a leaf item passes focus down to its editor, so the user can type
            // straight into the value.
            if (((TreeViewItem)focusedElement).DataContext is ILeaf)
            {
                var bpc = ((DependencyObject)focusedElement).FindChild<BaseParameterControl, IConcreteParameterControl>();
                if (bpc != null)
                {
                    bpc.Focus();
                }
            }
        }

        /// <summary>
        /// Called when [preview key down].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var enhancedTreeView = sender as EnhancedTreeView;
            if (enhancedTreeView == null)
            {
                return;
            }

            // The gesture lists are checked in a fixed order: toggle, then expand, then collapse.
            // If one key appears in more than one list, only the first match takes effect.
            var ecc = GetExpandCollapseSingleCategoryKeys(enhancedTreeView);
            if (KeyboardHelper.IsShortcutMatches(ecc, e.Key))
            {
                var category = enhancedTreeView.SelectedObject as ICategory;
                if (category == null)
                {
                    // When the selection is not a category, the method returns without setting
                    // Handled, so the tree's default key handling still runs.
                    return;
                }

                // Toggling a selector category takes two steps. The first press expands it, and
                // the second press opens its entry list. It never collapses the category, and once
                // the list is open, further presses do nothing.
                if (category is INodeBasedItemSelectorCategory)
                {
                    if (category.IsExpanded)
                    {
                        if (((INodeBasedItemSelectorCategory)category).IsEntriesOpened)
                        {
                            return;
                        }

                        ((INodeBasedItemSelectorCategory)category).IsEntriesOpened = true;
                    }
                    else
                    {
                        category.IsExpanded = true;
                    }
                }
                else
                {
                    category.IsExpanded = !category.IsExpanded;
                }

                e.Handled = true;
                return;
            }

            var ec = GetExpandSingleCategoryKeys(enhancedTreeView);
            if (KeyboardHelper.IsShortcutMatches(ec, e.Key))
            {
                var category = enhancedTreeView.SelectedObject as ICategory;
                if (category == null)
                {
                    return;
                }

                category.IsExpanded = true;

                e.Handled = true;
                return;
            }

            var cc = GetCollapseSingleCategoryKeys(enhancedTreeView);
            if (KeyboardHelper.IsShortcutMatches(cc, e.Key))
            {
                var category = enhancedTreeView.SelectedObject as ICategory;
                if (category == null)
                {
                    return;
                }

                // Collapsing a selector category first closes an open entry list. Only a second
                // press collapses the category itself.
                if (category is INodeBasedItemSelectorCategory)
                {
                    if (((INodeBasedItemSelectorCategory)category).IsEntriesOpened)
                    {
                        ((INodeBasedItemSelectorCategory)category).IsEntriesOpened = false;
                    }
                    else
                    {
                        category.IsExpanded = false;
                    }
                }
                else
                {
                    category.IsExpanded = false;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Determines whether [should event be ignored] [the specified sender].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns><c>true</c> if it should; otherwise, <c>false</c>.</returns>
        private static bool ShouldEventBeIgnored(UIElement sender)
        {
            // The focused element is looked up in the sender's focus scope, not through keyboard
            // focus. The result therefore reflects the logical focus inside the tree's window.
            DependencyObject dobj = FocusManager.GetFocusScope(sender as DependencyObject);
            var focusedElement = FocusManager.GetFocusedElement(dobj) as FrameworkElement;
            if (focusedElement != null)
            {
                if (focusedElement is ComboBoxItem)
                {
                    return true;
                }

                // These template part names identify the parts of the slider editor. Clicks
                // finished while one of them has focus belong to the slider, not to the tree item.
                if (focusedElement.Name == "PART_SliderMinusRepeatButton"
                    || focusedElement.Name == "PART_SliderPlusRepeatButton"
                    || focusedElement.Name == "PART_SliderScrollViewer"
                    || focusedElement.Name == "PART_Slider")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the generated container of an item in the tree, searching the child containers
        /// depth first; null when no generated container holds the item.
        /// </summary>
        private static DependencyObject FindTreeItem<T>(ItemsControl parent, object item) where T : ItemsControl
        {
            if (parent == null || item == null)
            {
                return null;
            }

            var container = parent.ItemContainerGenerator.ContainerFromItem(item) as T;
            if (container != null)
            {
                return container;
            }

            foreach (var child in parent.Items)
            {
                var found = FindTreeItem<T>(parent.ItemContainerGenerator.ContainerFromItem(child) as ItemsControl, item);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
