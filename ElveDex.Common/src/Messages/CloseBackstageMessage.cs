using Catel.MVVM;
using Catel.Messaging;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that should close the backstage temporarily.
	/// </summary>
	public class CloseBackstageMessage : MessageBase<CloseBackstageMessage, ViewModelBase>
	{}
}
