// Stands in for Xceed.Wpf.Toolkit's RangeSlider: a Control holding the limits and the lower and
// higher values, drawn as two sliders within the limits, one above the other, for the lower and
// the higher value.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit
{
    public class RangeSlider : Control
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(RangeSlider), new FrameworkPropertyMetadata(0d));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(RangeSlider), new FrameworkPropertyMetadata(1d));

        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register(
            "LowerValue", typeof(double), typeof(RangeSlider), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty HigherValueProperty = DependencyProperty.Register(
            "HigherValue", typeof(double), typeof(RangeSlider), new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public RangeSlider()
        {
            var root = new FrameworkElementFactory(typeof(StackPanel));
            root.AppendChild(CreateSlider("LowerValue"));
            root.AppendChild(CreateSlider("HigherValue"));
            // Because the template is a local value, a Style that sets Template does not replace
            // these two sliders; Xceed's RangeSlider takes its template from its default style.
            this.Template = new ControlTemplate(typeof(RangeSlider)) { VisualTree = root };
        }

        public double Minimum
        {
            get { return (double)this.GetValue(MinimumProperty); }
            set { this.SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)this.GetValue(MaximumProperty); }
            set { this.SetValue(MaximumProperty, value); }
        }

        public double LowerValue
        {
            get { return (double)this.GetValue(LowerValueProperty); }
            set { this.SetValue(LowerValueProperty, value); }
        }

        public double HigherValue
        {
            get { return (double)this.GetValue(HigherValueProperty); }
            set { this.SetValue(HigherValueProperty, value); }
        }

        /// <summary>
        /// A Slider within Minimum and Maximum whose Value is the named property, both ways.
        /// </summary>
        private static FrameworkElementFactory CreateSlider(string value)
        {
            var slider = new FrameworkElementFactory(typeof(Slider));
            slider.SetBinding(RangeBase.MinimumProperty, new Binding("Minimum") { RelativeSource = RelativeSource.TemplatedParent });
            slider.SetBinding(RangeBase.MaximumProperty, new Binding("Maximum") { RelativeSource = RelativeSource.TemplatedParent });
            slider.SetBinding(RangeBase.ValueProperty, new Binding(value) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            return slider;
        }
    }
}
