/*
 * Gives measurements that hold an ordered run of point children a list-like view. Points are read
 * by scanning the child elements of the point type and are added through the base child-insertion
 * helpers. When the base resolves children, any XML child carrying the point name is wrapped as a
 * PointElement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    public abstract class MultipointMeasurementElement : MeasurementElement
    {
        protected MultipointMeasurementElement(XElement element)
            : base(element) { }

        public IEnumerable<PointElement> Points()
        {
            return Elements<PointElement>();
        }

        public PointElement AppendPoint(PointElement point)
        {
            return AppendChild(point);
        }

        public PointElement PrependPoint(PointElement point)
        {
            return PrependChild(point);
        }

        public PointElement InsertPoint(PointElement point, int index)
        {
            return InsertAt<PointElement>(point, index);
        }

        public int PointCount()
        {
            return Points().Count();
        }

        /// <summary>
        /// ElementAt walks the sequence from the first point each time, so a read costs its index
        /// position, and an index at or past PointCount throws.
        /// </summary>
        public PointElement Point(int index)
        {
            return Points().ElementAt(index);
        }

        protected override MvisxElement ResolveElementOverride(XElement element)
        {
            if (element.Name == PointElement.ElementName)
            {
                return new PointElement(element);
            }
            else
            {
                return base.ResolveElementOverride(element);
            }
        }
    }
}
