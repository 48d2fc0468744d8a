// Stands in for Fluent.Ribbon's ribbon buttons and colour gallery (assembly Fluent): the nearest
// WPF controls; a button shows its Header as its content, and the gallery lists a fixed palette of
// standard colours.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Fluent
{
    public class Button : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(Button), new PropertyMetadata(null, (d, e) => ((Button)d).Content = e.NewValue));

        public object Header
        {
            get { return this.GetValue(HeaderProperty); }
            set { this.SetValue(HeaderProperty, value); }
        }
    }

    public class ToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(ToggleButton), new PropertyMetadata(null, (d, e) => ((ToggleButton)d).Content = e.NewValue));

        public object Header
        {
            get { return this.GetValue(HeaderProperty); }
            set { this.SetValue(HeaderProperty, value); }
        }
    }

    /// <summary>
    /// A MenuItem: a header that runs its Command when clicked and opens its Items.
    /// </summary>
    public class SplitButton : MenuItem
    {
    }

    /// <summary>
    /// Lists its palette's colours as swatches in a ListBox: a click on one sets SelectedColor, and
    /// SelectedColor selects its swatch when the palette holds it.
    /// </summary>
    public class ColorGallery : Control
    {
        private static readonly SolidColorBrush[] Palette =
        {
            Brushes.Black, Brushes.White, Brushes.Gray, Brushes.Red, Brushes.Orange,
            Brushes.Yellow, Brushes.Green, Brushes.Blue, Brushes.Purple, Brushes.Brown
        };

        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color?), typeof(ColorGallery), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ColorGallery));

        public ColorGallery()
        {
            this.Template = CreateTemplate();
            this.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(this.OnSelectionChanged));
        }

        public Color? SelectedColor
        {
            get { return (Color?)this.GetValue(SelectedColorProperty); }
            set { this.SetValue(SelectedColorProperty, value); }
        }

        public event RoutedEventHandler SelectedColorChanged
        {
            add { this.AddHandler(SelectedColorChangedEvent, value); }
            remove { this.RemoveHandler(SelectedColorChangedEvent, value); }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ColorGallery)d).RaiseEvent(new RoutedEventArgs(SelectedColorChangedEvent));
        }

        /// <summary>
        /// The list's SelectedValue (a swatch's Color) follows SelectedColor one way, so that a
        /// colour outside the palette, which selects no swatch, is kept; a picked swatch sets
        /// SelectedColor in OnSelectionChanged.
        /// </summary>
        private static ControlTemplate CreateTemplate()
        {
            var swatch = new FrameworkElementFactory(typeof(Rectangle));
            swatch.SetBinding(Shape.FillProperty, new Binding());
            swatch.SetValue(Shape.StrokeProperty, Brushes.Gray);
            swatch.SetValue(FrameworkElement.WidthProperty, 16d);
            swatch.SetValue(FrameworkElement.HeightProperty, 16d);
            var row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            var list = new FrameworkElementFactory(typeof(ListBox));
            list.SetValue(ItemsControl.ItemsSourceProperty, Palette);
            list.SetValue(ItemsControl.ItemTemplateProperty, new DataTemplate { VisualTree = swatch });
            list.SetValue(ItemsControl.ItemsPanelProperty, new ItemsPanelTemplate(row));
            list.SetValue(Selector.SelectedValuePathProperty, "Color");
            list.SetBinding(Selector.SelectedValueProperty, new Binding("SelectedColor") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.OneWay });
            return new ControlTemplate(typeof(ColorGallery)) { VisualTree = list };
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                this.SetCurrentValue(SelectedColorProperty, ((SolidColorBrush)e.AddedItems[0]).Color);
            }
        }
    }
}
