/*
 * Chooses a tree item's style from its runtime type and depth: non-category items get the leaf
 * style, selector categories get the selector style, and every other category gets a style picked
 * by NestingLevel.
 */
using System.Windows;
using System.Windows.Controls;

namespace Basler.Pylon.Controls.WPF.Converters
{
    public sealed class ParameterCategoryStyleSelector : StyleSelector
    {
        public Style FirstLevelCategoryStyle { get; set; }

        public Style SecondLevelCategoryStyle { get; set; }

        public Style SelectorCategoryStyle { get; set; }

        public Style LeafItemStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var category = item as ICategory;
            if (category == null)
            {
                return LeafItemStyle;
            }

            if (category is INodeBasedItemSelectorCategory)
            {
                return SelectorCategoryStyle;
            }

            // Level 0 and any level of 2 or more both use the first-level style; only level 1 gets
            // the second-level style.
            switch (category.NestingLevel)
            {
                case 0:
                    return FirstLevelCategoryStyle;
                case 1:
                    return SecondLevelCategoryStyle;
                default:
                    return FirstLevelCategoryStyle;
            }
        }
    }
}
