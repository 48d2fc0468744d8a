using System.Collections;
using System.Windows;
using System.Windows.Input;
using Catel.MVVM;
using Xceed.Wpf.DataGrid;

using System.Windows.Interactivity;

namespace ElveDex.Imaging.UI.Behaviors
{
	/// <summary>
	/// GridDeleteSelectedBehavior
	/// </summary>
	public class GridDeleteSelectedBehavior : Behavior<DataGridControl>
	{
		#region Public properties
		/// <summary>
		/// Command executed with the selected items when Delete is pressed.
		/// </summary>
		public Command<IList> Command
		{
			get { return (Command<IList>)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}
		#endregion
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(Command<IList>), typeof(GridDeleteSelectedBehavior));

		#region Methods
		/// <summary>
		/// Called after the behavior is attached to an AssociatedObject.
		/// </summary>
		/// <remarks>Override this to hook up functionality to the AssociatedObject.</remarks>
		protected override void OnAttached()
		{
            // Subscribed here and removed in OnDetaching with the same method, so a detached
            // behavior no longer receives the grid's key presses.
            AssociatedObject.KeyDown += new KeyEventHandler(OnKeyDown);
		}

        
		/// <summary>
		/// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
		/// </summary>
		/// <remarks>Override this to unhook functionality from the AssociatedObject.</remarks>
		protected override void OnDetaching()
		{
            AssociatedObject.KeyDown -= new KeyEventHandler(OnKeyDown);
		}

		/// <summary>
		/// Called when a key is pressed on an object.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
            if (e.Key == Key.Delete)
            {
                // An empty selection does nothing, so the command only ever receives a non-empty
                // list.
                if (AssociatedObject.SelectedItems.Count == 0)
                {
                    return;
                }

                // The grid's own SelectedItems collection is passed, so removing rows inside the
                // command may change this list while it is being read.
                Command.Execute(AssociatedObject.SelectedItems);
            }
		}
        #endregion
    }
}
