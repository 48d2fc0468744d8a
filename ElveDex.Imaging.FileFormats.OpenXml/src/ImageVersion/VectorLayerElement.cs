/*
 * Wraps the VectorLayer element; it adds no members beyond the shared layer attributes, and
 * LayersElement keeps at most one.
 */
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ImageVersion
{
  public sealed class VectorLayerElement : LayerElement
  {
    #region Xml constants

    public new static readonly XName ElementName = MvisxNamespaces.ImageVersion + "VectorLayer";

    #endregion

    public VectorLayerElement(XElement element) : base(element)
    {
    }

    public VectorLayerElement() : this(new XElement(ElementName))
    {
    }
  }
}
