using Catel.Messaging;
using ElveDex.Common.ViewModels;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that should close the given document.
	/// </summary>
	public class CloseDocumentMessage : MessageBase<CloseDocumentMessage, DockableViewModelBase>
	{}
}
