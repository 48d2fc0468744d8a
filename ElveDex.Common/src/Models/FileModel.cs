using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ElveDex.Common.Models
{
	/// <summary>
	/// Represents a media file.
	/// </summary>
	public class FileModel : IXmlSerializable, IEquatable<FileModel>
	{
		[XmlElement("Name", typeof(string))]
		public string Name { get; set; }

		[XmlElement("Path", typeof(string))]
		public string Path { get; set; }

		[XmlElement("Pin", typeof(bool))]
		public bool Pin { get; set; }

		[XmlElement("RecentType", typeof(RecentType))]
		public RecentType RecentType { get; set; }

		/// <summary>
		/// This method is reserved and should not be used. When implementing the <see cref="IXmlSerializable"/>
		/// interface, you should return <c>null</c> (Nothing in Visual Basic) from this method, and instead,
		/// if specifying a custom schema is required, apply the <see cref="XmlSchemaProviderAttribute"/>
		/// to the class.
		/// </summary>
		/// <returns>This method always returns <c>null</c>.</returns>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Generates an object from its XML representation.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> stream from which the object is deserialized.</param>
		public void ReadXml(XmlReader reader)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				return;
			}

			// Consumes the whole element, so the reader ends after it as XmlSerializer expects.
			var o = XElement.ReadFrom(reader) as XElement;
			if (o == null)
			{
				return;
			}

			foreach (XNode node in o.Nodes())
			{
				if (node is XElement)
				{
					var element = node as XElement;
					switch (element.Name.LocalName)
					{
						case "Name":
							Name = element.Value;
							break;
						case "Path":
							Path = element.Value;
							break;
						case "Pin":
							// Convert.ToBoolean throws on text other than "True" or "False" in any
							// case.
							Pin = Convert.ToBoolean(element.Value);
							break;
						case "RecentType":
							RecentType recentType = RecentType.Other;
							// Unknown values leave Other, since TryParse resets to default only on
							// failure when Other is the default value.
							Enum.TryParse(element.Value, true, out recentType);
							RecentType = recentType;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Converts an object into its XML representation.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> stream to which the object is serialized.</param>
		public void WriteXml(XmlWriter writer)
		{
			// Blank names and paths are omitted and read back as null.
			if (!string.IsNullOrWhiteSpace(Name))
			{
				writer.WriteElementString("Name", Name);
			}

			if (!string.IsNullOrWhiteSpace(Path))
			{
				writer.WriteElementString("Path", Path);
			}

			writer.WriteElementString("Pin", Pin.ToString());
			writer.WriteElementString("RecentType", RecentType.ToString());
		}

		public bool Equals(FileModel other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Equality uses path (case-insensitive) and recent type; Name and Pin are ignored, so
			// renaming or pinning does not create a distinct entry.
			return string.Equals(Path, other.Path, StringComparison.InvariantCultureIgnoreCase) && RecentType == other.RecentType;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(obj, null))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			if (obj.GetType() != this.GetType())
			{
				return false;
			}

			return Equals((FileModel)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The case-insensitive hash matches the comparison in Equals, so paths differing
				// only in case hash alike.
				return (((Path != null) ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Path) : 0) * 397) ^ (int)RecentType;
			}
		}

		public static bool operator ==(FileModel left, FileModel right)
		{
			// Static object.Equals handles null on either side before calling the override.
			return Equals(left, right);
		}

		public static bool operator !=(FileModel left, FileModel right)
		{
			return !Equals(left, right);
		}

	}
}
