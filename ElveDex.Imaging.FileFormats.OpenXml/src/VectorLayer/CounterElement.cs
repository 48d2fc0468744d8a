/*
 * Counter marker placed at a position, carrying a counter type, a numeric value and a size. It is
 * stored as a GraphicPrimitive element marked with the counter type and is resolved through the
 * primitive factory table.
 */
using System.Windows;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public sealed class CounterElement : GraphicPrimitiveElement
  {
    #region Xml constants

    public new static readonly XName Type = MvisxNamespaces.VectorLayer + "counter";

    #endregion

    public CounterElement(XElement element) : base(element)
    {
    }

    public CounterElement() : this(CreateNewElement())
    {
    }

    public Point Position
    {
      get { return GetPointFromAttribute("Position"); }
      set { SetPointToAttribute("Position", value); }
    }

    public CounterType CounterType
    {
      // Uses the same Type attribute name and enum as CounterConfigElement.
      get { return GetAttribute(MvisxNamespaces.VectorLayer + "Type").ToEnum<CounterType>().Value; }
      set { SetAttributeValue(MvisxNamespaces.VectorLayer + "Type", value); }
    }

    public int Value
    {
      // No default applies when Value is missing.
      get { return (int) GetAttribute(MvisxNamespaces.VectorLayer + "Value"); }
      set
      {
        // Values must be 1 or more, while Size below accepts 0, so setting Value to 0 throws.
        if (value <= 0)
          throw new System.ArgumentOutOfRangeException("value");

        SetAttributeValue(MvisxNamespaces.VectorLayer + "Value", value);
      }
    }

    public int Size
    {
      get { return (int) GetAttribute(MvisxNamespaces.VectorLayer + "Size"); }
      set
      {
        if (value < 0)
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
