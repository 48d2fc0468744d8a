/*
 * Holds counter configurations keyed by counter type. Counter finds a configuration by its type,
 * and SetCounter replaces one. The resolver override wraps CounterConfig child elements so that
 * both of them can see those children.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
  public sealed class CountersElement : MvisxElement
  {
    public new static readonly XName ElementName = MvisxNamespaces.VectorLayer + "Counters";

    public CountersElement(XElement element) : base(element)
    {
    }

    public CountersElement() : this(new XElement(ElementName))
    {
    }

    /// <summary>
    /// A later configuration with the same type replaces an earlier one, so duplicates collapse to
    /// the last one given.
    /// </summary>
    public CountersElement(IEnumerable<CounterConfigElement> counters) : this()
    {
      foreach (var counter in counters)
        SetCounter(counter);
    }

    public CountersElement(params CounterConfigElement[] counters) : this((IEnumerable<CounterConfigElement>) counters)
    {
    }

    public IEnumerable<CounterConfigElement> Counters()
    {
      return this.Elements<CounterConfigElement>();
    }

    public CounterConfigElement Counter(CounterType type)
    {
      // SingleOrDefault throws if the wrapped XML already holds two configurations with the same
      // type.
      return this.Elements<CounterConfigElement>().SingleOrDefault(x => x.CounterType == type);
    }

    public void SetCounter(CounterConfigElement counter)
    {
      var oldValue = Counter(counter.CounterType);
      // The reference check stops the passed config from being removed when it is itself the
      // current entry for its type.
      if (oldValue != null && !ReferenceEquals(oldValue, counter))
        oldValue.Remove();

      AppendChild(counter);
    }

    #region Overrides of MvisxElement

    protected override MvisxElement ResolveElementOverride(XElement element)
    {
      if (element.Name == CounterConfigElement.ElementName)
        return new CounterConfigElement(element);

      return base.ResolveElementOverride(element);
    }

    #endregion
  }
}
