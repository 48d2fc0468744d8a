/*
 * Connects a TunnelCommand (SourceCommand) to any ICommand (TargetCommand) through two bindable
 * dependency properties. When either value changes, the current target is assigned to the source's
 * TargetCommand, so the order in which the bindings resolve does not matter. The behavior hooks no
 * events on its element.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ElveDex.Common.Behaviors
{
    public class TunnelCommandBehavior : Behavior<FrameworkElement>
    {
        #region target command attached property

        /// <summary>
        /// Both properties share one change path, so whichever is set last completes the link.
        /// </summary>
        public static readonly DependencyProperty SourceCommandProperty =
            DependencyProperty.Register("SourceCommand", typeof(TunnelCommand), typeof(TunnelCommandBehavior),
                                        new PropertyMetadata(SourcePropertyChanged));
        public static readonly DependencyProperty TargetCommandProperty =
            DependencyProperty.Register("TargetCommand", typeof(ICommand), typeof(TunnelCommandBehavior),
                                        new PropertyMetadata(TargetPropertyChanged));
        private static void SourcePropertyChanged(DependencyObject d, 
                                                  DependencyPropertyChangedEventArgs e)
        {
            UpdateCommandBinding((TunnelCommandBehavior)d);
        }

        private static void TargetPropertyChanged(DependencyObject d,
                                                  DependencyPropertyChangedEventArgs e)
        {
            UpdateCommandBinding((TunnelCommandBehavior)d);
        }

        public TunnelCommand SourceCommand
        {
            get { return (TunnelCommand)GetValue(SourceCommandProperty); }
            set { SetValue(SourceCommandProperty, value); }
        }

        public ICommand TargetCommand
        {
            get { return (ICommand)GetValue(TargetCommandProperty); }
            set { SetValue(TargetCommandProperty, value); }
        }

        /// <summary>
        /// With no SourceCommand nothing happens. A source set later picks up the current target
        /// through its own change callback.
        /// </summary>
        private static void UpdateCommandBinding(TunnelCommandBehavior @this)
        {
            if (@this.SourceCommand != null)
            {
                @this.SourceCommand.TargetCommand = @this.TargetCommand;
            }
        }

        #endregion // target command attached property

        /// <summary>
        /// Left empty because the link is made entirely by the property callbacks.
        /// </summary>
        protected override void OnAttached()
        {
        }
    }
}
