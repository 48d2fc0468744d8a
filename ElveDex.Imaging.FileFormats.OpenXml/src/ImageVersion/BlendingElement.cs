/*
 * Base for layer blending modes, all stored as Blending elements whose type marker selects the
 * subclass. ResolveBlending reads that marker and looks it up in a static factory table. Types
 * with no entry become UnknownBlendingElement.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ImageVersion
{
  public abstract class BlendingElement : MvisxElement
  {
    protected BlendingElement(XElement element) : base(element)
    {
    }

    public double Opacity
    {
      // A missing Opacity attribute reads as 1.0.
      get { return (double?) GetAttribute(MvisxNamespaces.ImageVersion + "Opacity") ?? 1.0; }
      set
      {
        // Both ends are allowed: 0 and 1 pass, while 1.01 or -0.01 throws.
        if (value < 0 || value > 1)
          throw new ArgumentOutOfRangeException("value");

        SetAttributeValue(MvisxNamespaces.ImageVersion + "Opacity", value);
      }
    }

    public static BlendingElement ResolveBlending(XElement element)
    {
      var name = ResolveType(element);

      Func<XElement, BlendingElement> factory;

      if (!Factories.TryGetValue(name, out factory))
        return new UnknownBlendingElement(element);

      return factory(element);
    }

    public new static readonly XName ElementName = MvisxNamespaces.ImageVersion + "Blending";

    /// <summary>
    /// Only normalBlending is registered here.
    /// </summary>
    private static readonly Dictionary<XName, Func<XElement, BlendingElement>> Factories =
      new Dictionary<XName, Func<XElement, BlendingElement>>
        {
          {MvisxNamespaces.ImageVersion + "normalBlending", x => new NormalBlendingElement(x)}
        };
  }
}
