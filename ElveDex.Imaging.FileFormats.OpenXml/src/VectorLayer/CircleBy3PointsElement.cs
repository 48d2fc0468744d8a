/*
 * Circle measurement given by three points on a GraphicPrimitive element marked with the
 * circleBy3Points type, which the primitive factory table maps back to this class.
 */
using System.Windows;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public sealed class CircleBy3PointsElement : MeasurementElement
  {
    #region Xml constants

    public new static readonly XName Type = MvisxNamespaces.VectorLayer + "circleBy3Points";

    #endregion

    public CircleBy3PointsElement(XElement element) : base(element)
    {
    }

    public CircleBy3PointsElement() : this(CreateNewElement())
    {
    }

    public Point Point1
    {
      // Each point is stored as an "X Y" attribute and reads as (0, 0) when absent.
      get { return GetPointFromAttribute("Point1"); }
      set { SetPointToAttribute("Point1", value); }
    }

    public Point Point2
    {
      get { return GetPointFromAttribute("Point2"); }
      set { SetPointToAttribute("Point2", value); }
    }

    public Point Point3
    {
      get { return GetPointFromAttribute("Point3"); }
      set { SetPointToAttribute("Point3", value); }
    }

    private static XElement CreateNewElement()
    {
      // Creates the element with the vl prefix and this class's Type marker.
      return CreateNewElementWithType(ElementName, Type, "vl");
    }
  }
}
