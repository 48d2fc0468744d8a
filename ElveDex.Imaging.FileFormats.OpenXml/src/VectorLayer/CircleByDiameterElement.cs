/*
 * Circle measurement defined by two points on a GraphicPrimitive element marked with the
 * circleByDiameter type.
 */
using System.Windows;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public sealed class CircleByDiameterElement : MeasurementElement
  {
    #region Xml constants

    public new static readonly XName Type = MvisxNamespaces.VectorLayer + "circleByDiameter";

    #endregion

    public CircleByDiameterElement(XElement element) : base(element)
    {
    }

    public CircleByDiameterElement() : this(CreateNewElement())
    {
    }

    public Point Point1
    {
      // Reads (0, 0) through GetPointFromAttribute if the attribute is missing.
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
      // The Type marker lets ResolveGraphicPrimitive map the element back to this class.
      return CreateNewElementWithType(ElementName, Type, "vl");
    }
  }
}
