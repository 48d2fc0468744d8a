/*
 * Base for shapes that are measurements, adding a user id string and a label offset point to the
 * primitive attributes.
 */
using System.Windows;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public abstract class MeasurementElement : GraphicPrimitiveElement
  {
    protected MeasurementElement(XElement element) : base(element)
    {
    }

    public string UserId
    {
      get { return (string) GetAttribute(MvisxNamespaces.VectorLayer + "UserId"); }
      set { SetAttributeValue(MvisxNamespaces.VectorLayer + "UserId", value); }
    }

    public Point LabelOffset
    {
      // The offset reads as (0, 0) when it is not stored.
      get { return GetPointFromAttribute("LabelOffset"); }
      set { SetPointToAttribute("LabelOffset", value); }
    }
  }
}
