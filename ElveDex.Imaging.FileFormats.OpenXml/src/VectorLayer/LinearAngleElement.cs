/*
 * Measurement defined by four points, stored on a GraphicPrimitive element marked with the
 * linearAngle type and resolved through the primitive factory table.
 */
using System.Windows;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public sealed class LinearAngleElement : MeasurementElement
  {
    #region Xml constants

    public new static readonly XName Type = MvisxNamespaces.VectorLayer + "linearAngle";

    #endregion

    public LinearAngleElement(XElement element) : base(element)
    {
    }

    public LinearAngleElement() : this(CreateNewElement())
    {
    }

    public Point Point1
    {
      // Each of the four points is an "X Y" attribute that reads as (0, 0) when absent. An element
      // with only Point1 set still returns the other three as zero points.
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

    public Point Point4
    {
      get { return GetPointFromAttribute("Point4"); }
      set { SetPointToAttribute("Point4", value); }
    }

    private static XElement CreateNewElement()
    {
      return CreateNewElementWithType(ElementName, Type, "vl");
    }
  }
}
