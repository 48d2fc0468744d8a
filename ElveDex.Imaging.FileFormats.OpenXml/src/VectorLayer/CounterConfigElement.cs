/*
 * Stores one counter configuration as attributes: its current value, its size and its counter
 * type. CountersElement keys these configurations by counter type.
 */
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public sealed class CounterConfigElement : MvisxElement
  {
    public new static readonly XName ElementName = MvisxNamespaces.VectorLayer + "CounterConfig";

    public CounterConfigElement(XElement element) : base(element)
    {
    }

    public CounterConfigElement() : this(new XElement(ElementName))
    {
    }

    public int CurrentValue
    {
      // No default value applies when CurrentValue is absent.
      get { return (int) GetAttribute(MvisxNamespaces.VectorLayer + "CurrentValue"); }
      set
      {
        // Zero is allowed, and only negative values throw.
        if (value < 0)
          throw new System.ArgumentOutOfRangeException("value");

        SetAttributeValue(MvisxNamespaces.VectorLayer + "CurrentValue", value);
      }
    }

    public int Size
    {
      get { return (int)GetAttribute(MvisxNamespaces.VectorLayer + "Size"); }
      set
      {
        if (value < 0)
          throw new System.ArgumentOutOfRangeException("value");

        SetAttributeValue(MvisxNamespaces.VectorLayer + "Size", value);
      }
    }

    public CounterType CounterType
    {
      // The counter type lives in an attribute named Type and is converted to the enum by ToEnum
      // with no fallback.
      get { return GetAttribute(MvisxNamespaces.VectorLayer + "Type").ToEnum<CounterType>().Value; }
      set { SetAttributeValue(MvisxNamespaces.VectorLayer + "Type", value); }
    }
  }
}
