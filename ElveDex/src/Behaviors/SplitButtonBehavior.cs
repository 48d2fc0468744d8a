/*
 * Mirrors a split button's Command and CommandParameter onto this behavior through bindings set on
 * attach. It keeps the button's IsEnabled in step with the command's CanExecute for the current
 * parameter. When the bound command changes, the handler moves from the old command's
 * CanExecuteChanged to the new one.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using Fluent;

namespace ElveDex.Behaviors
{
    internal class SplitButtonBehavior : Behavior<SplitButton>
    {
        public static readonly DependencyProperty CommandProperty =
           DependencyProperty.Register(
                "Command", typeof(ICommand), typeof(SplitButtonBehavior),
                new PropertyMetadata(null, OnCommandChanged));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(
                "CommandParameter", typeof(object), typeof(SplitButtonBehavior));

        public ICommand Command
        {
            get { return (ICommand)this.GetValue(CommandProperty); }
            set { this.SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return this.GetValue(CommandParameterProperty); }
            set { this.SetValue(CommandParameterProperty, value); }
        }

        protected override void OnAttached()
        {
            // The bindings read the button's own properties, so the changed callback on
            // CommandProperty fires whenever the button's command is replaced.
            Binding binding = new Binding("Command")
            {
                Source = this.AssociatedObject,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            BindingOperations.SetBinding(this, CommandProperty, binding);

            Binding paramBinding = new Binding("CommandParameter")
            {
                Source = this.AssociatedObject,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            BindingOperations.SetBinding(this, CommandParameterProperty, paramBinding);
        }

        protected override void OnDetaching()
        {
            // Clearing the bindings returns both properties to their defaults; if Command falls
            // back to null, OnCommandChanged runs and unhooks the old command.
            BindingOperations.ClearBinding(this, CommandProperty);
            BindingOperations.ClearBinding(this, CommandParameterProperty);
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SplitButtonBehavior)d).OnCommandChanged(e);
        }

        private void OnCommandChanged(DependencyPropertyChangedEventArgs e)
        {
            ICommand oldCommand = e.OldValue as ICommand;
            ICommand newCommand = e.NewValue as ICommand;

            if (oldCommand != null)
            {
                oldCommand.CanExecuteChanged -= this.OnCanExecuteChanged;
            }

            if (newCommand != null)
            {
                newCommand.CanExecuteChanged += this.OnCanExecuteChanged;
                // IsEnabled is set right away, since the command may raise no CanExecuteChanged
                // until its state next changes.
                this.AssociatedObject.IsEnabled = this.Command.CanExecute(this.CommandParameter);
            }
        }

        /// <summary>
        /// Runs on each CanExecuteChanged of the current command and reevaluates it with the
        /// current CommandParameter.
        /// </summary>
        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            this.AssociatedObject.IsEnabled = this.Command.CanExecute(this.CommandParameter);
        }
    }
}
