/*
 * Angle measurement defined by three points, stored as attributes on a GraphicPrimitive element
 * whose type marker is angle.
 */
using System.Windows;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public sealed class AngleElement : MeasurementElement
  {
    #region Xml constants

    /// <summary>
    /// This name keys the factory table in GraphicPrimitiveElement, so reading a primitive with
    /// this type yields an AngleElement.
    /// </summary>
    public new static readonly XName Type = MvisxNamespaces.VectorLayer + "angle";

    #endregion

    public AngleElement(XElement element) : base(element)
    {
    }

    public AngleElement() : this(CreateNewElement())
    {
    }

    public Point Point1
    {
      // A point missing from the element reads as (0, 0).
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
      return CreateNewElementWithType(ElementName, Type, "vl");
    }
  }
}
