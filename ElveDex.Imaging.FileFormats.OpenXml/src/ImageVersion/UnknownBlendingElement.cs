/*
 * Wraps Blending elements whose type has no registered factory.
 */
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ImageVersion
{
  public sealed class UnknownBlendingElement : BlendingElement
  {
    public UnknownBlendingElement(XElement element) : base(element)
    {
    }
  }
}
