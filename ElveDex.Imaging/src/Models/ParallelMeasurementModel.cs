/*
 * Models a pair of parallel lines: Point1 and Point2 give the first line and Point3 gives the
 * offset, while the second line's end points come from MathHelper.GetParallelLine on demand and
 * are never stored. Distance is the perpendicular distance from Point3 to the first line; the
 * other quantities read as NaN. Bounding corner, center and polygon tests use the first-line
 * points together with the derived second-line points, while MoveTo and Transform change only the
 * three stored points, so the second line follows them. Construction adds a visible Distance item
 * after the base Name item.
 */
using System;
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
    public class ParallelMeasurementModel : MeasurementModelBase
    {
        public ParallelMeasurementModel()
        {
            InitializeInfoVisibility();
        }

        public ParallelMeasurementModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            InitializeInfoVisibility();
        }

        public Point Point1
        {
            get { return GetValue<Point>(Point1Property); }
            set { SetValue(Point1Property, value); }
        }

        public static readonly PropertyData Point1Property = ModelBase.RegisterProperty(
            "Point1", typeof (Point), null, (sender, e) => ((ParallelMeasurementModel) sender).OnPoint1Changed());

        public Point Point2
        {
            get { return GetValue<Point>(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        public static readonly PropertyData Point2Property = ModelBase.RegisterProperty(
            "Point2", typeof (Point), null, (sender, e) => ((ParallelMeasurementModel) sender).OnPoint2Changed());

        public Point Point3
        {
            get { return GetValue<Point>(Point3Property); }
            set { SetValue(Point3Property, value); }
        }

        public static readonly PropertyData Point3Property = ModelBase.RegisterProperty(
            "Point3", typeof (Point), null, (sender, e) => ((ParallelMeasurementModel) sender).OnPoint3Changed());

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

        public override double Distance
        {
            get
            {
                // a, b and c are the coefficients of the line ax + by + c = 0 through Point1 and
                // Point2, and the result is Point3's distance from it. Example: Point1 (0,0),
                // Point2 (4,0), Point3 (1,3) give a = 0, b = 4, c = 0 and |4*3|/4 = 3. If Point1
                // equals Point2, all three coefficients are zero and the result is NaN.
                var a = Point1.Y - Point2.Y;
                var b = Point2.X - Point1.X;
                var c = Point1.X*Point2.Y - Point2.X*Point1.Y;
                return Math.Abs((a*Point3.X + b*Point3.Y + c)/Math.Sqrt(a*a + b*b));
            }
        }

        public override double Radius
        {
            get { return double.NaN; }
        }

        public override double Length
        {
            get { return double.NaN; }
        }

        private void OnPoint1Changed()
        {
            RaisePropertyChanged(this, string.Empty);
        }

        private void OnPoint2Changed()
        {
            RaisePropertyChanged(this, string.Empty);
        }

        private void OnPoint3Changed()
        {
            RaisePropertyChanged(this, string.Empty);
        }

        private void OnPoint4Changed()
        {
            RaisePropertyChanged(this, string.Empty);
        }

        /// <summary>
        /// The offset comes from GetLeftTop, which uses the second line rather than Point3, and the
        /// same offset is added to all three stored points.
        /// </summary>
        public override void MoveTo(Point p)
        {
            var leftTop = GetLeftTop();
            Point1 = MovePointTo(Point1, leftTop, p);
            Point2 = MovePointTo(Point2, leftTop, p);
            Point3 = MovePointTo(Point3, leftTop, p);
        }

        public Point[] GetSecondLinePoints()
        {
            return MathHelper.GetParallelLine(Point1, Point2, Point3);
        }

        /// <summary>
        /// Point3 is not in this list; the corner comes from the four line end points only.
        /// </summary>
        public override Point GetLeftTop()
        {
            var line2 = GetSecondLinePoints();
            var points = new[] { Point1, Point2, line2[0], line2[1] };
            return new Point(points.Min(p => p.X), points.Min(p => p.Y));
        }

        /// <summary>
        /// Only the three stored points are transformed in place and written back through the
        /// setters; the second line is recomputed from them when next requested.
        /// </summary>
        public override void Transform(Matrix m)
        {
            var primitivePoints = new[] {Point1, Point2, Point3};
            m.Transform(primitivePoints);
            Point1 = primitivePoints[0];
            Point2 = primitivePoints[1];
            Point3 = primitivePoints[2];
        }

        public override Point Center
        {
            get
            {
                var line2 = GetSecondLinePoints();
                return MathHelper.GetCenter(new System.Collections.Generic.List<Point> { Point1, Point2, line2[0], line2[1] });
            }
        }

        /// <summary>
        /// Five points are tested, Point3 and the four line end points; one of them inside the
        /// polygon is enough.
        /// </summary>
        public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
        {
            var allPoints = new System.Collections.Generic.List<Point> { Point1, Point2, Point3 };
            allPoints.AddRange(GetSecondLinePoints());
            return allPoints.Where(point => MathHelper.IsPointInPolygon(polygon, point)).Any();
        }

        private void InitializeInfoVisibility()
        {
            InfoVisibility.Add(InfoItemType.Distance, new InfoVisisbilityItem(true, InfoItemType.Distance));
        }
    }
}
