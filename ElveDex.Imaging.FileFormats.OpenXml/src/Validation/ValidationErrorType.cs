/*
 * Says where a validation problem was found: schema, semantics, package structure or markup
 * compatibility.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml.Validation
{
    public enum ValidationErrorType
    {
        Schema, Semantic, Package, MarkupCompatibility
    }
}
