// Stands in for Xceed.Wpf.AvalonDock's controls (Xceed.Wpf.AvalonDock.Controls): plain WPF
// controls that point at their layout model (the root panel, its panes as tab controls and the
// floating windows, which the docking manager makes and fills), the layout item that stands for
// one content and keeps its view, the host that shows that view, and the visual-tree helper.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock.Controls
{
    internal interface ILayoutControl
    {
        ILayoutElement Model { get; }
    }

    /// <summary>
    /// Shows the panes of its panel side by side, one column each.
    /// </summary>
    public class LayoutPanelControl : Grid
    {
        internal LayoutPanelControl(LayoutPanel model)
        {
            this.Model = model;
        }

        public ILayoutElement Model { get; }
    }

    /// <summary>
    /// Shows the documents of its pane as tabs; each tab's Content is the LayoutDocument.
    /// </summary>
    public class LayoutDocumentPaneControl : TabControl, ILayoutControl
    {
        public ILayoutElement Model { get; internal set; }
    }

    /// <summary>
    /// Shows the anchorables (tool windows) of its pane as tabs along its bottom.
    /// </summary>
    public class LayoutAnchorablePaneControl : TabControl, ILayoutControl
    {
        public LayoutAnchorablePaneControl()
        {
            this.TabStripPlacement = Dock.Bottom;
        }

        public ILayoutElement Model { get; internal set; }
    }

    /// <summary>
    /// A window the user closes stays until its contents leave it: a document goes back among
    /// the documents, a tool window that can hide is hidden (its item's Visibility collapses).
    /// </summary>
    public abstract class LayoutFloatingWindowControl : Window
    {
        public ILayoutElement Model { get; internal set; }

        internal DockingManager Manager { get; set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!this.Manager.FloatingWindows.Contains(this))
            {
                return;
            }

            e.Cancel = true;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var content in ((LayoutFloatingWindow)this.Model).Children.ToList())
                {
                    if (content is LayoutDocument)
                    {
                        content.DockAsDocument();
                    }
                    else if (this.Manager.GetLayoutItem(content).CanHide)
                    {
                        this.Manager.GetLayoutItem(content).SetCurrentValue(VisibilityProperty, Visibility.Collapsed);
                    }
                }
            }));
        }
    }

    /// <summary>
    /// Shows the view of the LayoutContent that is its DataContext (a tab's, through the tab's
    /// content template, or a floating window's), taking it from the host that showed it before.
    /// </summary>
    public class LayoutContentHost : Decorator
    {
        public LayoutContentHost()
        {
            this.DataContextChanged += (s, e) =>
            {
                var content = e.NewValue as LayoutContent;
                var view = content?.Root?.Manager?.GetView(content);
                var previous = view?.Parent as Decorator;
                if (previous != null)
                {
                    previous.Child = null;
                }

                this.Child = view;
            };
        }
    }

    public class LayoutDocumentFloatingWindowControl : LayoutFloatingWindowControl
    {
        public LayoutItem RootDocumentLayoutItem { get; internal set; }
    }

    public class LayoutAnchorableFloatingWindowControl : LayoutFloatingWindowControl
    {
    }

    /// <summary>
    /// Stands for one content of the layout and its commands. The manager applies its
    /// LayoutItemContainerStyle to it, with the item itself as DataContext and the content (the
    /// view model) as Model, so the style's setters bind to Model's members; it sets IsActive
    /// and IsSelected (as current values, which two-way bindings carry to Model) as the content
    /// becomes active and its tab selected, and collapses its Visibility when the user closes the
    /// floating window of a tool window that can hide. ContentId goes on to the layout content;
    /// the tab shows Title and IconSource. It keeps the content's view while the content is in the layout.
    /// </summary>
    public class LayoutItem : FrameworkElement
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(LayoutItem));

        public static readonly DependencyProperty ContentIdProperty = DependencyProperty.Register(
            "ContentId", typeof(string), typeof(LayoutItem), new PropertyMetadata(null, (d, e) => ((LayoutItem)d).LayoutElement.ContentId = (string)e.NewValue));

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            "IsActive", typeof(bool), typeof(LayoutItem));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(LayoutItem));

        public static readonly DependencyProperty CanHideProperty = DependencyProperty.Register(
            "CanHide", typeof(bool), typeof(LayoutItem));

        public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register(
            "IconSource", typeof(ImageSource), typeof(LayoutItem));

        internal LayoutItem(LayoutContent layoutElement, Style style)
        {
            this.LayoutElement = layoutElement;
            this.Model = layoutElement.Content;
            this.DockAsDocumentCommand = new DelegateCommand(layoutElement.DockAsDocument);
            this.DataContext = this;
            this.Style = style;
        }

        public LayoutContent LayoutElement { get; }

        public object Model { get; }

        public string Title
        {
            get { return (string)this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        public string ContentId
        {
            get { return (string)this.GetValue(ContentIdProperty); }
            set { this.SetValue(ContentIdProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)this.GetValue(IsActiveProperty); }
            set { this.SetValue(IsActiveProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)this.GetValue(IsSelectedProperty); }
            set { this.SetValue(IsSelectedProperty, value); }
        }

        public bool CanHide
        {
            get { return (bool)this.GetValue(CanHideProperty); }
            set { this.SetValue(CanHideProperty, value); }
        }

        public ImageSource IconSource
        {
            get { return (ImageSource)this.GetValue(IconSourceProperty); }
            set { this.SetValue(IconSourceProperty, value); }
        }

        public ICommand DockAsDocumentCommand { get; }

        /// <summary>
        /// The content's view, made by the manager when first shown.
        /// </summary>
        internal ContentPresenter View { get; set; }

        private class DelegateCommand : ICommand
        {
            private readonly Action execute;

            public DelegateCommand(Action execute)
            {
                this.execute = execute;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                this.execute();
            }
        }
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
