/*
 * Default wrapper for child elements that no resolver override maps to a type.
 */
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml {
	public sealed class MvisxUnknownElement : MvisxElement {
		public MvisxUnknownElement(XElement element) : base(element) {
		}
	}
}
