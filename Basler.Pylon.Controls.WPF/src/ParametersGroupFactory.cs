/*
 * Turns one or more parameter node trees into a ParameterGroup of categories and leaves for
 * display. Nodes are filtered by UserLevel and access mode. ParentChild nodes become nested
 * categories, ConnectedTo nodes become selector categories that are dropped when they end up
 * empty, and other nodes become leaves, with float leaves given floatDisplayPrecision. A list of
 * several roots produces one numbered sub-group per root, while a single root puts its categories
 * directly in the group. Custom categories may be appended before the result is read through
 * ResultGroup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    internal class ParametersGroupFactory
    {
        public ParameterPropertyEnums.ParameterVisibility UserLevel { get; private set; }
        private readonly ParameterGroup parameterGroup;
        private readonly Dictionary<string, ParameterNode> attachedToSelectorNodes;
        /// <summary>
        /// Only the single-root constructor assigns this field; groups built from a list keep 0.
        /// </summary>
        public readonly int floatDisplayPrecision;

        private ParametersGroupFactory(ParameterPropertyEnums.ParameterVisibility userLevel)
        {
            UserLevel = userLevel;
            attachedToSelectorNodes = new Dictionary<string, ParameterNode>();
        }

        public ParametersGroupFactory(string groupName, IList<ParameterNode> rootParameters,
            ParameterPropertyEnums.ParameterVisibility userLevel)
            : this(userLevel)
        {
            parameterGroup = new ParameterGroup(groupName);
            // Several roots go to BuildGrouped. A list of exactly one goes to BuildFromRoot, and
            // an empty list makes First throw InvalidOperationException.
            if (rootParameters.Count() > 1)
            {
                BuildGrouped(groupName, rootParameters);
            }
            else
            {
                BuildFromRoot(groupName, rootParameters.First());
            }
        }

        public ParametersGroupFactory(string groupName, ParameterNode rootParameter,
            ParameterPropertyEnums.ParameterVisibility userLevel, int floatDisplayPrecision)
            : this(userLevel)
        {
            parameterGroup = new ParameterGroup(groupName);
            this.floatDisplayPrecision = floatDisplayPrecision;
            // A null root yields an empty group that is still usable with AddCustomCategory.
            if (rootParameter == null)
            {
                return;
            }
            BuildFromRoot(groupName, rootParameter);
        }

        /// <summary>
        /// The nodes pass through BuildParameterItems, so exclusion, nesting and selector handling
        /// apply. The category is appended after everything already in the group.
        /// </summary>
        public void AddCustomCategory(string categoryName, string description, IEnumerable<ParameterNode> nodes)
        {
            var customCategory = new CustomCategory(categoryName, description, null);
            BuildParameterItems(customCategory, nodes);
            parameterGroup.Items.Add(customCategory);
        }

        public IParameterGroup ResultGroup
        {
            get
            {
                // Marks the group as filled on every read, so it should be read only after all
                // custom categories are added.
                parameterGroup.MarkAsFilled();
                return parameterGroup;
            }
        }

        private void BuildGrouped(string groupName, IEnumerable<ParameterNode> rootParameters)
        {
            int groupNestingLevel = 1;
            foreach (var node in rootParameters)
            {
                // Names are numbered from 1 with the invariant culture, e.g. group "Cameras" with
                // two roots gives "Cameras 1" and "Cameras 2".
                var subGroupName = string.Format("{0} {1}", groupName,
                    groupNestingLevel.ToString(CultureInfo.InvariantCulture));
                ++groupNestingLevel;

                // create parameter group
                int nestingLevel = 0;
                // Each sub-group sits at nesting level 0 and its child categories at level 1.
                // Their descendants then go one level deeper per step through BuildParameterItems.
                var subGroup = new CustomCategory(subGroupName, nestingLevel, null);
                ++nestingLevel;

                // build sub categories
                foreach (var child in node.Children.Where(x => x.ParameterRelation == ParameterPropertyEnums.ParameterRelationType.ParentChild))
                {
                    if (IsExclude(child)) continue;

                    var childGroup = new NodeBasedItemCategory(child, nestingLevel, subGroup);
                    BuildParameterItems(childGroup, child.Children);

                    subGroup.Items.Add(childGroup);
                }
                // build leafs of group
                foreach (var child in node.Children.Where(x => false == 
                    (x.ParameterRelation ==
                     ParameterPropertyEnums.ParameterRelationType.ParentChild)))
                {
                    if (IsExclude(child)) continue;

                    // Build the leaf
                    var leaf = InstantiateLeafObject(child, subGroup);
                    subGroup.Items.Add(leaf);
                }

                parameterGroup.Items.Add(subGroup);
            }
        }

        private void BuildFromRoot(string groupName, ParameterNode rootParameter)
        {
            foreach (var child in rootParameter.Children)
            {
                if (IsExclude(child)) continue;

                if (child.ParameterRelation == ParameterPropertyEnums.ParameterRelationType.ParentChild)
                {
                    var group = new NodeBasedItemCategory(child, null);
                    BuildParameterItems(group, child.Children);
                    parameterGroup.Items.Add(group);
                }
            }
            {
                // These nodes are not filtered here; IsExclude runs inside BuildParameterItems. As
                // a result, a custom category is added even if every one of them turns out to be
                // excluded.
                var nonParentChildNodes = rootParameter.Children.Where(x => false == 
                    (x.ParameterRelation == ParameterPropertyEnums.ParameterRelationType.ParentChild)).ToList();
                if (nonParentChildNodes.Any())
                {
                    AddCustomCategory(groupName, string.Empty, nonParentChildNodes);
                }
            }
        }

        private void BuildParameterItems(ICategory parentCategory, IEnumerable<ParameterNode> nodes)
        {
            foreach (var node in nodes)
            {
                if (IsExclude(node)) 
                    continue;

                if (node.ParameterRelation == ParameterPropertyEnums.ParameterRelationType.ParentChild)
                {
                    // The nesting level is one deeper than the parent's, and the recursion builds
                    // the whole subtree before the category is attached.
                    var group = new NodeBasedItemCategory(node, parentCategory.NestingLevel + 1, parentCategory);
                    BuildParameterItems(group, node.Children);
                    parentCategory.Items.Add(group);
                }
                else if (node.ParameterRelation == ParameterPropertyEnums.ParameterRelationType.ConnectedTo)
                {
                    // A selector category with no surviving children comes back null and is
                    // skipped.
                    var selectorLeafCategory = InstantiateEnumSelectorCategoryObject(node, parentCategory);
                    if (selectorLeafCategory != null)
                    {
                        parentCategory.Items.Add(selectorLeafCategory);
                    }
                }
                else
                {
                    var leaf = InstantiateLeafObject(node, parentCategory);
                    parentCategory.Items.Add(leaf);
                }
            }
        }

        private Leaf InstantiateLeafObject(ParameterNode node, IBaseItem category)
        {
            var leafObject = new Leaf(node, category);
            // set the display precision for float
            if (node.ParameterNodeType == ParameterPropertyEnums.ParameterType.Float)
            {
                // Only float leaves receive the precision; other leaf types keep Leaf's own
                // default.
                leafObject.FloatDisplayPrecision = floatDisplayPrecision;
            }
            return leafObject;
        }

        private IBaseItem InstantiateEnumSelectorCategoryObject(ParameterNode node, IBaseItem category)
        {
            var selectorCategory = new NodeBasedItemSelectorCategory(node, category);
            // Children are built first so that emptiness can be tested afterward: no children, or
            // all of them excluded, gives null.
            BuildParameterItems(selectorCategory, node.Children);
            if (selectorCategory.Items.Any())
            {
                return selectorCategory;
            }
            return null;
        }

        /// <summary>
        /// Checks whether the node should be excluded
        /// </summary>
        private bool IsExclude(ParameterNode node)
        {
            // Check if the parameters visibility is avariable
            var visibility = node.Parameter.GetVisibility();
            // Exclude nodes that have a lower state, but let through all invisible
            if (visibility > UserLevel && visibility != ParameterPropertyEnums.ParameterVisibility.Invisible)
            {
                return true;
            }
            
            // Check if the parameters accessmode is invisible, this check is needed because there are parameters which are 
            // always invisible (e.g. ParameterControl->Configuration) which are contained into other parameters and which 
            // are needed for the functionality. So this parameters should not be removed. 
            if (node.Parameter.GetAccessMode() == ParameterPropertyEnums.ParameterAccessMode.Invisible)
            {
                return true;
            }
            return false;
        }
    }
}
