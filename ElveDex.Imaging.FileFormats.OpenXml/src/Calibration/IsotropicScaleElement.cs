/*
 * Wraps a calibration scale element with one scale factor for both axes and a length unit, both
 * kept as calibration-namespace attributes. ResolveScale maps this class's type name to it. The
 * parameterless constructor creates a new Scale element tagged with that type.
 */
using System;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.Calibration
{
    public sealed class IsotropicScaleElement : ScaleElement
    {
        public static readonly XName Type = MvisxNamespaces.Calibration + "isotropicScale";

        public IsotropicScaleElement(XElement element)
            : base(element)
        {
        }

        public IsotropicScaleElement()
            : this(CreateNewElement())
        {
        }

        public double Scale
        {
            get { return (double)GetAttribute(MvisxNamespaces.Calibration + "Scale"); }
            set { SetAttributeValue(MvisxNamespaces.Calibration + "Scale", value); }
        }

        public LengthUnit Unit
        {
            // Throws ArgumentException if the stored unit code is missing or not recognised.
            get { return StringToLengthUnit((string)GetAttribute(MvisxNamespaces.Calibration + "Unit")); }
            set { SetAttributeValue(MvisxNamespaces.Calibration + "Unit", LengthUnittoString(value)); }
        }

        private static XElement CreateNewElement()
        {
            return CreateNewElementWithType(ElementName, Type, "c");
        }
    }
}
