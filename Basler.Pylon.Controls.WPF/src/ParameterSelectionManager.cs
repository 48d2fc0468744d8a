/*
 * Computes keyboard-style selection moves (first, last, up, down) through a tree of parameter
 * items rooted at one group, following the order in which an expanded tree is displayed. Only
 * items that are visible and pass IsSelectable take part, and collapsed categories hide their
 * children. Top-level items are those whose Parent is not an ICategory; they are searched in the
 * group's own Items. Each IsXPossible method runs the matching search and reports whether it found
 * something, so every query walks the tree again.
 */
using System.Linq;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    internal class ParameterSelectionManager
    {
        private readonly IParameterGroup parameterGroup;

        public ParameterSelectionManager(IParameterGroup parameterGroup)
        {
            this.parameterGroup = parameterGroup;
        }

        public bool IsSelectFirstPossible()
        {
            // Same test as IsSelectLastPossible: true when any top-level item is visible and
            // selectable.
            return parameterGroup.Items.Any(x => x.IsVisible && IsSelectable(x));
        }

        public IBaseItem SelectFirst()
        {
            return parameterGroup.Items.FirstOrDefault(x => x.IsVisible && IsSelectable(x));
        }

        public bool IsSelectLastPossible()
        {
            return parameterGroup.Items.Any(x => x.IsVisible && IsSelectable(x));
        }

        public IBaseItem SelectLast()
        {
            // The as-cast means a last top-level item that is not an ICategory gives null. An
            // expanded category resolves to its deepest last visible descendant.
            var parentItem = parameterGroup.Items.LastOrDefault(x => x.IsVisible && IsSelectable(x)) as ICategory;
            if (parentItem == null)
            {
                return null;
            }
            if (false == parentItem.IsExpanded)
            {
                return parentItem;
            }
            return GetLastChildItem(parentItem) ?? parentItem;
        }

        public bool IsSelectUpPossible(IBaseItem currentItem)
        {
            var isSelectPossible = SelectUp(currentItem) != null;
            return isSelectPossible;
        }

        public IBaseItem SelectUp(IBaseItem currentItem)
        {
            // A top-level item moves to the previous top-level entry, or into its deepest last
            // descendant when that entry is expanded. A nested item moves to its previous sibling,
            // or into that sibling's deepest descendant. With no previous sibling, it moves to its
            // parent.
            var currentParentItem = currentItem.Parent as ICategory;
            if (currentParentItem == null)
            {
                // if current parent is null we have it add here
                var parentItem =
                    parameterGroup.Items.TakeWhile(x => x != currentItem).LastOrDefault(x => x.IsVisible && IsSelectable(x)) as
                    ICategory;
                if (parentItem == null)
                {
                    return null;
                }
                if (parentItem.IsExpanded)
                {
                    var lastChildItem = GetLastChildItem(parentItem);
                    return lastChildItem ?? parentItem;
                }
                return parentItem;
            }

            var previousItemInSameLevel = GetPreviousItemInSameLevel(currentParentItem, currentItem);
            if (previousItemInSameLevel != null)
            {
                var categoryItem = previousItemInSameLevel as ICategory;
                if (categoryItem != null && categoryItem.IsExpanded)
                {
                    var lastChildItemInNextLevel = GetLastChildItem(categoryItem);
                    if (lastChildItemInNextLevel != null)
                    {
                        return lastChildItemInNextLevel;
                    }
                }
                return previousItemInSameLevel;
            }
            // No earlier sibling, so moving up lands on the enclosing category.
            return currentParentItem;
        }

        public bool IsSelectDownPossible(IBaseItem currentItem)
        {
            var isSelectPossible = SelectDown(currentItem) != null;
            return isSelectPossible;
        }

        public IBaseItem SelectDown(IBaseItem currentItem)
        {
            // An expanded category with at least one visible, selectable child steps into its
            // first child. Otherwise the search continues after the item, climbing parents as
            // needed.
            var categoryItem = currentItem as ICategory;
            if (categoryItem != null)
            {
                if (categoryItem.IsExpanded)
                {
                    var firstChildItem = GetFirstChildItem(categoryItem);
                    if (firstChildItem != null)
                    {
                        return firstChildItem;
                    }
                }
            }

            var nextItem = GetNextItem(currentItem);
            return nextItem;
        }

        /// <summary>
        /// Items not backed by a parameter node are always selectable. Command nodes need a
        /// writable parameter, because executing them is a write. All other nodes need a readable
        /// parameter.
        /// </summary>
        private bool IsSelectable(IBaseItem item)
        {
            var nodeBasedItem = item as INodeBasedItem;
            if (nodeBasedItem == null)
            {
                return true;
            }
            return nodeBasedItem.Node.ParameterNodeType == ParameterPropertyEnums.ParameterType.Command
                       ? nodeBasedItem.Node.Parameter.IsWritable
                       : nodeBasedItem.Node.Parameter.IsReadable;
        }

        private IBaseItem GetLastChildItem(ICategory parentItem)
        {
            // Recurses through the last visible category at each level while it is expanded. For
            // example, if A is expanded, its last child B is a collapsed category, and B's last
            // child is C, the result is B.
            var lastItem = parentItem.Items.LastOrDefault(x => x.IsVisible && IsSelectable(x));
            if (lastItem == null)
            {
                return null;
            }
            var categoryOfLastItem = lastItem as ICategory;
            if (categoryOfLastItem == null)
            {
                // last item is leaf -> return
                return lastItem;
            }
            if (false == categoryOfLastItem.IsExpanded)
            {
                return categoryOfLastItem;
            }
            // proceed to get the last child item of the found last item category
            var lastChildItem = GetLastChildItem(categoryOfLastItem);

            // An expanded category with no visible, selectable child is itself the last item.
            return lastChildItem ?? categoryOfLastItem;
        }

        private IBaseItem GetFirstChildItem(ICategory parentItem)
        {
            var firstItem = parentItem.Items.FirstOrDefault(x => x.IsVisible && IsSelectable(x));
            return firstItem;
        }

        private IBaseItem GetNextItemInSameLevel(ICategory parentItem, IBaseItem currentItem)
        {
            var nextItem =
                parentItem.Items.SkipWhile(x => x != currentItem).Skip(1).FirstOrDefault(
                    x => x.IsVisible && IsSelectable(x));
            return nextItem;
        }

        private IBaseItem GetPreviousItemInSameLevel(ICategory parentItem, IBaseItem currentItem)
        {
            var previousItem =
                parentItem.Items.TakeWhile(x => x != currentItem).LastOrDefault(
                    x => x.IsVisible && IsSelectable(x));
            return previousItem;
        }

        /// <summary>
        /// Walks up until a later sibling is found. Example: if C is the last child of B, and B is
        /// the last child of top-level A, then GetNextItem(C) finds nothing after C, recurses to B,
        /// then to A, and returns the next top-level category after A.
        /// </summary>
        private IBaseItem GetNextItem(IBaseItem currentItem)
        {
            var currentParentItem = currentItem.Parent as ICategory;
            if (currentParentItem == null)
            {
                // if current parent is null, its the group item, we have to address the sub items
                var nextItemInGroup =
                    parameterGroup.Items.SkipWhile(x => x != currentItem).Skip(1).FirstOrDefault(
                        x => x.IsVisible && IsSelectable(x)) as ICategory;
                return nextItemInGroup;
            }

            // first check next item in same level
            var nextItemInSameLevel = GetNextItemInSameLevel(currentParentItem, currentItem);
            if (nextItemInSameLevel != null)
            {
                return nextItemInSameLevel;
            }

            return GetNextItem(currentParentItem);
        }
    }
}
