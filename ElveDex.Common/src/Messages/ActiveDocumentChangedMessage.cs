using Catel.Messaging;
using ElveDex.Common.ViewModels;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that carries the document that has become active.
	/// </summary>
	public class ActiveDocumentChangedMessage : MessageBase<ActiveDocumentChangedMessage, DockableViewModelBase>
	{}
}
