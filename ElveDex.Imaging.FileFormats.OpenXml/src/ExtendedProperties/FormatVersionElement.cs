/*
 * Maps the text of a format-version element to the FormatVersion enum, and recognizes version 1.0
 * alone.
 */
using System;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties {
	public sealed class FormatVersionElement : MvisxElement {
		public static readonly XName ElementName = MvisxNamespaces.ExtendedProperties + "FormatVersion";
		private static readonly Version Version_1_0 = new Version(1, 0);


		public FormatVersionElement(XElement element) : base(element) {
		}

		public FormatVersionElement(FormatVersion version = FormatVersion.Version_1_0) : base(new XElement(ElementName)) {
			FormatVersion = version;
		}


		public FormatVersion FormatVersion {
			get {
				Version version;
				// Version equality compares all four parts, so "1.0" matches, but "1.0.0" parses
				// with build 0 and gives Unknown, as does text that cannot be parsed.
				return Version.TryParse(InnerText, out version) && version.Equals(Version_1_0)
				       	? FormatVersion.Version_1_0
				       	: FormatVersion.Unknown;
			}
			set {
				if (value == FormatVersion.Version_1_0) {
					SetValue("1.0");
				} else {
					SetValue(null);
				}
			}
		}
	}
}
