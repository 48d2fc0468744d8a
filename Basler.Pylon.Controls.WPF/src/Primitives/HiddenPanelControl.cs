/*
 * A content control that carries two dependency properties for its template to bind to: the side
 * where the pin button sits and whether that button is checked. DesignTimeVisible(false) keeps it
 * out of the designer toolbox.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Basler.Pylon.Controls.WPF.Primitives
{
    [DesignTimeVisible(false)]
    public class HiddenPanelControl : ContentControl
    {
        /// <summary>
        /// Overriding the default style key makes WPF look up this control's template in theme
        /// resources under this type, not ContentControl's.
        /// </summary>
        static HiddenPanelControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HiddenPanelControl), 
    new FrameworkPropertyMetadata(typeof(HiddenPanelControl)));
        }

        [Category("Basler")]
		public PositionPinButton PinPosition
        {
            get { return (PositionPinButton)GetValue(PinPositionProperty); }
            set { SetValue(PinPositionProperty, value); }
        }

        /// <summary>
        /// Defaults to Bottom when not set.
        /// </summary>
        public static readonly DependencyProperty PinPositionProperty =
            DependencyProperty.Register("PinPosition", typeof(PositionPinButton), typeof(HiddenPanelControl),
                                        new PropertyMetadata(PositionPinButton.Bottom));

        [Category("Basler")]
        public bool IsPinButtonChecked
        {
            get { return (bool)GetValue(IsPinButtonCheckedProperty); }
            set { SetValue(IsPinButtonCheckedProperty, value); }
        }

        /// <summary>
        /// Starts unchecked. Two-way bindings need Mode set explicitly, because the metadata does
        /// not make them the default.
        /// </summary>
        public static readonly DependencyProperty IsPinButtonCheckedProperty =
            DependencyProperty.Register("IsPinButtonChecked", typeof (bool), typeof (HiddenPanelControl), new PropertyMetadata(false));
    }
}
