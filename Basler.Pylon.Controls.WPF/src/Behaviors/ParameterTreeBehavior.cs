using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Basler.Pylon.Controls.WPF.Common;
using Basler.Pylon.Controls.WPF.Converters;
using Basler.Pylon.Controls.WPF.Primitives;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
    /// <summary>
    /// Represents a behavior of UI-Elements like <see cref="ParameterTreeControl"/>.
    /// </summary>
    public static class ParameterTreeBehavior
    {
        #region Dependency properties
        /// <summary>
        /// Identifies the ShowHideDescriptionKeys dependency property.
        /// </summary>
        /// <remarks>
        /// When this keys are pressed pressed, the property <see cref="ParameterTreeControl.IsShowDescriptionEnabled"/> is inverted.
        /// </remarks>
        public static readonly DependencyProperty ShowHideDescriptionKeysProperty;

        /// <summary>
        /// Identifies the RefreshKeys dependency property.
        /// </summary>
        /// <remarks>
        /// When this keys are pressed pressed, the <see cref="ParameterTreeControl.Refresh"/> command is invoked.
        /// </remarks>
        public static readonly DependencyProperty RefreshKeysProperty;

        /// <summary>
        /// Identifies the PollingOnOffKeys dependency property.
        /// </summary>
        /// <remarks>
        /// When this keys are pressed pressed, the property <see cref="ParameterTreeControl.IsParametersAutoPollingEnabled"/> is inverted.
        /// </remarks>
        public static readonly DependencyProperty PollingOnOffKeysProperty;

        /// <summary>
        /// Identifies the ExpandAllSecondLevelCategoriesKeys dependency property.
        /// </summary>
        /// <remarks>
        /// When this keys are pressed pressed, all parameters within second level categories (Subtrees) are visualized.
        /// </remarks>
        public static readonly DependencyProperty ExpandAllSecondLevelCategoriesKeysProperty;

        /// <summary>
        /// Identifies the CollapseAllSecondLevelCategoriesKeys dependency property.
        /// </summary>
        /// <remarks>
        /// When this keys are pressed pressed, all parameters within second level categories (Subtrees) are collapsed.
        /// </remarks>
        public static readonly DependencyProperty CollapseAllSecondLevelCategoriesKeysProperty;

        /// <summary>
        /// Identifies the MoveSelectionDownKeys dependency property.
        /// </summary>
        /// <remarks>
        /// When this keys are pressed pressed, focus is moved to the parameter one below of the currently focused one.
        /// </remarks>
        public static readonly DependencyProperty MoveSelectionDownKeysProperty;

        /// <summary>
        /// Identifies the MoveSelectionUpKeys dependency property.
        /// </summary>
        /// <remarks>
        /// When this keys are pressed pressed, focus is moved to the parameter one above of the currently focused one.
        /// </remarks>
        public static readonly DependencyProperty MoveSelectionUpKeysProperty;
        #endregion Dependency properties

        #region Constructors
        /// <summary>
        /// Initializes the <see cref="ParameterTreeBehavior"/> class.
        /// </summary>
        static ParameterTreeBehavior( )
        {
            // A single callback serves every key property, because each one only has to make sure
            // the same two handlers are attached.
            PropertyChangedCallback callback = PropertyChangedCallback;

            // The type is a list of gestures so that one action can have several shortcuts; the
            // getters carry a converter that reads them from a semicolon-separated string.
            ShowHideDescriptionKeysProperty = DependencyProperty.RegisterAttached("ShowHideDescriptionKeys", typeof(IList<KeyGesture>), typeof(ParameterTreeBehavior), new FrameworkPropertyMetadata(callback));
            RefreshKeysProperty = DependencyProperty.RegisterAttached("RefreshKeys", typeof(IList<KeyGesture>), typeof(ParameterTreeBehavior), new FrameworkPropertyMetadata(callback));
            PollingOnOffKeysProperty = DependencyProperty.RegisterAttached("PollingOnOffKeys", typeof(IList<KeyGesture>), typeof(ParameterTreeBehavior), new FrameworkPropertyMetadata(callback));
            ExpandAllSecondLevelCategoriesKeysProperty = DependencyProperty.RegisterAttached("ExpandAllSecondLevelCategoriesKeys", typeof(IList<KeyGesture>), typeof(ParameterTreeBehavior), new FrameworkPropertyMetadata(callback));
            CollapseAllSecondLevelCategoriesKeysProperty = DependencyProperty.RegisterAttached("CollapseAllSecondLevelCategoriesKeys", typeof(IList<KeyGesture>), typeof(ParameterTreeBehavior), new FrameworkPropertyMetadata(callback));
            MoveSelectionDownKeysProperty = DependencyProperty.RegisterAttached("MoveSelectionDownKeys", typeof(IList<KeyGesture>), typeof(ParameterTreeBehavior), new FrameworkPropertyMetadata(callback));
            MoveSelectionUpKeysProperty = DependencyProperty.RegisterAttached("MoveSelectionUpKeys", typeof(IList<KeyGesture>), typeof(ParameterTreeBehavior), new FrameworkPropertyMetadata(callback));
        }
        #endregion Constructors

        #region Static properties
        /// <summary>
        /// Assigns the property <see cref="ShowHideDescriptionKeysProperty"/> to the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to assign the key gestures to.</param>
        /// <param name="value">The key gestures to assign to the parameter tree.</param>
        public static void SetShowHideDescriptionKeys(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(ShowHideDescriptionKeysProperty, value);
        }

        /// <summary>
        /// Retrieves the key gestures from the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to get key gestures from.</param>
        /// <returns>The key gestures of the parameter tree.</returns>
        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetShowHideDescriptionKeys(UIElement element)
        {
            return (IList<KeyGesture>) element.GetValue(ShowHideDescriptionKeysProperty);
        }

        /// <summary>
        /// Assigns the property <see cref="RefreshKeysProperty"/> to the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to assign the key gestures to.</param>
        /// <param name="value">The key gestures to assign to the parameter tree.</param>
        public static void SetRefreshKeys(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(RefreshKeysProperty, value);
        }

        /// <summary>
        /// Retrieves the key gestures from the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to get key gestures from.</param>
        /// <returns>The key gestures of the parameter tree.</returns>
        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetRefreshKeys(UIElement element)
        {
            return (IList<KeyGesture>) element.GetValue(RefreshKeysProperty);
        }

        /// <summary>
        /// Assigns the property <see cref="PollingOnOffKeysProperty"/> to the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to assign the key gestures to.</param>
        /// <param name="value">The key gestures to assign to the parameter tree.</param>
        public static void SetPollingOnOffKeys(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(PollingOnOffKeysProperty, value);
        }

        /// <summary>
        /// Retrieves the key gestures from the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to get key gestures from.</param>
        /// <returns>The key gestures of the parameter tree.</returns>
        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetPollingOnOffKeys(UIElement element)
        {
            return (IList<KeyGesture>) element.GetValue(PollingOnOffKeysProperty);
        }

        /// <summary>
        /// Assigns the property <see cref="ExpandAllSecondLevelCategoriesKeysProperty"/> to the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to assign the key gestures to.</param>
        /// <param name="value">The key gestures to assign to the parameter tree.</param>
        public static void SetExpandAllSecondLevelCategoriesKeys(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(ExpandAllSecondLevelCategoriesKeysProperty, value);
        }

        /// <summary>
        /// Retrieves the key gestures from the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to get key gestures from.</param>
        /// <returns>The key gestures of the parameter tree.</returns>
        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetExpandAllSecondLevelCategoriesKeys(UIElement element)
        {
            return (IList<KeyGesture>) element.GetValue(ExpandAllSecondLevelCategoriesKeysProperty);
        }

        /// <summary>
        /// Assigns the property <see cref="CollapseAllSecondLevelCategoriesKeysProperty"/> to the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to assign the key gestures to.</param>
        /// <param name="value">The key gestures to assign to the parameter tree.</param>
        public static void SetCollapseAllSecondLevelCategoriesKeys(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(CollapseAllSecondLevelCategoriesKeysProperty, value);
        }

        /// <summary>
        /// Retrieves the key gestures from the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to get key gestures from.</param>
        /// <returns>The key gestures of the parameter tree.</returns>
        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetCollapseAllSecondLevelCategoriesKeys(UIElement element)
        {
            return (IList<KeyGesture>) element.GetValue(CollapseAllSecondLevelCategoriesKeysProperty);
        }

        /// <summary>
        /// Assigns the property <see cref="MoveSelectionDownKeysProperty"/> to the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to assign the key gestures to.</param>
        /// <param name="value">The key gestures to assign to the parameter tree.</param>
        public static void SetMoveSelectionDownKeys(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(MoveSelectionDownKeysProperty, value);
        }

        /// <summary>
        /// Retrieves the key gestures from the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to get key gestures from.</param>
        /// <returns>The key gestures of the parameter tree.</returns>
        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetMoveSelectionDownKeys(UIElement element)
        {
            return (IList<KeyGesture>) element.GetValue(MoveSelectionDownKeysProperty);
        }

        /// <summary>
        /// Assigns the property <see cref="MoveSelectionUpKeysProperty"/> to the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to assign the key gestures to.</param>
        /// <param name="value">The key gestures to assign to the parameter tree.</param>
        public static void SetMoveSelectionUpKeys(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(MoveSelectionUpKeysProperty, value);
        }

        /// <summary>
        /// Retrieves the key gestures from the parameter tree <paramref name="element"/>.
        /// </summary>
        /// <param name="element">The parameter tree to get key gestures from.</param>
        /// <returns>The key gestures of the parameter tree.</returns>
        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetMoveSelectionUpKeys(UIElement element)
        {
            return (IList<KeyGesture>) element.GetValue(MoveSelectionUpKeysProperty);
        }
        #endregion Static properties

        #region Event handling
        /// <summary>
        /// Occurs after setting new key gestures to one of the key properties for the specified parameter tree object.
        /// </summary>
        /// <param name="dependencyObject">The parameter tree element to attach the keyboard handlers to.</param>
        /// <param name="dependencyPropertyChangedEventArgs">Not used.</param>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // The cast throws if the property is set on something that is not a FrameworkElement.
            FrameworkElement element = (FrameworkElement) dependencyObject;
            // Removing before adding keeps exactly one subscription, even though this callback
            // runs on each change of any of the seven properties.
            element.PreviewKeyDown -= OnPreviewKeyDown;
            element.PreviewKeyDown += OnPreviewKeyDown;

            element.PreviewGotKeyboardFocus -= OnPreviewGotKeyboardFocus;
            element.PreviewGotKeyboardFocus += OnPreviewGotKeyboardFocus;
        }

        /// <summary>
        /// Occurs when KeyboardFocus is About to change from any other element inside the <see cref="ParameterTreeControl"/>
        /// Used to handle focus movement on <see cref="ParameterTreeControl"/> when using keyboard navigation.
        /// </summary>
        /// <param name="sender">The <see cref="ParameterTreeControl"/>.</param>
        /// <param name="e">Event arguments as created by the KeyboardFocus system.</param>
        private static void OnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ParameterTreeControl parameterTreeControl = sender as ParameterTreeControl;
            if (parameterTreeControl == null)
            {
                return;
            }

            // The tree view template part is found by name; without it, tabbing into the control
            // does not change the selection.
            EnhancedTreeView treeView = parameterTreeControl.FindChild< EnhancedTreeView >( "PART_ParameterTreeView" );

            if ( treeView != null )
            {
                // Select first entry when tabbing through the control.
                if (e.OldFocus is System.Windows.Controls.Primitives.ToggleButton && e.NewFocus is EnhancedTreeView)
                {
                    // Tabbing forward from a toggle button into the tree starts at the first
                    // parameter.
                    parameterTreeControl.MoveSelectionToFirst();
                }

                // Select last entry when tabbing through the control.
                if (e.OldFocus is System.Windows.Controls.TabItem && e.NewFocus is EnhancedTreeView)
                {
                    // Arriving from a tab item (Shift+Tab back into the tree) starts at the last
                    // parameter.
                    parameterTreeControl.MoveSelectionToLast();
                }
            }
        }

        /// <summary>
        /// Occurs when the user presses a key, while focus is on <see cref="ParameterTreeControl"/> element.
        /// </summary>
        /// <param name="sender">The <see cref="ParameterTreeControl"/>.</param>
        /// <param name="e">The key event arguments.</param>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handles the keyboard shortcuts to navigate through parameters in the tree.
            ParameterTreeControl parameterTreeControl = sender as ParameterTreeControl;
            if ( parameterTreeControl == null )
            {
                // Unlike the focus handler, a sender of the wrong type here is treated as an error
                // rather than ignored.
                throw new System.InvalidOperationException( "Sender is not ParameterTreeControl or null." );
            }

            // Ignore navigation keys if focus is in the value editor of the parameter.
            if (e.Key == Key.Home || e.Key == Key.End || e.Key == Key.PageUp || e.Key == Key.PageDown)
            {
                // Home, End, PageUp and PageDown are swallowed unless the focused element is a
                // numeric parameter control, which uses them for its own value editing.
                DependencyObject focusScope = FocusManager.GetFocusScope(sender as DependencyObject);
                var focusedObject = FocusManager.GetFocusedElement(focusScope) as BaseParameterControl;
                if (focusedObject == null || !(focusedObject.Model is INumericParameter))
                {
                    e.Handled = true;
                }

                // These four keys return early, so they can never reach the configurable shortcuts
                // below.
                return;
            }

            // Check if show/hide description has been pressed.
            IList<KeyGesture> showHideDescriptionShortcuts = GetShowHideDescriptionKeys( parameterTreeControl );
            // Each shortcut below reads its gesture list on every key press; a property left unset
            // returns null here, which the match helper must tolerate.
            if( showHideDescriptionShortcuts.IsShortcutMatches( e.Key ) )
            {
                // The key is consumed even when the description toggle is hidden, so it does not
                // fall through to the focused parameter editor.
                if ( parameterTreeControl.IsShowDescriptionControlVisible )
                {
                    parameterTreeControl.IsShowDescriptionEnabled = !( parameterTreeControl.IsShowDescriptionEnabled );
                }
                e.Handled = true;
                return;
            }

            // Check if refresh has been pressed.
            IList<KeyGesture> refreshShortcuts = GetRefreshKeys(parameterTreeControl); 
            if (refreshShortcuts.IsShortcutMatches( e.Key ))
            {
                // The key is consumed even when refresh is unavailable, which keeps the behavior
                // the same no matter which buttons are shown.
                if (parameterTreeControl.IsRefreshButtonVisible)
                {
                    parameterTreeControl.Refresh();
                }
                e.Handled = true;
                return;
            }

            // Check if parameter auto polling on/off has been pressed.
            IList<KeyGesture> pollingOnOffShortcuts = GetPollingOnOffKeys(parameterTreeControl);
            if (pollingOnOffShortcuts.IsShortcutMatches( e.Key ))
            {
                // Polling can only be toggled while its control is visible, but the key is still
                // consumed.
                if (parameterTreeControl.IsAutoRefreshVisible)
                {
                    parameterTreeControl.IsParametersAutoPollingEnabled = !(parameterTreeControl.IsParametersAutoPollingEnabled);
                }
                e.Handled = true;
                return;
            }

            // Check if all second layer categories must be expanded.
            IList<KeyGesture> expandAllSecondLevelCategories = GetExpandAllSecondLevelCategoriesKeys(parameterTreeControl);
            if (expandAllSecondLevelCategories.IsShortcutMatches( e.Key ))
            {
                parameterTreeControl.ExpandAllSecondLayerCategories();
                e.Handled = true;
                return;
            }

            // Check all second layer categories must be collapsed.
            IList<KeyGesture> collapseAllSecondLevelCategories = GetCollapseAllSecondLevelCategoriesKeys(parameterTreeControl);
            if (collapseAllSecondLevelCategories.IsShortcutMatches( e.Key ))
            {
                parameterTreeControl.CollapseAllSecondLayerCategories( );
                e.Handled = true;
                return;
            }
            
            // Keys below only works with focus set to parameter tree.
            if( DependencyObjectHelper.IsFocusOnControl< TreeViewItem >( parameterTreeControl ) || 
                DependencyObjectHelper.IsFocusOnControl< BaseParameterControl >( parameterTreeControl ) )
            {
                // Check if move selection down  has been pressed.
                IList<KeyGesture> moveSelectionDownShortcuts = GetMoveSelectionDownKeys(parameterTreeControl);
                if (moveSelectionDownShortcuts.IsShortcutMatches( e.Key ))
                {
                    if (parameterTreeControl.IsMoveSelectionDownPossible())
                    {
                        parameterTreeControl.MoveSelectionDown();
                    }
                    else if ( e.Key == Key.Tab )
                    {
                        EnhancedTreeView treeView = parameterTreeControl.FindChild< EnhancedTreeView >( "PART_ParameterTreeView" );
                        if (treeView != null)
                        {
                            treeView.MoveFocus( new TraversalRequest( FocusNavigationDirection.Next ) );
                        }
                    }
                    // The key is handled even when nothing moved, so a non-Tab key pressed at the
                    // last item does nothing.
                    e.Handled = true;
                    return;
                }

                // Check if move selection up has been pressed.
                IList<KeyGesture> moveSelectionUpShortcuts = GetMoveSelectionUpKeys(parameterTreeControl);
                if (moveSelectionUpShortcuts.IsShortcutMatches( e.Key ))
                {
                    if (parameterTreeControl.IsMoveSelectionUpPossible())
                    {
                        parameterTreeControl.MoveSelectionUp();
                    }
                    else if ( e.Key == Key.Tab )
                    {
                        EnhancedTreeView treeView = parameterTreeControl.FindChild< EnhancedTreeView >( "PART_ParameterTreeView" );
                        if (treeView != null)
                        {
                            treeView.MoveFocus( new TraversalRequest( FocusNavigationDirection.Previous ) );
                        }
                    }
                    // The key is handled even when nothing moved, so a non-Tab key pressed at the
                    // first item does nothing.
                    e.Handled = true;
                }
            }
        }
        #endregion Event handling
    }
}
