/*
 * Describes a rectangle measurement by two points, Point1 and Point2, each stored in an attribute
 * of that name by the inherited point helpers. The parameterless constructor makes a new element
 * tagged with the rectangle type under the vl prefix.
 */
using System;
using System.Xml.Linq;
using System.Windows;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    public sealed class RectangleElement : MeasurementElement
    {
        public static readonly XName Type = MvisxNamespaces.VectorLayer + "rectangle";

        public RectangleElement(XElement element)
            : base(element) { }

        public RectangleElement()
            : this(CreateNewElement()) { }

        public Point Point1
        {
            get { return GetPointFromAttribute("Point1"); }
            set { SetPointToAttribute("Point1", value); }
        }

        public Point Point2
        {
            get { return GetPointFromAttribute("Point2"); }
            set { SetPointToAttribute("Point2", value); }
        }

        /// <summary>
        /// Only the Type passed here differs from the other measurement shapes, which use the same
        /// inherited ElementName.
        /// </summary>
        private static XElement CreateNewElement()
        {
            return CreateNewElementWithType(ElementName, Type, "vl");
        }
    }
}
