using System.Windows;
using Catel.Messaging;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message to be fired when the MainWindow has been fully rendered. Now all modules or services can start doing its referencing the MainWindow.
	/// </summary>
	public class ShellContentRenderedMessage : MessageBase<ShellContentRenderedMessage, Window>
	{}
}
