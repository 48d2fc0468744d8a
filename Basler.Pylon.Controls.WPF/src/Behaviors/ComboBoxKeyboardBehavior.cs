/*
 * Adds keyboard handling to a ComboBox. Ctrl+W closes the open drop-down. Space opens the
 * drop-down when it is closed; when it is open, Space selects the highlighted item and closes it.
 * Both key bindings are created once per behavior instance, added to the box's input bindings on
 * attach, and removed on detach. Neither action does anything while the box is disabled.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Microsoft.Expression.Interactivity.Core;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
    /// <summary>
    /// Allows using Keyboard with parameter ComboBox.
    /// </summary>
    public class ComboBoxKeyboardBehavior : Behavior<ComboBox>
    {
        // Keyboard specific stuff.
        private readonly KeyBinding closeCommandBinding;
        private readonly KeyBinding selectValueAndCloseCommandBinding;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxKeyboardBehavior"/> class.
        /// </summary>
        public ComboBoxKeyboardBehavior()
        {
            closeCommandBinding = new KeyBinding(new ActionCommand(Close), Key.W, ModifierKeys.Control);
            selectValueAndCloseCommandBinding = new KeyBinding(new ActionCommand(SelectValueAndToggle), Key.Space, ModifierKeys.None);
        }

        protected override void OnAttached()
        {
            AssociatedObject.InputBindings.Add(closeCommandBinding);
            AssociatedObject.InputBindings.Add(selectValueAndCloseCommandBinding);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.InputBindings.Remove(selectValueAndCloseCommandBinding);
            AssociatedObject.InputBindings.Remove(closeCommandBinding);
        }

        private void SelectValueAndToggle()
        {
            if( !AssociatedObject.IsEnabled )
            {
                return;
            }

            if(AssociatedObject.IsDropDownOpen)
            {
                ItemContainerGenerator generator = AssociatedObject.ItemContainerGenerator;
                // Maps each item to its generated container, skips items with no ComboBoxItem
                // container, and takes the first highlighted one.
                var selectedItem = AssociatedObject.Items.OfType< object >( )
                    .Select( item => new { item, container = generator.ContainerFromItem( item ) as ComboBoxItem } )
                    .Where( x => x.container != null )
                    .FirstOrDefault( x => x.container.IsHighlighted);
                // With no highlighted item the selection is left unchanged, but the drop-down
                // still closes.
                if(selectedItem != null)
                {
                    AssociatedObject.SelectedItem = selectedItem.item;
                }
                Close();
            }
            else
            {
                AssociatedObject.IsDropDownOpen = true;
            }
        }
        
        private void Close()
        {
            // Close runs for Ctrl+W and after a Space selection, so both paths share this enabled
            // check.
            if( AssociatedObject.IsEnabled )
            {
                AssociatedObject.IsDropDownOpen = false;
            }
        }
    }
}
