using Catel.Messaging;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that should inform the current document that should re-init their graphical state (zoom, drawings...) due a new file or calibration.
	/// </summary>
	public class DocumentContentChangedMessage : MessageBase<DocumentContentChangedMessage, object>
	{
		/// <summary>
		/// Initialize a new instance of the <see cref="DocumentContentChangedMessage"/> class.
		/// </summary>
		public DocumentContentChangedMessage()
			: base()
		{}

		/// <summary>
		/// Initialize a new instance of the <see cref="DocumentContentChangedMessage"/> class, specifying its initial data.
		/// </summary>
		public DocumentContentChangedMessage(object data)
			: base(data)
		{}
	}
}
