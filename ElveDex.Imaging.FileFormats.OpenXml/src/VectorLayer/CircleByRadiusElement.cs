/*
 * Circle measurement stored as two points on a GraphicPrimitive element marked with the
 * circleByRadius type.
 */
using System.Windows;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public sealed class CircleByRadiusElement : MeasurementElement
  {
    #region Xml constants

    public new static readonly XName Type = MvisxNamespaces.VectorLayer + "circleByRadius";

    #endregion

    public CircleByRadiusElement(XElement element) : base(element)
    {
    }

    public CircleByRadiusElement() : this(CreateNewElement())
    {
    }

    public Point Point1
    {
      // A missing point attribute reads as (0, 0).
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
      // Built with the vl prefix and the circleByRadius marker, which ResolveGraphicPrimitive maps
      // back to this class.
      return CreateNewElementWithType(ElementName, Type, "vl");
    }
  }
}
