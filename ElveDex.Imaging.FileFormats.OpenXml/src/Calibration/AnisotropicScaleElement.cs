/*
 * Wraps a calibration scale element that has separate horizontal and vertical scale factors and a
 * length unit, all stored as attributes in the calibration namespace. ScaleElement.ResolveScale
 * picks this class by the element's type name. The parameterless constructor builds a fresh Scale
 * element tagged with that type under the "c" prefix.
 */
using System;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.Calibration
{
    public enum LengthUnit
    {
        /// <summary>
        /// Unknown has no string code, so LengthUnittoString throws for it and StringToLengthUnit
        /// never returns it.
        /// </summary>
        Unknown,
        Micrometer,
        Millimeter,
        Centimeter,
        Inch,
        Mil,
        Microinch
    }

    public sealed class AnisotropicScaleElement : ScaleElement
    {
        public static readonly XName Type = MvisxNamespaces.Calibration + "anisotropicScale";

        public AnisotropicScaleElement(XElement element)
            : base(element)
        {
        }

        public AnisotropicScaleElement()
            : this(CreateNewElement())
        {
        }

        public double ScaleX
        {
            get { return (double)GetAttribute(MvisxNamespaces.Calibration + "ScaleX"); }
            set { SetAttributeValue(MvisxNamespaces.Calibration + "ScaleX", value); }
        }

        public double ScaleY
        {
            get { return (double)GetAttribute(MvisxNamespaces.Calibration + "ScaleY"); }
            set { SetAttributeValue(MvisxNamespaces.Calibration + "ScaleY", value); }
        }

        public LengthUnit Unit
        {
            // Throws ArgumentException when the stored code is not one of the six known units,
            // including when the attribute is absent and the string is null.
            get { return StringToLengthUnit((string)GetAttribute(MvisxNamespaces.Calibration + "Unit")); }
            set { SetAttributeValue(MvisxNamespaces.Calibration + "Unit", LengthUnittoString(value)); }
        }

        private static XElement CreateNewElement()
        {
            return CreateNewElementWithType(ElementName, Type, "c");
        }
    }
}
