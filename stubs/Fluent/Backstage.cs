// Stands in for Fluent.Ribbon's backstage (assembly Fluent): a content holder with an open state,
// and a plain tab control with its tabs and separators.
using System.Windows;
using System.Windows.Controls;

namespace Fluent
{
    public class Backstage : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(Backstage), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public event DependencyPropertyChangedEventHandler IsOpenChanged;

        public bool IsOpen
        {
            get { return (bool)this.GetValue(IsOpenProperty); }
            set { this.SetValue(IsOpenProperty, value); }
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var handler = ((Backstage)d).IsOpenChanged;
            if (handler != null)
            {
                handler(d, e);
            }
        }
    }

    public class BackstageTabControl : TabControl
    {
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
