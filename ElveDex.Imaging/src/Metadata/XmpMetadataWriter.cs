/*
 * Writes an object graph into WPF bitmap metadata as XMP, building each query path from the
 * XmlRoot, XmlElement and XmlArray attributes on the types and properties. WriteMetadata is the
 * entry point. It stores a primitive or string directly at the given root. Any other object gets
 * an xmpstruct container under the root, and WriteObject then walks its properties recursively.
 * Nested objects become further xmpstruct nodes, and arrays become xmpseq nodes whose primitive or
 * string items are indexed entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using ElveDex.Common.Reflection;
using System.Xml.Serialization;

namespace ElveDex.Imaging.Metadata
{
    public class XmpMetadataWriter
    {
        public void WriteMetadata(BitmapMetadata metadata, string root, object data)
        {
            var type = data.GetType();
            // Primitives and strings need no attribute, so they are stored at the root query
            // itself and nothing further runs.
            if (type.IsPrimitive || data is string)
            {
                WritePrimitive(metadata, root, data);
                return;
            }

            var xmlRootAttribute = type.GetCustomAttribute<XmlRootAttribute>(false);

            // Complex objects must carry XmlRootAttribute, because its element name and namespace
            // form the first path step.
            if (xmlRootAttribute == null)
            {
                throw new InvalidOperationException("XmlRootAttribute is not found on type.");
            }

            var elementName = xmlRootAttribute.ElementName ?? data.GetType().Name;

            var nameSpace = xmlRootAttribute.Namespace ?? "http://schemas.imaging.example/elvedex/2014/metadata";

            // With root "/xmp" and element name "Scan", this gives "/xmp/{wstr=<namespace>}:Scan";
            // the doubled braces in the format string produce literal braces.
            var query = string.Format("{0}/{{wstr={1}}}:{2}", root, nameSpace, elementName);
            // The struct container is set first so that child queries built from this path have a
            // parent node to live under.
            metadata.SetQuery(query, new BitmapMetadata("xmpstruct"));
            WriteObject(metadata, query, data);
        }

        private void WriteObject(BitmapMetadata metadata, string root, object data)
        {
            var properties = data.GetType().GetProperties();

            foreach (var property in properties)
            {
                var xmlAttribute = property.GetCustomAttribute<XmlElementAttribute>(false);

                if (xmlAttribute != null)
                {
                    var propertyValue = property.GetValue(data, null);
                    // A null property value is skipped, so no empty node is created for it.
                    if (propertyValue == null)
                    {
                        continue;
                    }

                    var elementName = xmlAttribute.ElementName ?? property.Name;

                    var nameSpace = xmlAttribute.Namespace ?? "http://schemas.imaging.example/elvedex/2014/metadata";

                    var query = string.Format("{0}/{{wstr={1}}}:{2}", root, nameSpace, elementName);

                    if (propertyValue.GetType().IsPrimitive || propertyValue is string)
                    {
                        WritePrimitive(metadata, query, propertyValue);
                    }
                    else
                    {
                        metadata.SetQuery(query, new BitmapMetadata("xmpstruct"));
                        WriteObject(metadata, query, propertyValue);
                    }
                }
                else
                {
                    // Properties that carry neither XmlElement nor XmlArray are ignored.
                    var xmlArrayAttribute = property.GetCustomAttribute<XmlArrayAttribute>(false);
                    if (xmlArrayAttribute == null)
                    {
                        continue;
                    }

                    var enumerable = (IEnumerable)property.GetValue(data, null);
                    if (enumerable == null) continue;

                    var elementName = xmlArrayAttribute.ElementName ?? property.Name;

                    var nameSpace = xmlArrayAttribute.Namespace ?? "http://schemas.imaging.example/elvedex/2014/metadata";

                    var query = string.Format("{0}/{{wstr={1}}}:{2}", root, nameSpace, elementName);
                    // Items are written beneath this sequence at "{ushort=0}", "{ushort=1}" and so
                    // on.
                    metadata.SetQuery(query, new BitmapMetadata("xmpseq"));
                    ushort i = 0;
                    foreach (var item in enumerable.OfType<object>().Where(x => x != null))
                    {
                        var itemQuery = string.Format("{0}/{{ushort={1}}}", query, i);
                        // Null items were filtered out earlier and take no index, but every
                        // non-null item advances the index whether or not it is written.
                        i++;
                        if (item.GetType().IsPrimitive || item is string)
                        {
                            WritePrimitive(metadata, itemQuery, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the single place where leaf values reach SetQuery.
        /// </summary>
        private void WritePrimitive(BitmapMetadata metadata, string query, object data)
        {
            metadata.SetQuery(query, data);
        }
    }
}
