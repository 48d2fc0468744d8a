// Stands in for Xceed.Wpf.AvalonDock's DockingManager: a plain ContentControl that holds the layout model and
// shows it: the items of DocumentsSource as tabs of the document pane, those of AnchorablesSource as tabs of a
// pane beside it, each through LayoutItemTemplateSelector, and floated contents in floating windows; each
// content's view is made once and kept with its layout item, across tab switches and floating. It keeps
// the layout in step with both sources (inserting through LayoutUpdateStrategy) and ActiveContent with the
// selected document (both ways), gives each content a layout item styled by LayoutItemContainerStyle, and
// raises the closing events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Controls")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Themes")]

namespace Xceed.Wpf.AvalonDock
{
    public class DockingManager : ContentControl
    {
        public static readonly DependencyProperty LayoutProperty = DependencyProperty.Register(
            "Layout", typeof(LayoutRoot), typeof(DockingManager), new FrameworkPropertyMetadata(null, OnLayoutChanged));

        public static readonly DependencyProperty DocumentsSourceProperty = DependencyProperty.Register(
            "DocumentsSource", typeof(IEnumerable), typeof(DockingManager), new FrameworkPropertyMetadata(null, OnSourceChanged));

        public static readonly DependencyProperty AnchorablesSourceProperty = DependencyProperty.Register(
            "AnchorablesSource", typeof(IEnumerable), typeof(DockingManager), new FrameworkPropertyMetadata(null, OnSourceChanged));

        public static readonly DependencyProperty ActiveContentProperty = DependencyProperty.Register(
            "ActiveContent", typeof(object), typeof(DockingManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnActiveContentChanged));

        public static readonly DependencyProperty LayoutItemTemplateSelectorProperty = DependencyProperty.Register(
            "LayoutItemTemplateSelector", typeof(DataTemplateSelector), typeof(DockingManager));

        public static readonly DependencyProperty LayoutUpdateStrategyProperty = DependencyProperty.Register(
            "LayoutUpdateStrategy", typeof(ILayoutUpdateStrategy), typeof(DockingManager));

        public static readonly DependencyProperty LayoutItemContainerStyleProperty = DependencyProperty.Register(
            "LayoutItemContainerStyle", typeof(Style), typeof(DockingManager));

        private readonly List<LayoutFloatingWindowControl> floatingWindows = new List<LayoutFloatingWindowControl>();

        private readonly Dictionary<LayoutContent, LayoutItem> layoutItems = new Dictionary<LayoutContent, LayoutItem>();

