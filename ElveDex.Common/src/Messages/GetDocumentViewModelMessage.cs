using System;
using Catel.Messaging;
using ElveDex.Common.ViewModels;

namespace ElveDex.Common.Messages
{
	/// <summary>
	/// Represents a message that should return the or create a <see cref="DockableViewModelBase"/> instance for the document that is
	/// identified by the provided <see cref="Uri"/>.
	/// </summary>
	public class GetDocumentViewModelMessage : MessageBase<GetDocumentViewModelMessage, GetDocumentViewModelMessageData>
	{
		/// <summary>
		/// Initialize a new instance of the <see cref="GetDocumentViewModelMessage"/> class.
		/// </summary>
		public GetDocumentViewModelMessage()
			: base()
		{ }

		/// <summary>
		/// Initialize a new instance of the <see cref="GetDocumentViewModelMessage"/> class, specifying its initial <see cref="GetDocumentViewModelMessageData"/>.
		/// </summary>
		public GetDocumentViewModelMessage(GetDocumentViewModelMessageData data)
			: base(data)
		{ }
	}
}
