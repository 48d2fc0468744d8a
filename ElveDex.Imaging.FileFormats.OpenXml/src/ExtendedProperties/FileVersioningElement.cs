/*
 * Maps the text of a file-versioning element to a FileVersioning value and back.
 */
using System;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties {
	public sealed class FileVersioningElement : MvisxElement {
		public static readonly XName ElementName = MvisxNamespaces.ExtendedProperties + "FileVersioning";

		public FileVersioningElement(XElement element) : base(element) {
		}

		public FileVersioningElement(FileVersioning versioning = FileVersioning.None) : base(new XElement(ElementName)) {
			Versioning = versioning;
		}


		public FileVersioning Versioning {
			get {
				FileVersioning versioning;
				// Parsing ignores case and also accepts numeric text; empty or unmatched text
				// gives Unknown.
				return Enum.TryParse(InnerText, true, out versioning) ? versioning : FileVersioning.Unknown;
			}
			set {
				// Names are stored in lowercase, which the case-insensitive getter reads back;
				// Unknown and undefined values store empty text.
				if (Enum.IsDefined(typeof(FileVersioning), value) && value != FileVersioning.Unknown) {
					SetValue(value.ToString().ToLowerInvariant());
				} else {
					SetValue(String.Empty);
				}
			}
		}
	}
}
