/*
 * Holds one named group of tree items with its selected item, a text filter, expansion commands
 * and selection moves. Setting Filter walks the item tree and sets each item's IsVisible; setting
 * it to empty makes all items visible again. Selection moves are delegated to a
 * ParameterSelectionManager built over this group, and their results are written back through
 * SelectedItem, which raises SelectedItemChanged and then PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Basler.Pylon.Controls.Common.Internal;

namespace Basler.Pylon.Controls.WPF
{
    internal interface IParameterGroup : INotifyPropertyChangedInternal
    {
        string Name { get; set; }
        bool IsVisible { get; set; }
        IList<IBaseItem> Items { get; set; }
        IBaseItem SelectedItem { get; set; }
        string Filter { get; set; }
        bool IsFilled { get; }

        bool IsAnyItemVisible { get; }
        void MarkAsFilled();
        void ExpandFirstLevelCategories();
        void ExpandAllCategories();
        void CollapseFirstLevelCategories();
        void CollapseAllCategories();
        bool IsMoveParameterSelectionUpPossible();
        void MoveParameterSelectionUp();
        bool IsMoveParameterSelectionDownPossible();
        void MoveParameterSelectionDown();
        bool IsMoveParameterSelectionToFirstPossible();
        void MoveParameterSelectionToFirst();
        bool IsMoveParameterSelectionToLastPossible();
        void MoveParameterSelectionToLast();
        event EventHandler SelectedItemChanged;
    }

    [DebuggerDisplay("Name = {Name}")]
    internal class ParameterGroup : IParameterGroup
    {
        private bool isFilled;
        private string filterText;
        private IBaseItem selectedItem;
        private readonly ParameterSelectionManager parameterSelectionManager;
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Starts with an empty ObservableCollection, so views bound to Items see items added
        /// later.
        /// </summary>
        public ParameterGroup(string name)
        {
            Name = name;
            Items = new ObservableCollection<IBaseItem>();
            parameterSelectionManager = new ParameterSelectionManager(this);
        }

        public string Name { get; set; }

        /// <summary>
        /// Plain auto-property: unlike Name's neighbours with backing fields, changes here raise no
        /// notification.
        /// </summary>
        public bool IsVisible { get; set; }

        public IList<IBaseItem> Items { get; set; }

        public IBaseItem SelectedItem
        {
            get
            {
                return selectedItem;
            }
            // Raises both events on every set, even when the same item is assigned;
            // SelectedItemChanged fires before PropertyChanged.
            set
            {
                selectedItem = value;
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
                OnPropertyChanged();
            }
        }

        public string Filter
        {
            get
            {
                return filterText;
            }
            // Null or empty text makes every item visible. Any other text recomputes visibility
            // over the whole tree, so narrowing or widening the text needs no reset first.
            set
            {
                filterText = value;
                if (string.IsNullOrEmpty(value))
                {
                    ResetFilter();
                }
                else
                {
                    FilterItems(Items, value);
                }

                OnPropertyChanged();
            }
        }

        public bool IsFilled
        {
            get
            {
                return isFilled;
            }
        }

        /// <summary>
        /// Checks only the direct items' IsVisible; descendants are not inspected.
        /// </summary>
        public bool IsAnyItemVisible
        {
            get 
            { 
                return Items.Any(x => x.IsVisible); 
            }
        }

        /// <summary>
        /// One-way flag: nothing in this class clears it again.
        /// </summary>
        public void MarkAsFilled()
        {
            isFilled = true;
            OnPropertyChanged("IsFilled");
        }

        /// <summary>
        /// Expands only the direct category items; nested categories keep their state.
        /// </summary>
        public void ExpandFirstLevelCategories()
        {
            foreach (ICategory item in Items.AsEnumerable().OfType<ICategory>())
            {
                item.IsExpanded = true;
            }
        }

        public void ExpandAllCategories()
        {
            ExpandAllItems(Items.AsEnumerable().OfType<ICategory>());
        }

        public void CollapseFirstLevelCategories()
        {
            foreach (ICategory item in Items.AsEnumerable().OfType<ICategory>())
            {
                item.IsExpanded = false;
            }
        }

        public void CollapseAllCategories()
        {
            CollapseAllItems(Items.AsEnumerable().OfType<ICategory>());
        }

        public bool IsMoveParameterSelectionUpPossible()
        {
            return parameterSelectionManager.IsSelectUpPossible(SelectedItem);
        }

        /// <summary>
        /// A null result from the manager leaves the current selection in place.
        /// </summary>
        public void MoveParameterSelectionUp()
        {
            IBaseItem item = parameterSelectionManager.SelectUp(SelectedItem);
            if (item != null)
            {
                SelectedItem = item;
            }
        }

        public bool IsMoveParameterSelectionDownPossible()
        {
            return parameterSelectionManager.IsSelectDownPossible(SelectedItem);
        }

        public void MoveParameterSelectionDown()
        {
            IBaseItem item = parameterSelectionManager.SelectDown(SelectedItem);
            if (item != null)
            {
                SelectedItem = item;
            }
        }

        public bool IsMoveParameterSelectionToFirstPossible()
        {
            return parameterSelectionManager.IsSelectFirstPossible();
        }

        /// <summary>
        /// Assigns the manager's result directly, so a null result clears the selection.
        /// </summary>
        public void MoveParameterSelectionToFirst()
        {
            SelectedItem = parameterSelectionManager.SelectFirst();
        }

        public bool IsMoveParameterSelectionToLastPossible()
        {
            return parameterSelectionManager.IsSelectLastPossible();
        }

        public void MoveParameterSelectionToLast()
        {
            SelectedItem = parameterSelectionManager.SelectLast();
        }

        /// <summary>
        /// Considers only categories among the direct Items.
        /// </summary>
        public bool IsAnySecondLevelCategoriesExpanded
        {
            get
            {
                bool isAnySecondLevelCategoriesExpanded = Items.OfType<ICategory>().Any(x => x.IsExpanded);
                return isAnySecondLevelCategoriesExpanded;
            }
        }

        public bool IsAnySecondLevelCategoriesCollapsed
        {
            get
            {
                bool isAnySecondLevelCategoriesCollapsed = Items.OfType<ICategory>().Any(x => !x.IsExpanded);
                return isAnySecondLevelCategoriesCollapsed;
            }
        }

        /// <summary>
        /// Depth-first: an item is visible if its DisplayName contains the text, and a category's
        /// children are filtered before its own result is widened. For example, with the text
        /// "gain", a category "Analog" holding "Gain" is first hidden by its name, its child
        /// becomes visible, and the category is then shown again. Children of a matching category
        /// are still filtered on their own names.
        /// </summary>
        private void FilterItems(IEnumerable<IBaseItem> itemList, string text)
        {
            foreach (IBaseItem item in itemList)
            {
                item.IsVisible = Matches(item.DisplayName, text);
                var category = item as ICategory;
                if (category != null)
                {
                    FilterItems(category.Items, text);
                    category.IsVisible = category.IsVisible || category.HasAnyVisibleChild;
                }
            }
        }

        /// <summary>
        /// Sets top-level items visible directly, and SetAllChildVisible covers every level below
        /// them.
        /// </summary>
        private void ResetFilter()
        {
            foreach (IBaseItem item in Items)
            {
                item.IsVisible = true;
                var category = item as ICategory;
                if (category != null)
                {
                    category.SetAllChildVisible();
                }
            }
        }

        /// <summary>
        /// Substring match that ignores case under the current culture; the text may appear
        /// anywhere in the name.
        /// </summary>
        private static bool Matches(string name, string text)
        {
            return name.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Recurses through every category level, expanding each parent before its children.
        /// </summary>
        private void ExpandAllItems(IEnumerable<ICategory> categories)
        {
            foreach (ICategory category in categories)
            {
                category.IsExpanded = true;
                ExpandAllItems(category.Items.AsEnumerable().OfType<ICategory>());
            }
        }

        private void CollapseAllItems(IEnumerable<ICategory> categories)
        {
            foreach (ICategory category in categories)
            {
                category.IsExpanded = false;
                CollapseAllItems(category.Items.AsEnumerable().OfType<ICategory>());
            }
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
