/*
 * Ellipse measurement defined by two points on a GraphicPrimitive element marked with the ellipse
 * type.
 */
using System.Windows;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public sealed class EllipseElement : MeasurementElement
  {
    #region Xml constants

    public new static readonly XName Type = MvisxNamespaces.VectorLayer + "ellipse";

    #endregion

    public EllipseElement(XElement element) : base(element)
    {
    }

    public EllipseElement() : this(CreateNewElement())
    {
    }

    public Point Point1
    {
      // Missing point attributes read as (0, 0).
      get { return GetPointFromAttribute("Point1"); }
      set { SetPointToAttribute("Point1", value); }
    }

    public Point Point2
    {
      get { return GetPointFromAttribute("Point2"); }
      set { SetPointToAttribute("Point2", value); }
    }

    private static XElement CreateNewElement()
    {
      // The ellipse marker set here is what ResolveGraphicPrimitive uses to return this class.
      return CreateNewElementWithType(ElementName, Type, "vl");
    }
  }
}
