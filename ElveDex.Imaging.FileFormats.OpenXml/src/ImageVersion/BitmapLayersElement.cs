/*
 * Holds an ordered list of bitmap layers under one BitmapLayers element. Layers can be added at
 * the end, at the front or at a given position. They are read back in document order by filtering
 * the children to BitmapLayerElement wrappers, which the resolver override creates for each
 * BitmapLayer-named child element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ImageVersion
{
  public sealed class BitmapLayersElement : MvisxElement
  {
    #region Xml constants

    public new static readonly XName ElementName = MvisxNamespaces.ImageVersion + "BitmapLayers";

    #endregion

    public BitmapLayersElement(XElement element) : base(element)
    {
    }

    public BitmapLayersElement() : this(new XElement(ElementName))
    {
    }

    /// <summary>
    /// Layers are appended one by one, so document order matches the sequence order.
    /// </summary>
    public BitmapLayersElement(IEnumerable<BitmapLayerElement> layers) : this()
    {
      foreach (var layer in layers)
        AppendLayer(layer);
    }

    public BitmapLayersElement(params BitmapLayerElement[] layers) : this((IEnumerable<BitmapLayerElement>) layers)
    {
    }

    public IEnumerable<BitmapLayerElement> Layers()
    {
      return this.Elements<BitmapLayerElement>();
    }

    public BitmapLayerElement Layer(int index)
    {
      // ElementAt counts only bitmap-layer children and throws ArgumentOutOfRangeException when
      // index is negative or not below the layer count.
      return Layers().ElementAt(index);
    }

    public BitmapLayerElement AppendLayer(BitmapLayerElement layer)
    {
      return AppendChild(layer);
    }

    public BitmapLayerElement PrependLayer(BitmapLayerElement layer)
    {
      return PrependChild(layer);
    }

    public BitmapLayerElement InsertLayer(BitmapLayerElement layer, int index)
    {
      return InsertAt(layer, index);
    }

    #region Overrides of MvisxElement

    protected override MvisxElement ResolveElementOverride(XElement element)
    {
      if (element.Name == BitmapLayerElement.ElementName)
        return new BitmapLayerElement(element);

      return base.ResolveElementOverride(element);
    }

    #endregion
  }
}
