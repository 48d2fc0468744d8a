// Stands in for Fluent.Ribbon (assembly Fluent): the ribbon, its tabs, groups and contextual tab
// groups as plain WPF tab controls that hold their items and properties; no ribbon look or behaviour.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:fluent-ribbon", "Fluent")]

namespace Fluent
{
    public class RibbonWindow : Window
    {
    }

    /// <summary>
    /// Shows its Tabs as a TabControl; ContextualGroups are only held.
    /// </summary>
    [ContentProperty("Tabs")]
    public class Ribbon : TabControl
    {
        private UIElement menu;

        public Ribbon()
        {
            this.ItemsSource = this.Tabs;
        }

        public ObservableCollection<RibbonTabItem> Tabs { get; } = new ObservableCollection<RibbonTabItem>();

        public ObservableCollection<RibbonContextualTabGroup> ContextualGroups { get; } = new ObservableCollection<RibbonContextualTabGroup>();

        /// <summary>
        /// The application menu (the backstage); only held, as a logical child.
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
    }

    /// <summary>
    /// Shows its Groups side by side as the tab's content.
    /// </summary>
    [ContentProperty("Groups")]
    public class RibbonTabItem : TabItem
    {
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register(
            "Group", typeof(RibbonContextualTabGroup), typeof(RibbonTabItem));

        public RibbonTabItem()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            this.Content = new ItemsControl { ItemsSource = this.Groups, ItemsPanel = new ItemsPanelTemplate(panel) };
        }

        public ObservableCollection<RibbonGroupBox> Groups { get; } = new ObservableCollection<RibbonGroupBox>();

        public RibbonContextualTabGroup Group
        {
            get { return (RibbonContextualTabGroup)this.GetValue(GroupProperty); }
            set { this.SetValue(GroupProperty, value); }
        }
    }

    public class RibbonGroupBox : HeaderedItemsControl
    {
    }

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
