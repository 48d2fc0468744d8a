using Catel.Messaging;
using ElveDex.Common.ViewModels;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that should leave full screen mode for the given document.
	/// </summary>
	public class ExitFullScreenMessage : MessageBase<ExitFullScreenMessage, DockableViewModelBase>
	{}
}
