/*
 * Wraps a bitmap layer's XML element and exposes its single blending child. When child elements
 * are resolved into wrappers, any element named Blending goes to BlendingElement.ResolveBlending,
 * which picks the concrete blending subclass. Other names fall through to the layer base class.
 */
using System.Linq;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ImageVersion
{
  public sealed class BitmapLayerElement : LayerElement
  {
    #region Xml constants

    public new static readonly XName ElementName = MvisxNamespaces.ImageVersion + "BitmapLayer";

    #endregion

    public BitmapLayerElement(XElement element) : base(element)
    {
    }

    public BitmapLayerElement() : this(new XElement(ElementName))
    {
    }

    public BlendingElement Blending
    {
      get { return Elements<BlendingElement>().SingleOrDefault(); }
      // Removes the old blending first, so at most one remains for the getter's SingleOrDefault.
      set
      {
        var oldValue = Blending;
        if (oldValue != null)
          oldValue.Remove();

        AppendChild(value);
      }
    }

    #region Overrides of MvisxElement

    protected override MvisxElement ResolveElementOverride(XElement element)
    {
      if (element.Name == BlendingElement.ElementName)
        return BlendingElement.ResolveBlending(element);

      return base.ResolveElementOverride(element);
    }

    #endregion
  }
}
