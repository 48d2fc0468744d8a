/*
 * Root of a snapshot document; it has no resolver override, so its children resolve as unknown
 * elements.
 */
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.Snapshot {
	public sealed class SnapshotElement : MvisxRootElement {
		public static readonly XName ElementName = MvisxNamespaces.Snapshot + "Snapshot";

		public SnapshotElement(XElement element) : base(element) {
		}

		public SnapshotElement() : this(CreateNewElementWithPrefix(ElementName, "s")) {
		}
	}
}
