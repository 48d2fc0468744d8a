/*
 * Remembers the selected parameter group and tree item so the selection can be restored after a
 * tree model is rebuilt: Keep records them and a later Set applies them to a model. The item is
 * stored as a stack of names from the selected item up through its parents, so popping yields the
 * path from the top level down. Set consumes the stack, so a second Set without a new Keep
 * restores only the group.
 */
using System.Collections.Generic;
using System.Linq;

namespace Basler.Pylon.Controls.WPF
{
    internal class ParameterSelection
    {
        private string parameterGroupName;
        private readonly Stack<string> parameterPath;

        public ParameterSelection()
        {
            parameterPath = new Stack<string>();
        }

        /// <summary>
        /// Clears the previous record first, so a null model, or one without a selected group,
        /// leaves nothing to restore.
        /// </summary>
        public void Keep(ParameterTreeModel model)
        {
            parameterGroupName = string.Empty;
            parameterPath.Clear();

            if (model == null || model.SelectedParameterGroup == null)
            {
                return;
            }

            parameterGroupName = model.SelectedParameterGroup.Name;

            if (model.SelectedParameterGroup.SelectedItem == null)
            {
                return;
            }

            AddItemName(model.SelectedParameterGroup.SelectedItem);
        }

        public void Set(ParameterTreeModel model)
        {
            if (model == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(parameterGroupName))
            {
                return;
            }

            // Get the new current parameter group
            IParameterGroup currentParameterGroup =
                model.ParameterGroups.SingleOrDefault(x => x.Name == parameterGroupName);
            // An unknown group name falls back to the first group, if there is one, and no item is
            // restored.
            if (currentParameterGroup == null)
            {
                // If the current parameter group can't restore, set to first available parameter group
                if (model.ParameterGroups.Any())
                {
                    model.SelectedParameterGroup = model.ParameterGroups.First();
                }
                return;
            }

            model.SelectedParameterGroup = currentParameterGroup;

            if (!parameterPath.Any())
            {
                return;
            }

            model.SelectedParameterGroup.SelectedItem = SearchItemByName(model.SelectedParameterGroup.Items);
        }

        /// <summary>
        /// Pushes the item's name and then each ancestor's, so the top-level name ends on top. For
        /// Gain under AnalogControls, popping gives AnalogControls and then Gain.
        /// </summary>
        private void AddItemName(IBaseItem item)
        {
            if (item == null)
            {
                return;
            }

            parameterPath.Push(item.Name);
            AddItemName(item.Parent);
        }

        /// <summary>
        /// Matches names level by level, expands each category it passes through, and returns the
        /// deepest item found. A missing top-level name yields null, and duplicate names at any
        /// level make SingleOrDefault throw.
        /// </summary>
        private IBaseItem SearchItemByName(IEnumerable<IBaseItem> items)
        {
            if (!parameterPath.Any())
            {
                return null;
            }

            string parameterName = parameterPath.Pop();
            IBaseItem currentItem = items.SingleOrDefault(x => x.Name == parameterName);

            IBaseItem childItem = SelectChildItemByName(currentItem);

            return childItem ?? currentItem;
        }

        private IBaseItem SelectChildItemByName(IBaseItem parentItem)
        {
            if (!parameterPath.Any())
            {
                return null;
            }

            // If part of the path is left but the item is not a category, the item itself is
            // returned and the descent stops there.
            var category = parentItem as ICategory;
            if (category == null)
            {
                return parentItem;
            }

            string parameterName = parameterPath.Pop();
            IBaseItem currentItem = category.Items.SingleOrDefault(x => x.Name == parameterName);

            if (currentItem != null)
            {
                category.IsExpanded = true;
                IBaseItem childItem = SelectChildItemByName(currentItem);

                return childItem ?? currentItem;
            }

            return parentItem;
        }
    }
}
