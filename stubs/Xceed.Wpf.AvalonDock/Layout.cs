// Stands in for Xceed.Wpf.AvalonDock's layout model (Xceed.Wpf.AvalonDock.Layout): a plain tree of
// panes, floating windows and contents; floating and docking only move contents in that tree.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public interface ILayoutElement
    {
        ILayoutContainer Parent { get; }

        ILayoutRoot Root { get; }
    }

    public interface ILayoutContainer : ILayoutElement
    {
        IEnumerable<ILayoutElement> Children { get; }

        void RemoveChild(ILayoutElement element);
    }

    public interface ILayoutGroup : ILayoutContainer
    {
    }

    public interface ILayoutRoot
    {
        DockingManager Manager { get; }

        LayoutContent ActiveContent { get; set; }
    }

    public interface ILayoutUpdateStrategy
    {
        bool BeforeInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableToShow, ILayoutContainer destinationContainer);

        void AfterInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableShown);

        bool BeforeInsertDocument(LayoutRoot layout, LayoutDocument anchorableToShow, ILayoutContainer destinationContainer);

        void AfterInsertDocument(LayoutRoot layout, LayoutDocument anchorableShown);
    }

    public abstract class LayoutElement : ILayoutElement
    {
        public ILayoutContainer Parent { get; internal set; }

        public ILayoutRoot Root
        {
            get
            {
                ILayoutElement element = this;
                while (element.Parent != null)
                {
                    element = element.Parent;
                }

                return element as ILayoutRoot;
            }
        }
    }

    /// <summary>
    /// Keeps each child's Parent in step with Children.
    /// </summary>
    public abstract class LayoutGroup<T> : LayoutElement, ILayoutGroup where T : class, ILayoutElement
    {
        private List<T> parented = new List<T>();

        protected LayoutGroup()
        {
            this.Children.CollectionChanged += this.OnChildrenChanged;
        }

        public ObservableCollection<T> Children { get; } = new ObservableCollection<T>();

        IEnumerable<ILayoutElement> ILayoutContainer.Children
        {
            get { return this.Children; }
        }

        public void RemoveChild(ILayoutElement element)
        {
            this.Children.Remove((T)element);
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var child in this.parented.Except(this.Children).OfType<LayoutElement>().Where(x => x.Parent == this))
            {
                child.Parent = null;
            }

            foreach (var child in this.Children.OfType<LayoutElement>())
            {
                if (child.Parent != null && child.Parent != this)
                {
                    child.Parent.RemoveChild(child);
                }

                child.Parent = this;
            }

            this.parented = this.Children.ToList();
        }
    }

    public class LayoutPanel : LayoutGroup<ILayoutElement>
    {
    }

    public class LayoutDocumentPane : LayoutGroup<LayoutContent>
    {
    }

    public class LayoutAnchorablePane : LayoutGroup<LayoutAnchorable>
    {
    }

    public abstract class LayoutFloatingWindow : LayoutGroup<LayoutContent>
    {
    }

    public class LayoutDocumentFloatingWindow : LayoutFloatingWindow
    {
    }

    /// <summary>
    /// Here an anchorable floating window holds its contents as direct children, and Float and
    /// DockAsDocument rely on this; in AvalonDock an anchorable floating window keeps its
    /// anchorables inside a pane group under its root panel.
    /// </summary>
    public class LayoutAnchorableFloatingWindow : LayoutFloatingWindow
    {
    }

    public class LayoutRoot : LayoutElement, ILayoutContainer, ILayoutRoot
    {
        public LayoutRoot()
        {
            this.RootPanel = new LayoutPanel { Parent = this };
            this.RootPanel.Children.Add(new LayoutDocumentPane());
            this.FloatingWindows.CollectionChanged += (s, e) =>
            {
                foreach (var window in this.FloatingWindows)
                {
                    window.Parent = this;
                }
            };
        }

        public LayoutPanel RootPanel { get; }

        public ObservableCollection<LayoutFloatingWindow> FloatingWindows { get; } = new ObservableCollection<LayoutFloatingWindow>();

        public DockingManager Manager { get; internal set; }

        public LayoutContent ActiveContent { get; set; }

        /// <summary>
        /// Only the root panel and the floating windows are listed, so Descendents never reaches
        /// anything else; AvalonDock's LayoutRoot also counts its four anchor sides and its hidden
        /// anchorables among its children.
        /// </summary>
        public IEnumerable<ILayoutElement> Children
        {
            get { return new ILayoutElement[] { this.RootPanel }.Concat(this.FloatingWindows); }
        }

        public void RemoveChild(ILayoutElement element)
        {
            this.FloatingWindows.Remove(element as LayoutFloatingWindow);
        }
    }

    public abstract class LayoutContent : LayoutElement
    {
        public object Content { get; set; }

        public string ContentId { get; set; }

        public bool CanFloat { get; set; } = true;

        public double FloatingWidth { get; set; }

        public double FloatingHeight { get; set; }

        public double FloatingLeft { get; set; }

        public double FloatingTop { get; set; }

        public bool IsFloating
        {
            get { return this.FindParent<LayoutFloatingWindow>() != null; }
        }

        /// <summary>
        /// The container this content left when it was floated.
        /// </summary>
        internal ILayoutContainer PreviousContainer { get; set; }

        /// <summary>
        /// Moves the content into a new floating window of its root.
        /// </summary>
        public void Float()
        {
            var root = this.Root as LayoutRoot;
            if (root == null || this.IsFloating)
            {
                return;
            }

            this.PreviousContainer = this.Parent;
            var window = this is LayoutDocument ? (LayoutFloatingWindow)new LayoutDocumentFloatingWindow() : new LayoutAnchorableFloatingWindow();
            window.Children.Add(this);
            root.FloatingWindows.Add(window);
        }

        /// <summary>
        /// Moves the content back into the document pane it came from, or the first one of its root.
        /// </summary>
        public void DockAsDocument()
        {
            var root = this.Root as LayoutRoot;
            var pane = this.PreviousContainer as LayoutDocumentPane ?? root?.Descendents().OfType<LayoutDocumentPane>().FirstOrDefault();
            if (pane == null)
            {
                return;
            }

            var window = this.Parent as LayoutFloatingWindow;
            pane.Children.Add(this);
            this.PreviousContainer = null;
            if (window != null && !window.Children.Any())
            {
                root.FloatingWindows.Remove(window);
            }
        }

        /// <summary>
        /// Removes the content from the layout. A document first asks the manager's DocumentClosing,
        /// which may cancel, and then reports DocumentClosed.
        /// </summary>
        public void Close()
        {
            var document = this as LayoutDocument;
            var manager = this.Root?.Manager;
            if (document != null && manager != null && !manager.OnDocumentClosing(document))
            {
                return;
            }

            this.Parent?.RemoveChild(this);
            if (document != null && manager != null)
            {
                manager.OnDocumentClosed(document);
            }
        }
    }

    public class LayoutDocument : LayoutContent
    {
    }

    public class LayoutAnchorable : LayoutContent
    {
    }

    public static class LayoutExtensions
    {
        public static IEnumerable<ILayoutElement> Descendents(this ILayoutElement element)
        {
            var container = element as ILayoutContainer;
            if (container == null)
            {
                yield break;
            }

            foreach (var child in container.Children)
            {
                yield return child;
                foreach (var descendent in child.Descendents())
                {
                    yield return descendent;
                }
            }
        }

        public static T FindParent<T>(this ILayoutElement element)
        {
            for (var parent = element.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is T)
                {
                    return (T)parent;
                }
            }

            return default(T);
        }

        public static ILayoutRoot GetRoot(this ILayoutElement element)
        {
            return element.Root;
        }
    }
}
