// Stands in for Fluent.Ribbon (assembly Fluent): the ribbon, its tabs, groups and contextual tab
// groups as plain WPF tab controls that hold their items and properties, and a File button before
// the tabs that opens and closes the application menu (the backstage). Groups show their header
// below their items, a tab shows its contextual group's header above its own, and a selected tab
// that stops being visible hands the selection to the first visible tab; no other ribbon look or
// behaviour.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:fluent-ribbon", "Fluent")]

namespace Fluent
{
    public class RibbonWindow : Window
    {
    }

    /// <summary>
    /// Shows its Tabs as a TabControl, with a File button before the tab headers and the Menu over
    /// the selected tab's groups; ContextualGroups are only held (their tabs show their headers).
    /// </summary>
    [ContentProperty("Tabs")]
    public class Ribbon : TabControl
    {
        private UIElement menu;

        public Ribbon()
        {
            this.ItemsSource = this.Tabs;
            this.Template = CreateTemplate();
        }

        public ObservableCollection<RibbonTabItem> Tabs { get; } = new ObservableCollection<RibbonTabItem>();

        public ObservableCollection<RibbonContextualTabGroup> ContextualGroups { get; } = new ObservableCollection<RibbonContextualTabGroup>();

        /// <summary>
        /// The application menu (the backstage): a logical child, drawn over the selected tab's
        /// groups; the File button opens and closes it through its IsOpen.
        /// </summary>
        public UIElement Menu
        {
            get { return this.menu; }
            set
            {
                this.RemoveLogicalChild(this.menu);
                this.menu = value;
                this.AddLogicalChild(value);
            }
        }

        public RibbonTabItem SelectedTabItem
        {
            get { return this.SelectedItem as RibbonTabItem; }
            set { this.SelectedItem = value; }
        }

        /// <summary>
        /// The File toggle and the tab headers in a row; below them the selected tab's content
        /// (PART_SelectedContentHost) with the Menu over it.
        /// </summary>
        private static ControlTemplate CreateTemplate()
        {
            var file = new FrameworkElementFactory(typeof(System.Windows.Controls.Primitives.ToggleButton));
            file.SetValue(ContentControl.ContentProperty, "File");
            file.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("Menu.IsOpen") { RelativeSource = RelativeSource.TemplatedParent });
            var headers = new FrameworkElementFactory(typeof(TabPanel));
            headers.SetValue(Panel.IsItemsHostProperty, true);
            var strip = new FrameworkElementFactory(typeof(StackPanel));
            strip.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            strip.SetValue(DockPanel.DockProperty, Dock.Top);
            strip.AppendChild(file);
            strip.AppendChild(headers);

            var groups = new FrameworkElementFactory(typeof(ContentPresenter), "PART_SelectedContentHost");
            groups.SetValue(ContentPresenter.ContentSourceProperty, "SelectedContent");
            var menu = new FrameworkElementFactory(typeof(ContentPresenter));
            menu.SetBinding(ContentPresenter.ContentProperty, new Binding("Menu") { RelativeSource = RelativeSource.TemplatedParent });
            var area = new FrameworkElementFactory(typeof(Grid));
            area.AppendChild(groups);
            area.AppendChild(menu);

            var root = new FrameworkElementFactory(typeof(DockPanel));
            root.AppendChild(strip);
            root.AppendChild(area);
            return new ControlTemplate(typeof(Ribbon)) { VisualTree = root };
        }
    }

    /// <summary>
    /// Shows its Groups side by side as the tab's content, and its Group's header, on the group's
    /// Background, above its own Header.
    /// </summary>
    [ContentProperty("Groups")]
    public class RibbonTabItem : TabItem
    {
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register(
            "Group", typeof(RibbonContextualTabGroup), typeof(RibbonTabItem));

        static RibbonTabItem()
        {
            VisibilityProperty.OverrideMetadata(typeof(RibbonTabItem), new FrameworkPropertyMetadata(OnVisibilityChanged));
        }

        public RibbonTabItem()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            this.Content = new ItemsControl { ItemsSource = this.Groups, ItemsPanel = new ItemsPanelTemplate(panel) };

            var tab = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(RibbonTabItem), 1);
            var group = new FrameworkElementFactory(typeof(TextBlock));
            group.SetBinding(TextBlock.TextProperty, new Binding("Group.Header") { RelativeSource = tab });
            group.SetBinding(TextBlock.BackgroundProperty, new Binding("Group.Background") { RelativeSource = tab });
            var header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetBinding(ContentPresenter.ContentProperty, new Binding());
            var headers = new FrameworkElementFactory(typeof(StackPanel));
            headers.AppendChild(group);
            headers.AppendChild(header);
            this.HeaderTemplate = new DataTemplate { VisualTree = headers };
        }

        public ObservableCollection<RibbonGroupBox> Groups { get; } = new ObservableCollection<RibbonGroupBox>();

        public RibbonContextualTabGroup Group
        {
            get { return (RibbonContextualTabGroup)this.GetValue(GroupProperty); }
            set { this.SetValue(GroupProperty, value); }
        }

        /// <summary>
        /// A selected tab that stops being visible hands the selection to its ribbon's first
        /// visible tab, as Fluent does.
        /// </summary>
        private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tab = (RibbonTabItem)d;
            var ribbon = ItemsControl.ItemsControlFromItemContainer(tab) as Ribbon;
            if (tab.IsSelected && tab.Visibility != Visibility.Visible && ribbon != null)
            {
                ribbon.SelectedTabItem = ribbon.Tabs.FirstOrDefault(x => x.Visibility == Visibility.Visible);
            }
        }
    }

    /// <summary>
    /// Shows its items with its Header below them.
    /// </summary>
    public class RibbonGroupBox : HeaderedItemsControl
    {
        public RibbonGroupBox()
        {
            var header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetValue(ContentPresenter.ContentSourceProperty, "Header");
            header.SetValue(DockPanel.DockProperty, Dock.Bottom);
            header.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            var root = new FrameworkElementFactory(typeof(DockPanel));
            root.AppendChild(header);
            root.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            this.Template = new ControlTemplate(typeof(RibbonGroupBox)) { VisualTree = root };
        }
    }

    /// <summary>
    /// Holds a contextual group's Header and Background; the group's tabs draw them.
    /// </summary>
    public class RibbonContextualTabGroup : Control
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(string), typeof(RibbonContextualTabGroup));

        public string Header
        {
            get { return (string)this.GetValue(HeaderProperty); }
            set { this.SetValue(HeaderProperty, value); }
        }
    }
}
