/*
 * Contract for a named, filterable list of parameter items that a view can bind to, since it
 * raises property change notifications. Callers can expand or collapse its first-level or all
 * categories. They can also move the selected item one step or to either end, and can ask
 * beforehand whether each move is possible. Selection changes are announced through
 * SelectedItemChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Basler.Pylon.Controls.WPF
{
    public interface IParameterGroup : INotifyPropertyChanged
    {
        String Name { get; }
        IList<IBaseItem> Items { get; }

        Boolean IsVisible { get; }

        IBaseItem SelectedItem { get; set; }

        Boolean IsFilled { get; }

        Boolean IsAnySecondLevelCategoriesExpanded { get; }
        Boolean IsAnySecondLevelCategoriesCollapsed { get; }
        Boolean IsAnyItemVisible { get; }

        void ExpandFirstLevelCategories();
        void ExpandAllCategories();
        void CollapseFirstLevelCategories();
        void CollapseAllCategories();

        void MoveParameterSelectionUp();
        void MoveParameterSelectionDown();
        void MoveParameterSelectionToFirst();
        void MoveParameterSelectionToLast();

        Boolean IsMoveParameterSelectionUpPossible();
        Boolean IsMoveParameterSelectionDownPossible();
        Boolean IsMoveParameterSelectionToFirstPossible();
        Boolean IsMoveParameterSelectionToLastPossible();

        String Filter { get; set; }

        event EventHandler SelectedItemChanged;
    }
}
