/*
 * Holds the text for a parameter tooltip: the parameter name, its description and its visual path.
 * All three are string dependency properties that default to null, for the control's template to
 * display. The static constructor points the default style key at this class so its theme style is
 * applied. DesignTimeVisible(false) keeps it out of the designer toolbox.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;


namespace Basler.Pylon.Controls.WPF
{
    [DesignTimeVisible(false)]
    public class ParameterToolTipControl : Control
    {


        #region Dependency property

        public static readonly DependencyProperty ParameterNameProperty =
            DependencyProperty.Register("ParameterName", typeof (string), typeof (ParameterToolTipControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof (string), typeof (ParameterToolTipControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty VisualPathProperty =
            DependencyProperty.Register("VisualPath", typeof (string), typeof (ParameterToolTipControl),
                new PropertyMetadata(null));

        #endregion

        static ParameterToolTipControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (ParameterToolTipControl),
                new FrameworkPropertyMetadata(typeof (ParameterToolTipControl)));
        }

        #region Property wrappers

        public string ParameterName
        {
            get { return (string) GetValue(ParameterNameProperty); }
            set { SetValue(ParameterNameProperty, value); }
        }

        public string Description
        {
            get { return (string) GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public string VisualPath
        {
            get { return (string) GetValue(VisualPathProperty); }
            set { SetValue(VisualPathProperty, value); }
        }

        #endregion
    }
}
