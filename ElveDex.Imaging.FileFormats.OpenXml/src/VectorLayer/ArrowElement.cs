/*
 * Arrow primitive with a position, a direction and a size, stored as attributes of a
 * GraphicPrimitive element marked with the arrow type.
 */
using System.Windows;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public sealed class ArrowElement : GraphicPrimitiveElement
  {
    #region Xml constants

    public new static readonly XName Type = MvisxNamespaces.VectorLayer + "arrow";

    #endregion

    public ArrowElement(XElement element) : base(element)
    {
    }

    public ArrowElement() : this(CreateNewElement())
    {
    }

    public Point Position
    {
      get { return GetPointFromAttribute("Position"); }
      set { SetPointToAttribute("Position", value); }
    }

    public ArrowDirection Direction
    {
      // Direction has no default: the stored text is converted by ToEnum and its Value is taken
      // directly.
      get { return GetAttribute(MvisxNamespaces.VectorLayer + "Direction").ToEnum<ArrowDirection>().Value; }
      set { SetAttributeValue(MvisxNamespaces.VectorLayer + "Direction", value); }
    }

    public int Size
    {
      // No default applies, so a missing Size attribute is not replaced by a fallback value.
      get { return (int) GetAttribute(MvisxNamespaces.VectorLayer + "Size"); }
      set
      {
        // Valid sizes run from 1 to 1023, and both 0 and 1024 throw.
        if (value <= 0 || value >= 1024)
          throw new System.ArgumentOutOfRangeException("value");

        SetAttributeValue(MvisxNamespaces.VectorLayer + "Size", value);
      }
    }

    private static XElement CreateNewElement()
    {
      return CreateNewElementWithType(ElementName, Type, "vl");
    }
  }
}
