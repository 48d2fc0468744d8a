/*
 * Models a circle measurement defined by three points. Radius and Center come from MathHelper's
 * triangle outer-circle helpers applied to Point1, Point2 and Point3, and Area and Perimeter are
 * built from Radius each time they are read. Only the three points are stored, and each point's
 * change callback raises a notification so that views read the computed values again. MoveTo and
 * Transform update all three points, and BelongsToPolygon tests the derived circle against a
 * polygon.
 */
using System;
using System.Windows;
using Catel.Data;
using ElveDex.Common;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Linq;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging.Models
{
    [Serializable]
    public class CircleTMeasurementModel : MeasurementModelBase
    {
        public CircleTMeasurementModel()
            : base()
        {
            // The deserialization constructor makes the same call, so a restored instance shows
            // the same Area, Perimeter and Radius info entries as a new one.
            InitializeInfoVisibility();
        }

        public CircleTMeasurementModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
        {
            InitializeInfoVisibility();
        }

        #region Properties
        public Point Point1
        {
            get { return GetValue<Point>(Point1Property); }
            set { SetValue(Point1Property, value); }
        }

        public static readonly PropertyData Point1Property = RegisterProperty(
            "Point1",
            typeof(Point),
            (Object)null,
            (sender, e) => { ((CircleTMeasurementModel)sender).OnPoint1Changed(); });

        public Point Point2
        {
            get { return GetValue<Point>(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        public static readonly PropertyData Point2Property = RegisterProperty(
            "Point2",
            typeof(Point),
            (Object)null,
            (sender, e) => { ((CircleTMeasurementModel)sender).OnPoint2Changed(); });

        public Point Point3
        {
            get { return GetValue<Point>(Point3Property); }
            set { SetValue(Point3Property, value); }
        }

        public static readonly PropertyData Point3Property = RegisterProperty(
            "Point3",
            typeof(Point),
            (Object)null,
            (sender, e) => { ((CircleTMeasurementModel)sender).OnPoint3Changed(); });

        /// <summary>
        /// Distance, Width, Height, Angle and Length report NaN; only Area, Perimeter, Radius and
        /// Center are computed for this shape.
        /// </summary>
        public override double Distance
        {
            get { return Double.NaN; }
        }

        public override double Width
        {
            get { return Double.NaN; }
        }

        public override double Height
        {
            get { return Double.NaN; }
        }

        public override double Area
        {
            // Each read recomputes Radius from the three points. For a radius of 3, Area is 9π ≈
            // 28.27 and Perimeter is 6π ≈ 18.85.
            get { return Math.PI * Radius * Radius; }
        }

        public override double Perimeter
        {
            get { return Math.PI * 2 * Radius; }
        }

        public override double Angle
        {
            get { return Double.NaN; }
        }

        public override double Radius
        {
            get
            {
                return MathHelper.GetRadiusOfTriangleOuterCircle(Point1, Point2, Point3);
            }
        }

        public override Point Center
        {
            get
            {
                return MathHelper.GetCenterOfTriangleOuterCircle(Point1, Point2, Point3);
            }
        }

        public override double Length
        {
            get { return Double.NaN; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The computed values have no stored state or callbacks of their own, so these point
        /// callbacks are the only source of change notifications for them.
        /// </summary>
        private void OnPoint1Changed()
        {
            RaisePropertyChanged(this, String.Empty);
        }

        private void OnPoint2Changed()
        {
            RaisePropertyChanged(this, String.Empty);
        }
        private void OnPoint3Changed()
        {
            RaisePropertyChanged(this, String.Empty);
        }

 
        public override void MoveTo(Point p)
        {
            // The corner is captured before any point moves, so all three points are shifted
            // against the same reference and keep their relative positions.
            Point leftTop = GetLeftTop();
            Point1 = MovePointTo(Point1, leftTop, p);
            Point2 = MovePointTo(Point2, leftTop, p);
            Point3 = MovePointTo(Point3, leftTop, p);
        }

        public override Point GetLeftTop()
        {
            // Example: (5,8), (2,12) and (9,3) give (2,3), which is not one of the points.
            Point[] pts = new Point[3] { Point1, Point2, Point3 };
            return new Point(pts.Min((p) => p.X),
                             pts.Min((p) => p.Y));
        }

        public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
        {
            Point center = Center;
            // The circle is passed as an ellipse whose two radii are equal.
            double radiusX = Radius;
            double radiusY = Radius;
            return MathHelper.IsPolygonIntersectsEllipse(polygon, center, radiusX, radiusY);
  
        }

        public override void Transform(Matrix m)
        {
            // The array is transformed in place and written back one point at a time. Each
            // assignment raises its own notification, so a listener can see a state in which only
            // some of the points have been transformed.
            Point[] pts = new Point[] { Point1, Point2, Point3 };
            m.Transform(pts);
            Point1 = pts[0];
            Point2 = pts[1];
            Point3 = pts[2];
        }
        private void InitializeInfoVisibility()
        {
            InfoVisibility.Add(InfoItemType.Area, new InfoVisisbilityItem(true, InfoItemType.Area));
            InfoVisibility.Add(InfoItemType.Perimeter, new InfoVisisbilityItem(true, InfoItemType.Perimeter));
            InfoVisibility.Add(InfoItemType.Radius, new InfoVisisbilityItem(true, InfoItemType.Radius));
        }
        #endregion
    }

}
