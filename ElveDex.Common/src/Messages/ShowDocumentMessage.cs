using Catel.Messaging;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that should show the document described by its data.
	/// </summary>
	public class ShowDocumentMessage : MessageBase<ShowDocumentMessage, ShowDocumentMessageData>
	{
		/// <summary>
		/// Initialize a new instance of the <see cref="ShowDocumentMessage"/> class.
		/// </summary>
		public ShowDocumentMessage()
			: base()
		{}

		/// <summary>
		/// Initialize a new instance of the <see cref="ShowDocumentMessage"/> class, specifying its initial <see cref="ShowDocumentMessageData"/>.
		/// </summary>
		public ShowDocumentMessage(ShowDocumentMessageData data)
			: base(data)
		{}
	}
}
