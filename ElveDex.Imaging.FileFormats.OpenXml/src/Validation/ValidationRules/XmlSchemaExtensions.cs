/*
 * Adds XNamespace and XName shortcuts over an XmlSchemaSet for finding schemas by target namespace
 * and global element declarations.
 */
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules
{
  internal static class XmlSchemaExtensions
  {
    public static System.Collections.Generic.IEnumerable<XmlSchema> Schemas(this XmlSchemaSet schemaSet, XNamespace targetNamespace)=>
      schemaSet.Schemas(targetNamespace.NamespaceName).Cast<XmlSchema>();
    /// <summary>
    /// SingleOrDefault returns null when no schema targets the namespace and throws when more than
    /// one does.
    /// </summary>
    public static XmlSchema Schema(this XmlSchemaSet schemaSet, XNamespace targetNamespace)=>schemaSet.Schemas(targetNamespace).SingleOrDefault();
    /// <summary>
    /// Only global elements are searched; the indexer returns null for an unknown name, and the
    /// cast passes null through.
    /// </summary>
    public static XmlSchemaElement Element(this XmlSchemaSet schemaSet, XName elementName) =>(XmlSchemaElement)schemaSet.GlobalElements[new System.Xml.XmlQualifiedName(elementName.LocalName, elementName.NamespaceName)];
  }
}