        /// <summary>
        /// Shows a tab's LayoutContent through the view it keeps.
        /// </summary>
        private readonly DataTemplate contentTemplate = new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(LayoutContentHost)) };

        public DockingManager()
        {
            this.Layout = new LayoutRoot();
        }

        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;

        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;

        public LayoutRoot Layout
        {
            get { return (LayoutRoot)this.GetValue(LayoutProperty); }
            set { this.SetValue(LayoutProperty, value); }
        }

        public IEnumerable DocumentsSource
        {
            get { return (IEnumerable)this.GetValue(DocumentsSourceProperty); }
            set { this.SetValue(DocumentsSourceProperty, value); }
        }

        public IEnumerable AnchorablesSource
        {
            get { return (IEnumerable)this.GetValue(AnchorablesSourceProperty); }
            set { this.SetValue(AnchorablesSourceProperty, value); }
        }

        public object ActiveContent
        {
            get { return this.GetValue(ActiveContentProperty); }
            set { this.SetValue(ActiveContentProperty, value); }
        }

        public DataTemplateSelector LayoutItemTemplateSelector
        {
            get { return (DataTemplateSelector)this.GetValue(LayoutItemTemplateSelectorProperty); }
            set { this.SetValue(LayoutItemTemplateSelectorProperty, value); }
        }

        public ILayoutUpdateStrategy LayoutUpdateStrategy
        {
            get { return (ILayoutUpdateStrategy)this.GetValue(LayoutUpdateStrategyProperty); }
            set { this.SetValue(LayoutUpdateStrategyProperty, value); }
        }

        public Style LayoutItemContainerStyle
        {
            get { return (Style)this.GetValue(LayoutItemContainerStyleProperty); }
            set { this.SetValue(LayoutItemContainerStyleProperty, value); }
        }

        public LayoutPanelControl LayoutRootPanel { get; private set; }

        /// <summary>
        /// The windows open for the layout's floating windows.
        /// </summary>
        public IEnumerable<LayoutFloatingWindowControl> FloatingWindows
        {
            get { return this.floatingWindows; }
        }

        /// <summary>
        /// The layout item of a content of the layout, made with LayoutItemContainerStyle when first
        /// asked for.
        /// </summary>
        internal LayoutItem GetLayoutItem(LayoutContent content)
        {
            LayoutItem item;
            if (!this.layoutItems.TryGetValue(content, out item))
            {
                item = new LayoutItem(content, this.LayoutItemContainerStyle);
                this.layoutItems.Add(content, item);
            }

            return item;
        }

        /// <summary>
        /// The view of a content of the layout: its Content (the view model) shown through
        /// LayoutItemTemplateSelector, made when first asked for and kept with its layout item. A
        /// content given another view model since (LayoutUpdateStrategy does so) shows that one.
        /// </summary>
        internal ContentPresenter GetView(LayoutContent content)
        {
            var item = this.GetLayoutItem(content);
            if (item.View == null)
            {
                item.View = new ContentPresenter();
                item.View.SetBinding(ContentPresenter.ContentTemplateSelectorProperty, new Binding("LayoutItemTemplateSelector") { Source = this });
            }

            item.View.Content = content.Content;
            return item.View;
        }

        /// <summary>
        /// Returns false when a handler cancelled the closing.
        /// </summary>
        internal bool OnDocumentClosing(LayoutDocument document)
        {
            var args = new DocumentClosingEventArgs(document);
            this.DocumentClosing?.Invoke(this, args);
            return !args.Cancel;
        }

        internal void OnDocumentClosed(LayoutDocument document)
        {
            this.DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(document));
        }

        private static void OnLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = (DockingManager)d;
            var oldLayout = (LayoutRoot)e.OldValue;
            if (oldLayout != null)
            {
                oldLayout.RootPanel.Children.CollectionChanged -= manager.OnPanesChanged;
                oldLayout.FloatingWindows.CollectionChanged -= manager.OnFloatingWindowsChanged;
            }

            var layout = (LayoutRoot)e.NewValue;
            manager.LayoutRootPanel = layout == null ? null : new LayoutPanelControl(layout.RootPanel);
            manager.Content = manager.LayoutRootPanel;
            if (layout != null)
            {
                layout.Manager = manager;
                layout.RootPanel.Children.CollectionChanged += manager.OnPanesChanged;
                layout.FloatingWindows.CollectionChanged += manager.OnFloatingWindowsChanged;
                manager.OnSourcesChanged(null, null);
                manager.OnPanesChanged(null, null);
                manager.OnFloatingWindowsChanged(null, null);
            }
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = (DockingManager)d;
            var oldSource = e.OldValue as INotifyCollectionChanged;
            if (oldSource != null)
            {
                oldSource.CollectionChanged -= manager.OnSourcesChanged;
            }

            var newSource = e.NewValue as INotifyCollectionChanged;
            if (newSource != null)
            {
                newSource.CollectionChanged += manager.OnSourcesChanged;
            }

            manager.OnSourcesChanged(null, null);
        }

        /// <summary>
        /// The layout item of the content that was active is no longer, that of the new one is, and
        /// the new one's tab is selected.
        /// </summary>
        private static void OnActiveContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = (DockingManager)d;
            var previous = manager.layoutItems.Values.FirstOrDefault(x => x.Model != null && x.Model == e.OldValue);
            previous?.SetCurrentValue(LayoutItem.IsActiveProperty, false);
            var content = manager.Layout.Descendents().OfType<LayoutContent>().FirstOrDefault(x => x.Content != null && x.Content == e.NewValue);
            manager.Layout.ActiveContent = content;
            if (content != null)
            {
                manager.Activate(content);
            }
        }

        private void Activate(LayoutContent content)
        {
            this.Layout.ActiveContent = content;
            this.GetLayoutItem(content).SetCurrentValue(LayoutItem.IsActiveProperty, true);
            var tab = this.LayoutRootPanel.Children.OfType<TabControl>().SelectMany(x => x.Items.OfType<TabItem>()).FirstOrDefault(x => x.Content == content);
            if (tab != null)
            {
                tab.IsSelected = true;
            }
        }

        /// <summary>
        /// Brings the layout in step with DocumentsSource and AnchorablesSource: a content whose item
        /// left its source leaves the layout (a floating window left empty goes with it); an item new
        /// to its source goes in, through LayoutUpdateStrategy, as a document of the first document
        /// pane or as an anchorable of the first anchorable pane (made beside the documents if there
        /// is none), with its layout item (which sets its ContentId). The layout items of contents no
        /// longer in the layout are dropped, and ActiveContent if no content holds it.
        /// </summary>
        private void OnSourcesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var layout = this.Layout;
            var documents = (this.DocumentsSource ?? new object[0]).Cast<object>().ToList();
            var anchorables = (this.AnchorablesSource ?? new object[0]).Cast<object>().ToList();
            foreach (var content in layout.Descendents().OfType<LayoutContent>().ToList())
            {
                if (!(content is LayoutDocument ? documents : anchorables).Contains(content.Content))
                {
                    content.Parent.RemoveChild(content);
                }
            }

            foreach (var window in layout.FloatingWindows.Where(x => !x.Children.Any()).ToList())
            {
                layout.FloatingWindows.Remove(window);
            }

            var shown = layout.Descendents().OfType<LayoutContent>().Select(x => x.Content).ToList();
            foreach (var item in documents.Except(shown))
            {
                var document = new LayoutDocument { Content = item };
                var pane = layout.Descendents().OfType<LayoutDocumentPane>().First();
                if (this.LayoutUpdateStrategy == null || !this.LayoutUpdateStrategy.BeforeInsertDocument(layout, document, pane))
                {
                    pane.Children.Add(document);
                    this.GetLayoutItem(document);
                }

                this.LayoutUpdateStrategy?.AfterInsertDocument(layout, document);
            }

            foreach (var item in anchorables.Except(shown))
            {
                var anchorable = new LayoutAnchorable { Content = item };
                var pane = layout.Descendents().OfType<LayoutAnchorablePane>().FirstOrDefault();
                if (pane == null)
                {
                    pane = new LayoutAnchorablePane();
                    layout.RootPanel.Children.Add(pane);
                }

                if (this.LayoutUpdateStrategy == null || !this.LayoutUpdateStrategy.BeforeInsertAnchorable(layout, anchorable, pane))
                {
                    pane.Children.Add(anchorable);
                    this.GetLayoutItem(anchorable);
                }

                this.LayoutUpdateStrategy?.AfterInsertAnchorable(layout, anchorable);
            }

            var contents = layout.Descendents().OfType<LayoutContent>().ToList();
            foreach (var content in this.layoutItems.Keys.Except(contents).ToList())
            {
                BindingOperations.ClearAllBindings(this.layoutItems[content]);
                this.layoutItems.Remove(content);
            }

            if (this.ActiveContent != null && contents.All(x => x.Content != this.ActiveContent))
            {
                this.SetCurrentValue(ActiveContentProperty, null);
            }
        }

        /// <summary>
        /// Shows each pane of the root panel in a column of LayoutRootPanel, documents three times as
        /// wide as tool windows.
        /// </summary>
        private void OnPanesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var panel = this.LayoutRootPanel;
            var panes = this.Layout.RootPanel.Children;
            foreach (var control in panel.Children.OfType<ILayoutControl>().Where(x => !panes.Contains(x.Model)).ToList())
            {
                panel.Children.Remove((UIElement)control);
            }

            panel.ColumnDefinitions.Clear();
            foreach (var pane in panes)
            {
                var control = (UIElement)panel.Children.OfType<ILayoutControl>().FirstOrDefault(x => x.Model == pane) ?? this.CreatePaneControl(pane);
                if (control == null)
                {
                    continue;
                }

                if (!panel.Children.Contains(control))
                {
                    panel.Children.Add(control);
                }

                Grid.SetColumn(control, panel.ColumnDefinitions.Count);
                panel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(pane is LayoutDocumentPane ? 3 : 1, GridUnitType.Star) });
            }
        }

        /// <summary>
        /// A tab control for a document or anchorable pane, holding a tab per content of the pane.
        /// A click in the document pane makes its selected document active again.
        /// </summary>
        private TabControl CreatePaneControl(ILayoutElement pane)
        {
            TabControl control;
            if (pane is LayoutDocumentPane)
            {
                control = new LayoutDocumentPaneControl { Model = pane };
                control.PreviewMouseDown += (s, e) =>
                {
                    var tab = control.SelectedItem as TabItem;
                    if (tab != null)
                    {
                        this.SetCurrentValue(ActiveContentProperty, ((LayoutContent)tab.Content).Content);
                    }
                };
            }
            else if (pane is LayoutAnchorablePane)
            {
                control = new LayoutAnchorablePaneControl { Model = pane };
            }
            else
            {
                return null;
            }

            ((INotifyCollectionChanged)((ILayoutContainer)pane).Children).CollectionChanged += (s, e) => this.UpdateTabs(control);
            control.SelectionChanged += this.OnTabSelectionChanged;
            this.UpdateTabs(control);
            return control;
        }

        /// <summary>
        /// Drops the tabs of contents that left the pane and adds one for each content new to it,
        /// selecting it if it is the active content.
        /// </summary>
        private void UpdateTabs(TabControl control)
        {
            var contents = ((ILayoutContainer)((ILayoutControl)control).Model).Children.OfType<LayoutContent>().ToList();
            foreach (var tab in control.Items.OfType<TabItem>().Where(x => !contents.Contains(x.Content)).ToList())
            {
                control.Items.Remove(tab);
            }

            foreach (var content in contents.Where(x => control.Items.OfType<TabItem>().All(tab => tab.Content != x)).ToList())
            {
                control.Items.Add(this.CreateTab(content));
                if (content.Content != null && content.Content == this.ActiveContent)
                {
                    this.Activate(content);
                }
            }
        }

        /// <summary>
        /// The header shows the icon and title of the content's layout item and, for a document, a
        /// button that closes it through Close (so DocumentClosing and DocumentClosed are raised); the
        /// tab's Content is the LayoutContent, shown through its view.
        /// </summary>
        private TabItem CreateTab(LayoutContent content)
        {
            var icon = new Image();
            icon.SetBinding(Image.SourceProperty, new Binding("IconSource") { Source = this.GetLayoutItem(content) });
            var title = new TextBlock();
            title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = this.GetLayoutItem(content) });
            var header = new DockPanel();
            DockPanel.SetDock(icon, Dock.Left);
            header.Children.Add(icon);
            if (content is LayoutDocument)
            {
                var close = new Button { Content = "x" };
                close.Click += (s, e) => content.Close();
                DockPanel.SetDock(close, Dock.Right);
                header.Children.Add(close);
            }

            header.Children.Add(title);
            return new TabItem { Header = header, Content = content, ContentTemplate = this.contentTemplate };
        }

        /// <summary>
        /// The layout items of the tabs that lost and got the selection follow it; in the document
        /// pane the selected document becomes ActiveContent (none when the active one's tab left and
        /// no tab is left selected).
        /// </summary>
        private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != sender)
            {
                return;
            }

            foreach (var tab in e.RemovedItems.OfType<TabItem>())
            {
                LayoutItem item;
                if (this.layoutItems.TryGetValue((LayoutContent)tab.Content, out item))
                {
                    item.SetCurrentValue(LayoutItem.IsSelectedProperty, false);
                }
            }

            foreach (var tab in e.AddedItems.OfType<TabItem>())
            {
                this.GetLayoutItem((LayoutContent)tab.Content).SetCurrentValue(LayoutItem.IsSelectedProperty, true);
            }

            var control = (TabControl)sender;
            if (!(control is LayoutDocumentPaneControl))
            {
                return;
            }

            var selected = control.SelectedItem as TabItem;
            if (selected != null)
            {
                this.SetCurrentValue(ActiveContentProperty, ((LayoutContent)selected.Content).Content);
            }
            else if (e.RemovedItems.OfType<TabItem>().Any(x => ((LayoutContent)x.Content).Content == this.ActiveContent))
            {
                this.SetCurrentValue(ActiveContentProperty, null);
            }
        }

        /// <summary>
        /// Opens a window for each floating window of the layout, showing its content at the
        /// content's floating size and place when it has one (a document window makes its document
        /// active when activated), and closes those whose floating window left the layout.
        /// </summary>
        private void OnFloatingWindowsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var windows = this.Layout.FloatingWindows;
            foreach (var control in this.floatingWindows.Where(x => !windows.Contains(x.Model as LayoutFloatingWindow)).ToList())
            {
                this.floatingWindows.Remove(control);
                control.Close();
            }

            foreach (var window in windows.Where(x => this.floatingWindows.All(c => c.Model != x)).ToList())
            {
                var content = window.Children.First();
                var item = this.GetLayoutItem(content);
                var control = window is LayoutDocumentFloatingWindow ? new LayoutDocumentFloatingWindowControl { RootDocumentLayoutItem = item } : (LayoutFloatingWindowControl)new LayoutAnchorableFloatingWindowControl();
                control.Model = window;
                control.Manager = this;
                control.Owner = Window.GetWindow(this);
                control.Content = new LayoutContentHost { DataContext = content };
                control.SetBinding(Window.TitleProperty, new Binding("Title") { Source = item });
                if (content.FloatingWidth > 0 && content.FloatingHeight > 0)
                {
                    control.Width = content.FloatingWidth;
                    control.Height = content.FloatingHeight;
                    control.Left = content.FloatingLeft;
                    control.Top = content.FloatingTop;
                }

                if (content is LayoutDocument)
                {
                    control.Activated += (s, a) => this.SetCurrentValue(ActiveContentProperty, content.Content);
                }

                this.floatingWindows.Add(control);
                control.Show();
            }
        }
    }

    public class DocumentClosingEventArgs : CancelEventArgs
    {
        public DocumentClosingEventArgs(LayoutDocument document)
        {
            this.Document = document;
        }

        public LayoutDocument Document { get; }
    }

    public class DocumentClosedEventArgs : EventArgs
    {
        public DocumentClosedEventArgs(LayoutDocument document)
        {
            this.Document = document;
        }

        public LayoutDocument Document { get; }
    }
}

namespace Xceed.Wpf.AvalonDock.Themes
{
    /// <summary>
    /// A docking theme names its resource dictionary; this stand-in does not load it.
    /// </summary>
    public abstract class Theme : DependencyObject
    {
        public abstract Uri GetResourceUri();
    }
}
