/*
 * Pairs a document Uri with a settable slot for its view model.
 */
using System;
using ElveDex.Common.ViewModels;

namespace ElveDex.Common.Messages
{
	public class GetDocumentViewModelMessageData
	{
		public Uri Uri { get; set; }
		public DockableViewModelBase ViewModel { get; set; }
	}
}
