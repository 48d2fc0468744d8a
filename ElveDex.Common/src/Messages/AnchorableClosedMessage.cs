using Catel.Messaging;
using ElveDex.Common.ViewModels;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that carries the anchorable that has been closed.
	/// </summary>
	public class AnchorableClosedMessage : MessageBase<AnchorableClosedMessage, DockableViewModelBase>
	{}
}
