/*
 * Represents a calibration scale element marked as having no scale. It carries no attributes of
 * its own, only the type name that ResolveScale maps to this class.
 */
using System;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.Calibration
{
    public sealed class NoScaleElement : ScaleElement
    {
        public static readonly XName Type = MvisxNamespaces.Calibration + "noScale";

        public NoScaleElement(XElement element)
            : base(element)
        {
        }

        public NoScaleElement()
            : this(CreateNewElement())
        {
        }

        private static XElement CreateNewElement()
        {
            return CreateNewElementWithType(ElementName, Type, "c");
        }
    }
}
