using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    /// <summary>
    /// Represents an unknown graphic primitive.
    /// </summary>
    public sealed class UnknownGraphicPrimitiveElement : GraphicPrimitiveElement
    {
        public UnknownGraphicPrimitiveElement(XElement element)
            : base(element) { }
    }
}
