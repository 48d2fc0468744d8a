/*
 * Builds a polygon measurement, an ordered list of points. It can start from nothing, wrap an
 * existing XML element, or take a sequence or array of points given either as elements or as
 * System.Windows points, which are converted one at a time and appended in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    public sealed class PolygonElement : MultipointMeasurementElement
    {
        public static readonly XName Type = MvisxNamespaces.VectorLayer + "polygon";

        public PolygonElement(XElement element)
            : base(element) { }

        public PolygonElement()
            : this(CreateNewElement()) { }

        public PolygonElement(IEnumerable<PointElement> points)
            : this()
        {
            // A null sequence throws before any point is appended. The Point overloads forward
            // null through the null-conditional Select, so their null also ends here.
            if (points == null) throw new ArgumentNullException("points");
            foreach (PointElement p in points) AppendPoint(p);
        }

        public PolygonElement(params PointElement[] points)
            : this((IEnumerable<PointElement>)points) { }

        public PolygonElement(IEnumerable<Point> points)
            : this(points?.Select(x => (PointElement)x)) { }

        public PolygonElement(params Point[] points)
            : this((IEnumerable<Point>)points) { }

        private static XElement CreateNewElement()
        {
            return CreateNewElementWithType(ElementName, Type, "vl");
        }
    }
}
