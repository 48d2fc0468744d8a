/*
 * Stands for a scale element whose type ResolveScale does not recognise, with no typed properties.
 */
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.Calibration
{
    public sealed class UnknownScaleElement : ScaleElement
    {
        public UnknownScaleElement(XElement element)
            : base(element)
        {
        }
    }
}
