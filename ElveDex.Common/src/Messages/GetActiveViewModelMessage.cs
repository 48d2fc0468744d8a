using Catel.Messaging;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that should return the current <see cref="ViewModels.DockableViewModelBase"/>.
	/// </summary>
	public class GetActiveViewModelMessage : MessageBase<GetActiveViewModelMessage, GetActiveViewModelMessageData>
	{}
}
