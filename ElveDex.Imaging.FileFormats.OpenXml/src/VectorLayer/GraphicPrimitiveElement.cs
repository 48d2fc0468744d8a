/*
 * Base for vector shapes, each stored as a GraphicPrimitive element whose type marker names the
 * shape. ResolveGraphicPrimitive reads the marker, looks it up in a static factory table and
 * builds the matching subclass, or falls back to UnknownGraphicPrimitiveElement. The class also
 * holds the selection, id and visibility attributes. It provides the point helpers that subclasses
 * use to store coordinates as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public abstract class GraphicPrimitiveElement : StyledElement
  {
    public new static readonly XName ElementName = MvisxNamespaces.VectorLayer + "GraphicPrimitive";

    protected GraphicPrimitiveElement(XElement element) : base(element)
    {
    }

    public bool IsSelected
    {
      // IsSelected defaults to false and Visible defaults to true when the attribute is absent.
      get { return (bool?) GetAttribute(MvisxNamespaces.VectorLayer + "IsSelected") ?? false; }
      set { SetAttributeValue(MvisxNamespaces.VectorLayer + "IsSelected", value); }
    }

    public System.Guid Id
    {
      get { return (System.Guid) GetAttribute(MvisxNamespaces.VectorLayer + "Id"); }
      // The id is written in the D format, hyphenated with no braces, and has no default on read.
      set { SetAttributeValue(MvisxNamespaces.VectorLayer + "Id", value.ToString("D")); }
    }

    public bool Visible
    {
      get { return (bool?) GetAttribute(MvisxNamespaces.VectorLayer + "Visible") ?? true; }
      set { SetAttributeValue(MvisxNamespaces.VectorLayer + "Visible", value); }
    }

    /// <summary>
    /// Maps each type marker to its subclass constructor, so a new primitive type needs an entry
    /// here before it can resolve.
    /// </summary>
    private static readonly Dictionary<XName, Func<XElement, GraphicPrimitiveElement>> Factories =
      new Dictionary<XName, Func<XElement, GraphicPrimitiveElement>>
        {
          {AngleElement.Type, x => new AngleElement(x)},
          {ArrowElement.Type, x => new ArrowElement(x)},
          {CircleByRadiusElement.Type, x => new CircleByRadiusElement(x)},
          {CircleByDiameterElement.Type, x => new CircleByDiameterElement(x)},
          {CircleBy3PointsElement.Type, x => new CircleBy3PointsElement(x)},
          {CounterElement.Type, x => new CounterElement(x)},
          {EllipseElement.Type, x => new EllipseElement(x)},
          {LinearAngleElement.Type, x => new LinearAngleElement(x)},
          {LineElement.Type, x => new LineElement(x)},
          {ParallelElement.Type, x => new ParallelElement(x)},
          {PolygonElement.Type, x => new PolygonElement(x)},
          {PolylineElement.Type, x => new PolylineElement(x)},
          {RectangleElement.Type, x => new RectangleElement(x)},
          {TextElement.Type, x => new TextElement(x)}
        };

    public static GraphicPrimitiveElement ResolveGraphicPrimitive(XElement element)
    {
      var name = ResolveType(element);

      Func<XElement, GraphicPrimitiveElement> factory;

      if (!Factories.TryGetValue(name, out factory))
        return new UnknownGraphicPrimitiveElement(element);

      return factory(element);
    }

    protected Point GetPointFromAttribute(string attributeName)
    {
      var attribute = GetAttribute(MvisxNamespaces.VectorLayer + attributeName);
      // A missing attribute yields a default Point, (0, 0), rather than an error.
      if (attribute == null)
        return new Point();

      return Point.Parse((string) attribute);
    }

    protected void SetPointToAttribute(string attributeName, Point point)
    {
      // Invariant culture keeps a decimal point whatever the current culture is: Point(1.5, 2) is
      // written as "1.5 2", which Point.Parse reads back.
      SetAttributeValue(
        MvisxNamespaces.VectorLayer + attributeName, string.Format(CultureInfo.InvariantCulture, "{0} {1}", point.X,
                                                                   point.Y));
    }
  }
}
