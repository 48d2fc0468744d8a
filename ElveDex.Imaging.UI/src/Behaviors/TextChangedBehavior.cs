using System;
using System.Windows;
using System.Windows.Data;
using Catel.MVVM;
using ElveDex.Imaging.Models;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ElveDex.Imaging.UI.Behaviors
{
	/// <summary>
	/// TextChangedBehavior
	/// </summary>
    public class TextChangedBehavior : Behavior<TextBox>
	{
        #region Public properties

        /// <summary>
        /// Command executed with the model, the new text and the old text.
        /// </summary>
        public Command<Tuple<GraphicPrimitiveModelBase, string, string>> TextChangedCommand
        {
            get { return (Command<Tuple<GraphicPrimitiveModelBase, string, string>>)GetValue(TextChangedCommandProperty); }
            set { SetValue(TextChangedCommandProperty, value); }
        }

        /// <summary>
        /// Text of the associated text box.
        /// </summary>
        public string TextBoxText
        {
            get { return (string)GetValue(TextBoxTextProperty); }
            set { SetValue(TextBoxTextProperty, value); }
        }

        /// <summary>
        /// Graphic primitive model the text belongs to.
        /// </summary>
        public GraphicPrimitiveModelBase GraphicPrimitiveModel
		{
			get { return (GraphicPrimitiveModelBase)GetValue(GraphicPrimitiveModelProperty); }
			set { SetValue(GraphicPrimitiveModelProperty, value); }
		}


        public static readonly DependencyProperty TextChangedCommandProperty =
            DependencyProperty.RegisterAttached("TextChangedCommand", typeof(Command<Tuple<GraphicPrimitiveModelBase, string,string>>), typeof(TextChangedBehavior));


        public static readonly DependencyProperty TextBoxTextProperty =
            DependencyProperty.RegisterAttached("TextBoxText", typeof (string), typeof (TextChangedBehavior),
                new FrameworkPropertyMetadata(default(string), TextBoxTextChanged));


        public static readonly DependencyProperty GraphicPrimitiveModelProperty =
            DependencyProperty.RegisterAttached("GraphicPrimitiveModel", typeof(GraphicPrimitiveModelBase), typeof(TextChangedBehavior),
                new FrameworkPropertyMetadata(default(GraphicPrimitiveModelBase), GraphicPrimitiveModelChanged));

        private static void GraphicPrimitiveModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Runs on every change of the bound Text, including changes that do not come from typing.
        /// </summary>
        private static void TextBoxTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (TextChangedBehavior)d;
            // Changes made while the text box lacks focus, such as updates pushed from the model,
            // never raise the command.
            if (!behavior.AssociatedObject.IsFocused)
            {
                return;
            }
            var model = behavior.GraphicPrimitiveModel as MeasurementModelBase;
            // The command fires only for a MeasurementModelBase when both old and new text are
            // non-null and the new text equals the model's UserId.
            if (e.NewValue != null && e.OldValue!=null && model != null && e.NewValue.Equals(model.UserId))
            {
                var command = behavior.TextChangedCommand;
                // CanExecute is asked with null rather than with the tuple that Execute receives.
                if (command != null && command.CanExecute(null))
                {
                    // Tuple order is model, new text, old text, so handlers read Item2 as new and
                    // Item3 as old.
                    command.Execute(new Tuple<GraphicPrimitiveModelBase, string, string>(behavior.GraphicPrimitiveModel, e.NewValue.ToString(),e.OldValue.ToString()));
                }
            }
        }

        #endregion

		#region Methods
		/// <summary>
		/// Called after the behavior is attached to an AssociatedObject.
		/// </summary>
		/// <remarks>Override this to hook up functionality to the AssociatedObject.</remarks>
        protected override void OnAttached()
		{
            // Clearing the binding and setting null before rebinding means each attach starts from
            // null. The first text then arrives with a null old value and is ignored by
            // TextBoxTextChanged.
            BindingOperations.ClearBinding(this, TextBoxTextProperty);
            TextBoxText = null;

            Binding b;

            b = new Binding
                    {
                        Path = new PropertyPath("Text"),
                        Source = AssociatedObject
                    };

            BindingOperations.SetBinding(this, TextBoxTextProperty, b);
		}
        
		/// <summary>
		/// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
		/// </summary>
		/// <remarks>Override this to unhook functionality from the AssociatedObject.</remarks>
        protected override void OnDetaching()
		{
        }
		#endregion
    }
}
