using System.Windows;
using Catel.Messaging;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that carries the new open state of the backstage.
	/// </summary>
	public class BackstageStateChangedMessage : MessageBase<BackstageStateChangedMessage, bool>
	{}
}
