/*
 * Wraps the Layers element, which groups the bitmap layer list and one vector layer. The resolver
 * override maps BitmapLayers and VectorLayer child elements to typed wrappers. The two properties
 * find and replace those children.
 */
using System.Linq;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ImageVersion
{
  public sealed class LayersElement : MvisxElement
  {
    #region Xml constants

    public new static readonly XName ElementName = MvisxNamespaces.ImageVersion + "Layers";

    #endregion

    public LayersElement(XElement element) : base(element)
    {
    }

    public LayersElement() : this(new XElement(ElementName))
    {
    }

    public BitmapLayersElement BitmapLayers
    {
      get { return Elements<BitmapLayersElement>().SingleOrDefault(); }
      // Replacing removes the previous BitmapLayers container, together with its layers, before
      // appending the new one.
      set
      {
        var oldValue = BitmapLayers;
        if (oldValue != null)
          oldValue.Remove();

        AppendChild(value);
      }
    }

    public VectorLayerElement VectorLayer
    {
      get { return Elements<VectorLayerElement>().SingleOrDefault(); }
      // Works the same way, so at most one vector layer is kept.
      set
      {
        var oldValue = VectorLayer;
        if (oldValue != null)
          oldValue.Remove();

        AppendChild(value);
      }
    }

    #region Overrides of MvisxElement

    protected override MvisxElement ResolveElementOverride(XElement element)
    {
      if (element.Name == BitmapLayersElement.ElementName)
        return new BitmapLayersElement(element);
      if (element.Name == VectorLayerElement.ElementName)
        return new VectorLayerElement(element);

      return base.ResolveElementOverride(element);
    }

    #endregion
  }
}
