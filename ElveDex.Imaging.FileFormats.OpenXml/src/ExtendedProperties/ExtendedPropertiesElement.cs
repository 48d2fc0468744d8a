/*
 * Models the extended-properties root, which holds at most one format-version child and one
 * file-versioning child. Its resolver override turns child XElements with those two names into
 * their typed wrappers, so the Elements<T> lookups behind the properties can find them; other
 * children become unknown elements.
 */
using System.Linq;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties {
	public sealed class ExtendedPropertiesElement : MvisxRootElement {
		public static readonly XName ElementName = MvisxNamespaces.ExtendedProperties + "Properties";

		public ExtendedPropertiesElement(XElement element) : base(element) {
		}

		public ExtendedPropertiesElement() : this(CreateNewElementWithPrefix(ElementName, "ep")) {
		}


		public FormatVersionElement FormatVersion {
			get { return Elements<FormatVersionElement>().SingleOrDefault(); }
			// Replaces any existing child with value, which goes last; null only removes the old
			// child, because AppendChild ignores null. The getter throws if two such children
			// exist.
			set {
				FormatVersionElement old = FormatVersion;
				if (old != null) {
					old.Remove();
				}
				AppendChild(value);
			}
		}

		public FileVersioningElement FileVersioning {
			get { return Elements<FileVersioningElement>().SingleOrDefault(); }
			set {
				FileVersioningElement old = FileVersioning;
				if (old != null) {
					old.Remove();
				}
				AppendChild(value);
			}
		}

		protected override MvisxElement ResolveElementOverride(XElement element) {
			if (element.Name == FormatVersionElement.ElementName) {
				return new FormatVersionElement(element);
			}

			if (element.Name == FileVersioningElement.ElementName) {
				return new FileVersioningElement(element);
			}

			return base.ResolveElementOverride(element);
		}
	}
}
