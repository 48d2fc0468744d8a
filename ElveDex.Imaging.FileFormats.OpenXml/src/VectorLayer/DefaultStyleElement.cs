/*
 * Wraps the DefaultStyle element; all of its members come from StyledElement, which it shares with
 * graphic primitives.
 */
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public sealed class DefaultStyleElement : StyledElement
  {
    public new static readonly XName ElementName = MvisxNamespaces.VectorLayer + "DefaultStyle";

    public DefaultStyleElement(XElement element) : base(element)
    {
    }

    public DefaultStyleElement() : this(new XElement(ElementName))
    {
    }
  }
}
