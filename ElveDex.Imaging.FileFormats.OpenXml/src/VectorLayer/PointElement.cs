/*
 * Wraps one point element whose text holds X and Y separated by a space. A System.Windows Point
 * converts to a new element implicitly, and an element converts back explicitly.
 */
using System;
using System.Xml.Linq;
using System.Globalization;
using System.Windows;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    public sealed class PointElement : MvisxElement
    {
        public static readonly XName ElementName = MvisxNamespaces.VectorLayer + "Point";

        public PointElement(XElement element)
            : base(element) { }

        public PointElement()
            : this(new XElement(ElementName)) { }

        public Point Value
        {
            // Point.Parse reads invariant-culture text, matching the setter, so a point (1.5, 2)
            // stored as "1.5 2" reads back unchanged in any locale.
            get { return Point.Parse(InnerText); }
            set { SetValue(String.Format(CultureInfo.InvariantCulture, "{0} {1}", value.X, value.Y)); }
        }

        public static implicit operator PointElement(Point point)
        {
            return new PointElement { Value = point };
        }

        public static explicit operator Point(PointElement element)
        {
            return element.Value;
        }
    }
}
