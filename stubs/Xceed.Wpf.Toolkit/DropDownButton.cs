// Stands in for Xceed.Wpf.Toolkit's DropDownButton: a toggle button showing Content that opens a
// popup below it with DropDownContent, open while IsOpen.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class DropDownButton : ContentControl
    {
        public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register(
            "DropDownContent", typeof(object), typeof(DropDownButton));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(DropDownButton), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public DropDownButton()
        {
            // The template is set as a local value, so a Style setter for Template is overridden
            // here, unlike Xceed's control, which takes its template from its default style.
            this.Template = CreateTemplate();
        }

        public object DropDownContent
        {
            get { return this.GetValue(DropDownContentProperty); }
            set { this.SetValue(DropDownContentProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)this.GetValue(IsOpenProperty); }
            set { this.SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// A ToggleButton checked while IsOpen, its Content stretched over at least 24 by 20 so
        /// that an empty preview still shows; and a Popup, open while IsOpen, that closes on a
        /// click outside it.
        /// </summary>
        private static ControlTemplate CreateTemplate()
        {
            var toggle = new FrameworkElementFactory(typeof(ToggleButton));
            toggle.SetBinding(ContentControl.ContentProperty, new Binding("Content") { RelativeSource = RelativeSource.TemplatedParent });
            toggle.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsOpen") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            toggle.SetValue(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch);
            toggle.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Stretch);
            toggle.SetValue(FrameworkElement.MinWidthProperty, 24d);
            toggle.SetValue(FrameworkElement.MinHeightProperty, 20d);
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(ContentPresenter.ContentProperty, new Binding("DropDownContent") { RelativeSource = RelativeSource.TemplatedParent });
            var popup = new FrameworkElementFactory(typeof(Popup));
            popup.SetBinding(Popup.IsOpenProperty, new Binding("IsOpen") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            popup.SetValue(Popup.StaysOpenProperty, false);
            popup.AppendChild(content);
            var root = new FrameworkElementFactory(typeof(Grid));
            root.AppendChild(toggle);
            root.AppendChild(popup);
            return new ControlTemplate(typeof(DropDownButton)) { VisualTree = root };
        }
    }
}
