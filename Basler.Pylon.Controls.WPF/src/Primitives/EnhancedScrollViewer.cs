namespace Basler.Pylon.Controls.WPF.Primitives
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Basler.Pylon.Controls.WPF.Common;

    [System.ComponentModel.DesignTimeVisible(false)]
    public class EnhancedScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty ZoomCommandsTargetProperty = DependencyProperty.Register(
            "ZoomCommandsTarget",
            typeof (IInputElement),
            typeof (EnhancedScrollViewer),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ZoomInCommandProperty = DependencyProperty.Register(
            "ZoomInCommand",
            typeof (ICommand),
            typeof (EnhancedScrollViewer),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ZoomOutCommandProperty = DependencyProperty.Register(
            "ZoomOutCommand",
            typeof (ICommand),
            typeof (EnhancedScrollViewer),
            new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets zoom in command.
        /// </summary>
        public ICommand ZoomInCommand
        {
            get { return (ICommand) this.GetValue(ZoomInCommandProperty); }
            set { this.SetValue(ZoomInCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets zoom out command.
        /// </summary>
        public ICommand ZoomOutCommand
        {
            get { return (ICommand) this.GetValue(ZoomOutCommandProperty); }
            set { this.SetValue(ZoomOutCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets zoom commands target. 
        /// </summary>
        public IInputElement ZoomCommandsTarget
        {
            get { return (IInputElement) this.GetValue(ZoomCommandsTargetProperty); }
            set { this.SetValue(ZoomCommandsTargetProperty, value); }
        }

        /// <summary>
        /// Handle change of scroll or zoom by mouse wheel.
        /// </summary>
        /// <param name="e">
        /// The <see cref="MouseWheelEventArgs"/> instance containing the event data.
        /// </param>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            // Without scroll info, and for any other modifier combination, the default
            // ScrollViewer handling applies.
            if (this.ScrollInfo != null)
            {
                switch (Keyboard.Modifiers)
                {
                    case ModifierKeys.None:
                        this.ScrollVertically(e);
                        return;

                    case ModifierKeys.Shift:
                        this.ScrollHorizontally(e);
                        return;

                    case ModifierKeys.Control:
                        this.Zoom(e);
                        return;
                }
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Handle scroll by mouse wheel.
        /// </summary>
        /// <param name="e">
        /// The <see cref="MouseWheelEventArgs"/> instance containing the event data.
        /// </param>
        private void ScrollHorizontally(MouseWheelEventArgs e)
        {
            // A negative delta means the wheel rolled toward the user; here that scrolls right.
            if (e.Delta < 0)
            {
                this.ScrollInfo.MouseWheelRight();
            }
            else
            {
                this.ScrollInfo.MouseWheelLeft();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Handle vertical scroll by mouse wheel.
        /// </summary>
        /// <param name="e">
        /// The <see cref="MouseWheelEventArgs"/> instance containing the event data.
        /// </param>
        private void ScrollVertically(MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
            {
                this.ScrollInfo.MouseWheelDown();
            }
            else
            {
                this.ScrollInfo.MouseWheelUp();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Handle zoom by mouse wheel.
        /// </summary>
        /// <param name="e">
        /// The <see cref="MouseWheelEventArgs"/> instance containing the event data.
        /// </param>
        private void Zoom(MouseWheelEventArgs e)
        {
            ICommand command = e.Delta < 0 ? this.ZoomOutCommand : this.ZoomInCommand;
            // One command run per standard wheel notch of 120. Deltas under one notch from
            // high-resolution wheels give zero and do not zoom, but the event is still marked
            // handled.
            int count = Math.Abs(e.Delta / 120);
            // Stops early once the command reports it cannot run, for example at a zoom limit. The
            // matching zoom command must be set, or this line throws on null.
            for (int i = 0; i < count && command.CanExecute(null, this.ZoomCommandsTarget); ++i)
            {
                command.Execute(null, this.ZoomCommandsTarget);
            }

            e.Handled = true;
        }
    }
}
