using System.Windows;
using Catel.Messaging;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that should active a tool window with the given title.
	/// </summary>
	public class ActivateToolWindowMessage : MessageBase<ActivateToolWindowMessage, string>
	{}
}
