// Stands in for Fluent.Ribbon's backstage (assembly Fluent): a content holder with an open state
// that, open, covers the window below the ribbon's tab headers and, closed, takes no room; and a
// plain tab control listing its tabs, separators and buttons on the left.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Fluent
{
    /// <summary>
    /// Open, it takes all the room it is offered and paints it; closed, it stays in the tree
    /// (so its content is loaded) but hidden and of no size. A click on a button of its menu
    /// closes it.
    /// </summary>
    public class Backstage : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(Backstage), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.AffectsMeasure, OnIsOpenChanged));

        public Backstage()
        {
            this.Visibility = Visibility.Hidden;
            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.OnClick));
        }

        public event DependencyPropertyChangedEventHandler IsOpenChanged;

        public bool IsOpen
        {
            get { return (bool)this.GetValue(IsOpenProperty); }
            set { this.SetValue(IsOpenProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var size = base.MeasureOverride(constraint);
            if (!this.IsOpen)
            {
                return new Size();
            }

            return new Size(double.IsInfinity(constraint.Width) ? size.Width : constraint.Width, double.IsInfinity(constraint.Height) ? size.Height : constraint.Height);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(SystemColors.WindowBrush, null, new Rect(this.RenderSize));
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Backstage)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Hidden;
            var handler = ((Backstage)d).IsOpenChanged;
            if (handler != null)
            {
                handler(d, e);
            }
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            var menu = this.Content as ItemsControl;
            if (menu != null && menu.Items.Contains(e.OriginalSource))
            {
                this.SetCurrentValue(IsOpenProperty, false);
            }
        }
    }

    /// <summary>
    /// Lists its items on the left; a button among them stands in the list as itself.
    /// </summary>
    public class BackstageTabControl : TabControl
    {
        public BackstageTabControl()
        {
            this.TabStripPlacement = Dock.Left;
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is UIElement;
        }
    }

    public class BackstageTabItem : TabItem
    {
    }

    /// <summary>
    /// A separator between backstage items; it can never be selected.
    /// </summary>
    public class SeparatorTabItem : TabItem
    {
        public SeparatorTabItem()
        {
            this.IsEnabled = false;
        }
    }
}
