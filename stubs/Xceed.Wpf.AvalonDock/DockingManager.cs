// Stands in for Xceed.Wpf.AvalonDock's DockingManager: a plain Control that holds the layout model, its item sources,
// the active content and the closing events; it draws no panes and opens no floating windows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Controls")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Themes")]

namespace Xceed.Wpf.AvalonDock
{
    public class DockingManager : Control
    {
        public static readonly DependencyProperty LayoutProperty = DependencyProperty.Register(
            "Layout", typeof(LayoutRoot), typeof(DockingManager), new FrameworkPropertyMetadata(null, OnLayoutChanged));

        public static readonly DependencyProperty DocumentsSourceProperty = DependencyProperty.Register(
            "DocumentsSource", typeof(IEnumerable), typeof(DockingManager));

        public static readonly DependencyProperty AnchorablesSourceProperty = DependencyProperty.Register(
            "AnchorablesSource", typeof(IEnumerable), typeof(DockingManager));

        public static readonly DependencyProperty ActiveContentProperty = DependencyProperty.Register(
            "ActiveContent", typeof(object), typeof(DockingManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty LayoutItemTemplateSelectorProperty = DependencyProperty.Register(
            "LayoutItemTemplateSelector", typeof(DataTemplateSelector), typeof(DockingManager));

        public static readonly DependencyProperty LayoutUpdateStrategyProperty = DependencyProperty.Register(
            "LayoutUpdateStrategy", typeof(ILayoutUpdateStrategy), typeof(DockingManager));

        private readonly List<LayoutFloatingWindowControl> floatingWindows = new List<LayoutFloatingWindowControl>();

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

        public LayoutPanelControl LayoutRootPanel { get; private set; }

        /// <summary>
        /// Always empty here: this stand-in opens no floating windows.
        /// </summary>
        public IEnumerable<LayoutFloatingWindowControl> FloatingWindows
        {
            get { return this.floatingWindows; }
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
            var layout = (LayoutRoot)e.NewValue;
            if (layout != null)
            {
                layout.Manager = manager;
            }

            manager.LayoutRootPanel = layout == null ? null : new LayoutPanelControl(layout.RootPanel);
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
