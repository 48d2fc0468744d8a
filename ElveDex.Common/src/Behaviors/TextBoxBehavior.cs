/*
 * Pushes a TextBox's Text binding to its source when Enter is pressed, when keyboard focus leaves,
 * and on LostFocus. In every case read-only boxes and unbound Text are skipped. The three handlers
 * are hooked in OnAttached and unhooked in OnDetaching. The HighlightTextOnFocus attached property
 * works apart from the behavior: setting it to true on a visible TextBox focuses it and selects
 * all its text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ElveDex.Common.Behaviors
{
    /// <summary>
    /// Provides behaviors for the textbox control that is used in ScaleBarProperty.xaml
    /// 
    /// For example, if you need that the user does not have to press 'Enter' to confirm (lose focus) the change of data,
    /// below need to use in XAML:
    /// 
    /// &lt;TextBox x:Name="textBox" tb:TextBoxBehavior.HighlightTextOnFocus="True"&gt;
    ///     &lt;i:Interaction.Behaviors&gt;
    ///         &lt;tb:TextBoxBehavior /&gt;
    ///     &lt;/i:Interaction.Behaviors&gt;
    /// &lt;/TextBox&gt;
    /// 
    /// And TextBox.xmlns:i="http://schemas.microsoft.com/expression/2010/interactivity" must be defined in Window tag.
    /// 
    /// </summary>
	public class TextBoxBehavior : Behavior<TextBox>
	{
		/// <summary>
		/// The callback runs only when the value changes, so setting true again while it is already
		/// true does not refocus or reselect.
		/// </summary>
		public static readonly DependencyProperty HighlightTextOnFocusProperty =
                DependencyProperty.RegisterAttached("HighlightTextOnFocus", typeof (bool), typeof (TextBoxBehavior), 
			new PropertyMetadata(false, HighlightTextOnFocusPropertyChanged));

		/// <summary>
		/// These attributes offer the property in designers only on TextBox itself, not on its
		/// descendants.
		/// </summary>
		[System.Windows.AttachedPropertyBrowsableForChildren(IncludeDescendants = false)]
        [System.Windows.AttachedPropertyBrowsableForType(typeof(TextBox))]
		public static bool GetHighlightTextOnFocus(DependencyObject obj)
		{
			return (bool)obj.GetValue(HighlightTextOnFocusProperty);
		}

		public static void SetHighlightTextOnFocus(DependencyObject obj, bool value)
		{
			obj.SetValue(HighlightTextOnFocusProperty, value);
		}

		protected override void OnAttached()
		{
			AssociatedObject.KeyDown += OnKeyDown;
			AssociatedObject.LostFocus += OnLostFocus;
            // Keyboard focus can leave without a logical LostFocus, for example when focus moves
            // into another focus scope such as a ribbon or menu, so this event commits the text in
            // that case too.
            AssociatedObject.PreviewLostKeyboardFocus += AssociatedObject_PreviewLostKeyboardFocus;
		}

        private void AssociatedObject_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var txtBox = sender as TextBox;
            if ((txtBox != null) && (!txtBox.IsReadOnly))
            {
                // GetBindingExpression returns null when Text has no binding, so the update is
                // skipped.
                BindingExpression be = txtBox.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);
                if (be != null) be.UpdateSource();
            }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            var txtBox = sender as TextBox;
            if ((txtBox != null) && (!txtBox.IsReadOnly))
            {
                BindingExpression be = txtBox.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);
                if (be != null) be.UpdateSource();
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            var txtBox = sender as TextBox;
            // Only Return commits, and the key event is not marked handled, so other handlers
            // still see it.
            if ((e.Key == Key.Return) && (txtBox != null) && (!txtBox.IsReadOnly))
            {
                BindingExpression be = txtBox.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);
                if (be != null) be.UpdateSource();
            }
        }

		protected override void OnDetaching()
		{
			AssociatedObject.KeyDown -= OnKeyDown;
			AssociatedObject.LostFocus -= OnLostFocus;
            AssociatedObject.PreviewLostKeyboardFocus -= AssociatedObject_PreviewLostKeyboardFocus;
		}

		private static void HighlightTextOnFocusPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			var element = obj as UIElement;
			if (element != null && (bool) e.NewValue)
			{
				var txtBox = element as TextBox;  
				// A box that is not visible is neither focused nor selected, and setting false
				// does nothing.
				if (txtBox != null && txtBox.IsVisible)
				{
					txtBox.Focus();
					txtBox.SelectAll();
				}
			}
		}
	}
}
