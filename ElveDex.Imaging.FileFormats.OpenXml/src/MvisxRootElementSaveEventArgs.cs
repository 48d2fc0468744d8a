/*
 * Handlers set IsSaved to true after saving, which lets Save clear HasChanges.
 */
using System;

namespace ElveDex.Imaging.FileFormats.OpenXml {
	public class MvisxRootElementSaveEventArgs : EventArgs {
		public bool IsSaved { get; set; }
	}
}
