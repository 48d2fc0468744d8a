using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Catel;

namespace ElveDex.Common.Serialization
{
	/// <summary>
	/// Serializable dictionary that supports XML serialization.
	/// </summary>
	/// <typeparam name="TKey">The key type.</typeparam>
	/// <typeparam name="TValue">The value type.</typeparam>
	[Serializable]
	[XmlRoot("dictionary")]
	public class SerializableDictionary<TKey, TValue>
		:  Dictionary<TKey, TValue>, IXmlSerializable
	{
		/// <summary>
		/// This method is reserved and should not be used. When implementing the <see cref="IXmlSerializable"/>
		/// interface, you should return <c>null</c> (Nothing in Visual Basic) from this method, and instead,
		/// if specifying a custom schema is required, apply the <see cref="XmlSchemaProviderAttribute"/>
		/// to the class.
		/// </summary>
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
			var keySerializer = new XmlSerializer(typeof(TKey));
			var valueSerializer = new XmlSerializer(typeof(TValue));
			// The empty flag must be read before Read() advances past the wrapper element,
			// otherwise an empty dictionary would be misread.
			bool isEmpty = reader.IsEmptyElement;
			reader.Read();
			if (isEmpty)
			{
				return;
			}

			// Each item is expected as item/key/value in that order; other element names throw
			// from ReadStartElement.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.ReadStartElement("item");
				reader.ReadStartElement("key");
				var key = (TKey)keySerializer.Deserialize(reader);
				reader.ReadEndElement();
				reader.ReadStartElement("value");
				var value = (TValue)valueSerializer.Deserialize(reader);
				reader.ReadEndElement();
				// The indexer, not Add, so a duplicate key in the XML keeps the last value instead
				// of throwing.
				this[key] = value;
				reader.ReadEndElement();
				// Skips whitespace between items so the loop sees the next item or the closing
				// tag.
				reader.MoveToContent();
			}

			reader.ReadEndElement();
		}


		/// <summary>
		/// Converts an object into its XML representation.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> stream to which the object is serialized.</param>
		public void WriteXml(XmlWriter writer)
		{
			var keySerializer = new XmlSerializer(typeof(TKey));
			var valueSerializer = new XmlSerializer(typeof(TValue));
			// The wrapper element itself is written by the XmlSerializer caller; this writes only
			// the item children.
			foreach (TKey key in Keys)
			{
				writer.WriteStartElement("item");
				writer.WriteStartElement("key");
				keySerializer.Serialize(writer, key);
				writer.WriteEndElement();
				writer.WriteStartElement("value");
				TValue value = this[key];
				valueSerializer.Serialize(writer, value);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
	}
}
