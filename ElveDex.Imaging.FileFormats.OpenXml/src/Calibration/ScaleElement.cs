/*
 * Base class for calibration scale elements, and the place where a scale element read from XML
 * becomes the right subclass. ResolveScale reads the element's type name and looks it up in a
 * fixed table of constructors for the isotropic, anisotropic and no-scale kinds. Any other name
 * falls back to UnknownScaleElement, so unrecognised types still load. The two unit helpers
 * convert between LengthUnit and the short codes stored in Unit attributes. Both throw
 * ArgumentException for anything outside the six known units.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.Calibration
{
    public abstract class ScaleElement : MvisxElement
    {
        public static readonly XName ElementName = MvisxNamespaces.Calibration + "Scale";

        /// <summary>
        /// Keyed by each subclass's Type name. A new scale kind needs an entry here; otherwise it
        /// resolves as UnknownScaleElement.
        /// </summary>
        private static readonly Dictionary<XName, Func<XElement, ScaleElement>> Factories = new Dictionary
            <XName, Func<XElement, ScaleElement>>
        {
            {IsotropicScaleElement.Type, x => new IsotropicScaleElement(x)},
            {AnisotropicScaleElement.Type, x => new AnisotropicScaleElement(x)},
            {NoScaleElement.Type, x => new NoScaleElement(x)}
        };

        protected ScaleElement(XElement element)
            : base(element)
        {
        }

        public static ScaleElement ResolveScale(XElement element)
        {
            XName typeName = ResolveType(element);

            Func<XElement, ScaleElement> factory;

            if (!Factories.TryGetValue(typeName, out factory))
            {
                return new UnknownScaleElement(element);
            }

            return factory(element);
        }

        public static LengthUnit StringToLengthUnit(string value)
        {
            switch (value)
            {
                case "um":
                    return LengthUnit.Micrometer;
                case "mm":
                    return LengthUnit.Millimeter;
                case "cm":
                    return LengthUnit.Centimeter;
                case "in":
                    return LengthUnit.Inch;
                case "mil":
                    return LengthUnit.Mil;
                case "uin":
                    return LengthUnit.Microinch;
                default:
                    // Matching is exact and case-sensitive, so "MM", "" or null also end up here.
                    throw new ArgumentException("Incorrect string value.", "value");
            }
        }

        public static string LengthUnittoString(LengthUnit unit)
        {
            switch (unit)
            {
                case LengthUnit.Micrometer:
                    return "um";
                case LengthUnit.Millimeter:
                    return "mm";
                case LengthUnit.Centimeter:
                    return "cm";
                case LengthUnit.Inch:
                    return "in";
                case LengthUnit.Mil:
                    return "mil";
                case LengthUnit.Microinch:
                    return "uin";
                default:
                    // Reached for LengthUnit.Unknown and for any cast integer outside the enum.
                    throw new ArgumentException("Incorrect length unit.", "unit");
            }
        }
    }
}
