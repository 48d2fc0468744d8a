// Stands in for Xceed.Wpf.AvalonDock's controls (Xceed.Wpf.AvalonDock.Controls): plain WPF
// controls that point at their layout model (this stand-in makes only the root panel's), and the
// visual-tree helper.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock.Controls
{
    public class LayoutPanelControl : Grid
    {
        internal LayoutPanelControl(LayoutPanel model)
        {
            this.Model = model;
        }

        public ILayoutElement Model { get; }
    }

    public class LayoutDocumentPaneControl : TabControl
    {
        public ILayoutElement Model { get; internal set; }
    }

    public abstract class LayoutFloatingWindowControl : Window
    {
        public ILayoutElement Model { get; internal set; }
    }

    public class LayoutDocumentFloatingWindowControl : LayoutFloatingWindowControl
    {
        public LayoutItem RootDocumentLayoutItem { get; internal set; }
    }

    /// <summary>
    /// Stands for one content of the layout and its commands.
    /// </summary>
    public class LayoutItem
    {
        public string ContentId { get; internal set; }

        public ICommand DockAsDocumentCommand { get; internal set; }
    }

    public static class Extensions
    {
        /// <summary>
        /// The nearest visual ancestor of type T, or null.
        /// </summary>
        public static T FindVisualAncestor<T>(this DependencyObject dependencyObject) where T : class
        {
            for (var parent = VisualTreeHelper.GetParent(dependencyObject); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                var ancestor = parent as T;
                if (ancestor != null)
                {
                    return ancestor;
                }
            }

            return null;
        }
    }
}
