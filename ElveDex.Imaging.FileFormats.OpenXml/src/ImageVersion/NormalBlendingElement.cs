/*
 * Blending wrapper for the normal mode.
 */
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ImageVersion
{
  public sealed class NormalBlendingElement : BlendingElement
  {
    public NormalBlendingElement(XElement element) : base(element)
    {
    }

    public NormalBlendingElement() : base(CreateNewElement())
    {
    }

    private static XElement CreateNewElement()
    {
      // The new Blending element is marked with the normalBlending type, so ResolveBlending maps
      // it back to this class.
      return CreateNewElementWithType(ElementName, MvisxNamespaces.ImageVersion + "normalBlending", "iv");
    }
  }
}
