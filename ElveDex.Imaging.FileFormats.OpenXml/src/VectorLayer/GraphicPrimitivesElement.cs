/*
 * Holds the vector layer's graphic primitives and the id of the primary selection. Every child
 * named GraphicPrimitive is resolved through GraphicPrimitiveElement.ResolveGraphicPrimitive, so
 * each one comes back as the shape subclass that matches its type marker.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public class GraphicPrimitivesElement : MvisxElement
  {
    public new static readonly XName ElementName = MvisxNamespaces.VectorLayer + "GraphicPrimitives";

    public GraphicPrimitivesElement(XElement element) : base(element)
    {
    }

    public GraphicPrimitivesElement() : this(new XElement(ElementName))
    {
    }

    public GraphicPrimitivesElement(IEnumerable<GraphicPrimitiveElement> elements) : this()
    {
      // Primitives are appended in the order given.
      foreach (var vectorElement in elements)
        AppendChild(vectorElement);
    }

    public GraphicPrimitivesElement(params GraphicPrimitiveElement[] elements) : this((IEnumerable<GraphicPrimitiveElement>) elements)
    {
    }

    public Guid? PrimarySelection
    {
      // Reads null when no primary selection is stored.
      get { return (Guid?) GetAttribute(MvisxNamespaces.VectorLayer + "PrimarySelection"); }
      set
      {
        // A Guid is written in D format, and clearing the selection passes null as the value.
        SetAttributeValue(MvisxNamespaces.VectorLayer + "PrimarySelection",
                          value.HasValue ? value.Value.ToString("D") : null);
      }
    }

    #region Overrides of MvisxElement

    protected override MvisxElement ResolveElementOverride(XElement element)
    {
      if (element.Name == GraphicPrimitiveElement.ElementName)
        return GraphicPrimitiveElement.ResolveGraphicPrimitive(element);

      return base.ResolveElementOverride(element);
    }

    #endregion
  }
}
