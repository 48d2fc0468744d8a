/*
 * Holds the XML namespaces that qualify element names for each document kind. It also holds the
 * XML Schema instance namespace, which is used for xsi:type attributes and their declarations;
 * each string converts to an XNamespace implicitly.
 */
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml {
	public static class MvisxNamespaces {
		public static readonly XNamespace ExtendedProperties =
			"http://schemas.caldatro.com/mvisx/2014/documents/extended-properties";

		public static readonly XNamespace Snapshot = "http://schemas.caldatro.com/mvisx/2014/documents/snapshot/1.0.0";
		public static readonly XNamespace ImageVersion =
			"http://schemas.caldatro.com/mvisx/2014/documents/image-version/1.0.0";

		public static readonly XNamespace VectorLayer =
			"http://schemas.caldatro.com/mvisx/2014/documents/vector-layer/1.0.0";

		public static readonly XNamespace Calibration =
			"http://schemas.caldatro.com/mvisx/2014/documents/calibration/1.0.0";

		public static readonly XNamespace XmlShemaInstance = "http://www.w3.org/2001/XMLSchema-instance";
	}
}
