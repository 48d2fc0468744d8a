using System;
using System.Windows;
using Catel.Messaging;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that should open the backstage temporarily.
	/// </summary>
	public class OpenBackstageMessage : MessageBase<OpenBackstageMessage, Uri>
	{}
}
