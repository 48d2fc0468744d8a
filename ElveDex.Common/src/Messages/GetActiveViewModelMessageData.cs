/*
 * Payload whose settable ActiveViewModel lets a message recipient return the active view model.
 */
using ElveDex.Common.ViewModels;

namespace ElveDex.Common.Messages
{
	public class GetActiveViewModelMessageData
	{
		public DockableViewModelBase ActiveViewModel { get; set; }
	}
}
