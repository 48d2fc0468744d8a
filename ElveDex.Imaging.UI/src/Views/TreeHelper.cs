namespace ElveDex.Imaging.UI.Views
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Helper methods for searching the visual tree.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// Finds the first visual descendant of the given type, searching depth first.
        /// </summary>
        public static TChildItem FindVisualChild<TChildItem>(DependencyObject obj)
            where TChildItem : DependencyObject
        {
            // Depth first, so a match deep under child 0 wins over a direct match at child 1.
            // Returns null when nothing matches or obj has no children.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is TChildItem)
                {
                    return (TChildItem)child;
                }

                var childOfChild = FindVisualChild<TChildItem>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }
    }
}
