/*
 * Wraps the root Calibration element, which lives in the Calibration namespace, and exposes its
 * file reference attribute.
 */
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ImageVersion
{
  public sealed class CalibrationElement : MvisxRootElement
  {
    #region Xml constants

    public new static readonly XName ElementName = MvisxNamespaces.Calibration + "Calibration";

    #endregion

    public CalibrationElement(XElement element) : base(element)
    {
    }

    public CalibrationElement() : base(new XElement(ElementName))
    {
    }

    public string FileRef
    {
      // The attribute is read in the ImageVersion namespace, not in the element's own Calibration
      // namespace.
      get { return (string) GetAttribute(MvisxNamespaces.ImageVersion + "FileRef"); }
      set { SetAttributeValue(MvisxNamespaces.ImageVersion + "FileRef", value); }
    }
  }
}
