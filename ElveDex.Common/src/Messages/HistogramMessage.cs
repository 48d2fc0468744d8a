using System.Windows;
using Catel.Messaging;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message to display or close the histogram.
	/// </summary>
	public class HistogramMessage : MessageBase<HistogramMessage, bool>
	{}
}
