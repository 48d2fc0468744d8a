/*
 * Models an open path through a list of points, reporting only Length and Center and NaN for
 * everything else. The list lives in a registered property whose default is a fresh empty list,
 * and MoveTo and Transform replace it with a new list instead of editing it in place. Construction
 * adds a visible Length item after the base Name item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Catel.Data;
using ElveDex.Common;

namespace ElveDex.Imaging.Models
{
    [Serializable]
    public class PolylineMeasurementModel : MeasurementModelBase
    {
        public PolylineMeasurementModel()
        {
            InitializeInfoVisibility();
        }

        public PolylineMeasurementModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            InitializeInfoVisibility();
        }

        public List<Point> Points
        {
            get { return GetValue<List<Point>>(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public static readonly PropertyData PointsProperty = ModelBase.RegisterProperty(
            "Points", typeof(List<Point>), () => new List<Point>());

        public override double Distance
        {
            get { return double.NaN; }
        }

        public override double Width
        {
            get { return double.NaN; }
        }

        public override double Height
        {
            get { return double.NaN; }
        }

        public override double Area
        {
            get { return double.NaN; }
        }

        public override double Perimeter
        {
            get { return double.NaN; }
        }

        public override double Angle
        {
            get { return double.NaN; }
        }

        public override double Radius
        {
            get { return double.NaN; }
        }

        public override double Length
        {
            get
            {
                // With zero or one point there is no segment, so the length is zero.
                if (Points.Count < 2)
                {
                    return 0;
                }

                // Sums the straight distances between consecutive points: (0,0), (3,4), (3,10)
                // gives 5 + 6 = 11. No segment joins the last point back to the first.
                double length = 0;
                var p1 = Points[0];
                foreach (var p2 in Points.Skip(1))
                {
                    var dx = p2.X - p1.X;
                    var dy = p2.Y - p1.Y;
                    length += Math.Sqrt(dx*dx + dy*dy);
                    p1 = p2;
                }

                return length;
            }
        }

        public override Point Center
        {
            get { return MathHelper.GetCenter(Points); }
        }

        public override void MoveTo(Point p)
        {
            var leftTop = GetLeftTop();
            Points = new List<Point>(Points.Select(point => MovePointTo(point, leftTop, p)));
        }

        /// <summary>
        /// Enumerable.Min throws InvalidOperationException on an empty list, so this and MoveTo
        /// fail for a polyline with no points.
        /// </summary>
        public override Point GetLeftTop()
        {
            return new Point(Points.Min(p => p.X), Points.Min(p => p.Y));
        }

        public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
        {
            // True when any vertex lies inside the polygon; the segments between vertices are not
            // tested.
            return Points.Where(point => MathHelper.IsPointInPolygon(polygon, point)).Any();
        }

        public override void Transform(Matrix m)
        {
            // ToArray copies the points so the matrix can transform them in place; a new list is
            // then assigned through the setter.
            var primitivePoints = Points.ToArray();
            m.Transform(primitivePoints);
            Points = new List<Point>(primitivePoints);
        }

        private void InitializeInfoVisibility()
        {
            InfoVisibility.Add(InfoItemType.Length, new InfoVisisbilityItem(true, InfoItemType.Length));
        }
    }
}
