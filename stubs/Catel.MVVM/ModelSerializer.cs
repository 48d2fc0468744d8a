// Stand-in for Catel's model serializers (Catel.Runtime.Serialization): writes a model's stored
// property values, and its properties marked IncludeInSerialization, as an XML tree and reads it
// back. Both serialization modes use this one format.
namespace Catel.Data
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Xml.Linq;
    using Catel.Runtime.Serialization;

    /// <summary>
    /// Writes and reads a layout of its own: Model, Property, Value, List, Bytes, Serialized and
    /// Null elements that carry assembly-qualified type names. Catel's XML serializer does not
    /// produce this document; it writes each property as an element named after that property. A
    /// file written by one therefore cannot be read by the other.
    /// </summary>
    internal static class ModelSerializer
    {
        public static void Save(ModelBase model, Stream stream)
        {
            new XDocument(WriteValue(model)).Save(stream);
        }

        public static object Load(Stream stream)
        {
            return ReadValue(XDocument.Load(stream).Root);
        }

        /// <summary>
        /// A value is written when it is null, a model, bytes, a list of writable items, a value
        /// whose type converter round-trips strings, or a serializable object; otherwise null is
        /// returned and the value is left out.
        /// </summary>
        private static XElement WriteValue(object value)
        {
            if (value == null)
            {
                return new XElement("Null");
            }

            var type = value.GetType();
            var model = value as ModelBase;
            if (model != null)
            {
                var element = new XElement("Model", new XAttribute("type", type.AssemblyQualifiedName));
                var registered = GetRegisteredProperties(type);
                foreach (var pair in model.StoredValues.ToList())
                {
                    PropertyData property;
                    if (registered.TryGetValue(pair.Key, out property) && !property.IncludeInSerialization)
                    {
                        continue;
                    }

                    AddProperty(element, pair.Key, pair.Value);
                }

                foreach (var property in GetIncludedProperties(type))
                {
                    AddProperty(element, property.Name, property.GetValue(model, null));
                }

                return element;
            }

            if (value is byte[])
            {
                return new XElement("Bytes", Convert.ToBase64String((byte[])value));
            }

            if (value is IList && (type.IsArray || type.GetConstructor(Type.EmptyTypes) != null))
            {
                var items = ((IList)value).Cast<object>().Select(WriteValue).ToList();
                return items.Any(x => x == null) ? null : new XElement("List", new XAttribute("type", type.AssemblyQualifiedName), items);
            }

            var converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string)))
            {
                // A converter that only gives the type name (a bitmap, for one) has no text form.
                var text = converter.ConvertToInvariantString(value);
                if (text != type.FullName)
                {
                    return new XElement("Value", new XAttribute("type", type.AssemblyQualifiedName), text);
                }
            }

            if (type.IsSerializable)
            {
                using (var memory = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(memory, value);
                    return new XElement("Serialized", Convert.ToBase64String(memory.ToArray()));
                }
            }

            return null;
        }

        private static void AddProperty(XElement element, string name, object value)
        {
            XElement valueElement;
            try
            {
                valueElement = WriteValue(value);
            }
            catch (Exception)
            {
                // Catel leaves out values it cannot serialize.
                valueElement = null;
            }

            if (valueElement != null)
            {
                element.Add(new XElement("Property", new XAttribute("name", name), valueElement));
            }
        }

        private static object ReadValue(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "Null":
                    return null;
                case "Bytes":
                    return Convert.FromBase64String(element.Value);
                case "Serialized":
                    using (var memory = new MemoryStream(Convert.FromBase64String(element.Value)))
                    {
                        return new BinaryFormatter().Deserialize(memory);
                    }
            }

            var type = Type.GetType((string)element.Attribute("type"), true);
            if (element.Name.LocalName == "Value")
            {
                return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(element.Value);
            }

            if (element.Name.LocalName == "List")
            {
                var items = element.Elements().Select(ReadValue).ToList();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }

                    return array;
                }

                var list = (IList)Activator.CreateInstance(type);
                items.ForEach(x => list.Add(x));
                return list;
            }

            var model = (ModelBase)Activator.CreateInstance(type, true);
            var registered = GetRegisteredProperties(type);
            foreach (var propertyElement in element.Elements("Property"))
            {
                var name = (string)propertyElement.Attribute("name");
                var value = ReadValue(propertyElement.Elements().First());
                if (registered.ContainsKey(name))
                {
                    model.StoredValues[name] = value;
                }
                else
                {
                    var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                    if (property != null && property.CanWrite)
                    {
                        property.SetValue(model, value, null);
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// The registered properties of a model type: its static PropertyData fields and those of
        /// its base types, by property name.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, PropertyData> GetRegisteredProperties(Type type)
        {
            var result = new System.Collections.Generic.Dictionary<string, PropertyData>();
            for (var current = type; current != null; current = current.BaseType)
            {
                foreach (var field in current.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly)
                    .Where(x => x.FieldType == typeof(PropertyData)))
                {
                    var property = (PropertyData)field.GetValue(null);
                    if (property != null && !result.ContainsKey(property.Name))
                    {
                        result[property.Name] = property;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The public properties of a model type marked IncludeInSerialization, which both the XML
        /// and the binary form write and read back.
        /// </summary>
        internal static PropertyInfo[] GetIncludedProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.CanRead && x.CanWrite && x.IsDefined(typeof(IncludeInSerializationAttribute), true)).ToArray();
        }
    }
}
