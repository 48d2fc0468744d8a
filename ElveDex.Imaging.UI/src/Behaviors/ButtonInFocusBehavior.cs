using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ElveDex.Imaging.UI.Behaviors
{
	/// <summary>
	/// Sets a focus to the Button when the behavior is attached to it.
	/// </summary>
	public class ButtonInFocusBehavior : Behavior<Button>
	{
		#region Methods
		/// <summary>
		/// Called after the behavior is attached to an AssociatedObject.
		/// </summary>
		/// <remarks>
		/// Override this to hook up functionality to the AssociatedObject.
		/// </remarks>
		protected override void OnAttached()
		{
			// Focus is taken once on attach; nothing is restored on detach.
			if (AssociatedObject != null)
				AssociatedObject.Focus();
		}

		/// <summary>
		/// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
		/// </summary>
		/// <remarks>
		/// Override this to unhook functionality from the AssociatedObject.
		/// </remarks>
		protected override void OnDetaching()
		{

		}
		#endregion		
	}
}
