using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
    /// <summary>
    /// Behavior to use on <see cref="ComboBox"/> to shift the focus to another control when the pop-up control of the
    /// <see cref="ComboBox"/> is closed via <see cref="ComboBox.DropDownClosed"/> event.
    /// </summary>
    public class ComboBoxMoveFocusOnCloseBehavior : Behavior<ComboBox>
    {
        #region Dependency properties
        /// <summary>
        /// Identifies the <see cref="ComboBoxMoveFocusOnCloseBehavior.FocusTarget"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FocusTargetProperty;
        #endregion Dependency properties

        #region Constructors
        /// <summary>
        /// Initializes the <see cref="ComboBoxMoveFocusOnCloseBehavior"/> class.
        /// </summary>
        static ComboBoxMoveFocusOnCloseBehavior()
        {
            FocusTargetProperty = DependencyProperty.Register("FocusTarget", typeof (FrameworkElement), typeof (ComboBoxMoveFocusOnCloseBehavior), new PropertyMetadata(null));
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Sets or gets the control to focus when the drop-down is closed.
        /// </summary>
        public FrameworkElement FocusTarget
        {
            get
            {
                return (FrameworkElement) GetValue(FocusTargetProperty);
            }
            set
            {
                SetValue(FocusTargetProperty, value);
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Is called after the behavior is attached to an AssociatedObject.
        /// </summary>
        protected override void OnAttached()
        {
            // The handler is removed again in OnDetaching, so the combo box does not keep the
            // behavior alive after detaching.
            AssociatedObject.DropDownClosed += OnDropDownClosed;
        }

        /// <summary>
        /// Is called when the behavior is being detached from its AssociatedObject,
        /// but before it has actually occurred.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.DropDownClosed -= OnDropDownClosed;
        }

        /// <summary>
        /// Occurs when the drop-down portion of the <see cref="ComboBox"/> is closed. 
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void OnDropDownClosed(object sender, EventArgs e)
        {
            // With no target set, closing the drop-down leaves focus where the combo box put it.
            if (FocusTarget != null)
            {
                FocusTarget.Focus();
            }
        }
        #endregion Methods
    }
}
