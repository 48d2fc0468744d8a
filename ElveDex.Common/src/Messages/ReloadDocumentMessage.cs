/*
 * Message whose only payload is the Uri of a document to reload.
 */
using System;
using Catel.Messaging;

namespace ElveDex.Common.Messages
{
	public class ReloadDocumentMessage : MessageBase<ReloadDocumentMessage, Uri>
	{
	}
}
