using Catel.Messaging;
using ElveDex.Common.ViewModels;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that carries the document that has been opened.
	/// </summary>
	public class DocumentOpenedMessage : MessageBase<DocumentOpenedMessage, DockableViewModelBase>
	{}
}
