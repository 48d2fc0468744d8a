/*
 * Describes a parallel measurement as three points, Point1, Point2 and Point3, each kept in an
 * attribute of that name by the inherited point helpers. The parameterless constructor builds a
 * fresh XML element tagged with the parallel type under the vl prefix.
 */
using System;
using System.Xml.Linq;
using System.Windows;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    public sealed class ParallelElement : MeasurementElement
    {
        public static readonly XName Type = MvisxNamespaces.VectorLayer + "parallel";

        public ParallelElement(XElement element)
            : base(element) { }

        public ParallelElement()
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

        public Point Point3
        {
            get { return GetPointFromAttribute("Point3"); }
            set { SetPointToAttribute("Point3", value); }
        }

        /// <summary>
        /// Passes the inherited ElementName shared by the other measurement shapes, so only the
        /// Type value marks this one as a parallel.
        /// </summary>
        private static XElement CreateNewElement()
        {
            return CreateNewElementWithType(ElementName, Type, "vl");
        }
    }
}
