/*
 * A templated control that carries the data for one tick mark on the dynamic scale: its text,
 * numeric value, dash length, right offset and brushes for dash, tick and text. It holds no logic
 * of its own; its default style, keyed by its own type, draws it from these properties.
 */
using System.Windows;
using System.Windows.Media;

namespace Basler.Pylon.Controls.WPF.Primitives
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class DynamicTick : System.Windows.Controls.Control
    {
        static DynamicTick()
        {
            // Points the default style lookup at this type, so the control takes its look from a
            // style keyed by DynamicTick rather than the base Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DynamicTick), new FrameworkPropertyMetadata(typeof(DynamicTick)));
        }

        /// <summary>
        /// The default is null, so the tick shows no label until a text is assigned.
        /// </summary>
        public static readonly DependencyProperty TickTextProperty = DependencyProperty.Register("TickText", typeof(string), typeof (DynamicTick), new PropertyMetadata(default(string)));

        public string TickText
        {
            get { return (string) GetValue(TickTextProperty); }
            set { SetValue(TickTextProperty, value); }
        }

        /// <summary>
        /// Defaults to 0, so the dash has no length until a value is assigned.
        /// </summary>
        public static readonly DependencyProperty DashLengthProperty = DependencyProperty.Register("DashLength", typeof (double), typeof (DynamicTick), new PropertyMetadata(default(double)));

        public double DashLength
        {
            get { return (double) GetValue(DashLengthProperty); }
            set { SetValue(DashLengthProperty, value); }
        }

        /// <summary>
        /// When no brushes are set, the dash and text default to black and the tick brush defaults
        /// to white.
        /// </summary>
        public static readonly DependencyProperty DashBrushProperty = DependencyProperty.Register("DashBrush", typeof (Brush), typeof (DynamicTick), new PropertyMetadata(Brushes.Black));

        public Brush DashBrush
        {
            get { return (Brush) GetValue(DashBrushProperty); }
            set { SetValue(DashBrushProperty, value); }
        }

        public static readonly DependencyProperty TickBrushProperty = DependencyProperty.Register("TickBrush", typeof(Brush), typeof(DynamicTick), new PropertyMetadata(Brushes.White));

        public Brush TickBrush
        {
            get { return (Brush)GetValue(TickBrushProperty); }
            set { SetValue(TickBrushProperty, value); }
        }

        public static readonly DependencyProperty RightOffsetProperty = DependencyProperty.Register("RightOffset", typeof (double), typeof (DynamicTick), new PropertyMetadata(default(double)));

        public double RightOffset
        {
            get { return (double) GetValue(RightOffsetProperty); }
            set { SetValue(RightOffsetProperty, value); }
        }

        public static readonly DependencyProperty TickTextForegroundProperty = DependencyProperty.Register("TickTextForeground", typeof (Brush), typeof (DynamicTick), new PropertyMetadata(Brushes.Black));

        public Brush TickTextForeground
        {
            get { return (Brush) GetValue(TickTextForegroundProperty); }
            set { SetValue(TickTextForegroundProperty, value); }
        }

        /// <summary>
        /// A numeric value kept apart from TickText, so the label can be formatted independently of
        /// the number.
        /// </summary>
        public static readonly DependencyProperty TickValueProperty = DependencyProperty.Register("TickValue", typeof (double), typeof (DynamicTick), new PropertyMetadata(0d));

        public double TickValue
        {
            get { return (double) GetValue(TickValueProperty); }
            set { SetValue(TickValueProperty, value); }
        }
        

    }
}
