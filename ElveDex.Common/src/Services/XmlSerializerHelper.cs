/*
 * Converts objects to and from XML, using XmlSerializer with strings or streams for plain types
 * and Catel's own Xml serialization mode for SavableModelBase models.
 */
using Catel.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ElveDex.Common.Services
{
    public static class XmlSerializerHelper
    {
        public static string Serialize<T>(T obj)
        {
            var xmlSerializer = new XmlSerializer(typeof(T));
            var stringBuilder = new StringBuilder();
            // Disposing the writer flushes it; reading the builder before that could return
            // incomplete XML. The declaration says utf-16 because the target is a string.
            using (var xmlWriter = XmlWriter.Create(stringBuilder))
            {
                xmlSerializer.Serialize(xmlWriter, obj);
            }

            return stringBuilder.ToString();
        }

        public static T Deserialize<T>(string xml)
        {
            var xmlSerializer = new XmlSerializer(typeof(T));
            using (var stringReader = new StringReader(xml))
            {
                using (var xmlReader = XmlReader.Create(stringReader))
                {
                    return (T)xmlSerializer.Deserialize(xmlReader);
                }
            }
        }

        public static Stream SerializeToStream<T>(T obj)
        {
            var xmlSerializer = new XmlSerializer(typeof(T));
            // Returned rewound to position 0; the caller owns and disposes the stream.
            var stream = new MemoryStream();
            xmlSerializer.Serialize(stream, obj);

            stream.Flush(); 
            stream.Seek(0, SeekOrigin.Begin);

            return stream;
        }

        public static T Deserialize<T>(Stream xml)
        {
            var xmlSerializer = new XmlSerializer(typeof(T));            
            // Reads from the stream's current position.
            return (T)xmlSerializer.Deserialize(xml);
        }

        public static string CatelSerialize<T>(this T obj) where T : SavableModelBase<T>
        {
            var stream = new MemoryStream();
            obj.Save(stream, SerializationMode.Xml); 
            stream.Seek(0, SeekOrigin.Begin);

            // StreamReader detects the encoding from any byte order mark and otherwise defaults to
            // UTF-8.
            return new StreamReader(stream).ReadToEnd();
        }

        public static T CatelDeserialize<T>(this string xml) where T : SavableModelBase<T>
        {
            // The string is re-encoded as UTF-8 bytes for Load, which pairs with CatelSerialize.
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml));
            return ModelBase.Load<T>(stream, SerializationMode.Xml);
        }

    }
}
