/*
 * Models a circle measurement from two points treated as the ends of a diameter. Radius is half of
 * MathHelper.GetLineLength(Point1, Point2), Center is MathHelper.GetLineCenter of the same points,
 * and Area and Perimeter are built from Radius each time they are read. Only the two points are
 * stored, and a change to either one raises a notification so that views read the computed values
 * again. MoveTo and Transform rewrite both points, and BelongsToPolygon tests the circle derived
 * from them.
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
    public class CircleDMeasurementModel : MeasurementModelBase
    {
        public CircleDMeasurementModel()
            : base()
        {
            // Both constructors register the same Area, Perimeter and Radius display entries, so
            // an instance restored through the serialization constructor shows the same info items
            // as a new one.
            InitializeInfoVisibility();
        }

        public CircleDMeasurementModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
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
            (sender, e) => { ((CircleDMeasurementModel)sender).OnPoint1Changed(); });

        public Point Point2
        {
            get { return GetValue<Point>(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        public static readonly PropertyData Point2Property = RegisterProperty(
            "Point2",
            typeof(Point),
            (Object)null,
            (sender, e) => { ((CircleDMeasurementModel)sender).OnPoint2Changed(); });

        /// <summary>
        /// Distance, Width, Height, Angle and Length report NaN; this shape computes only Area,
        /// Perimeter, Radius and Center.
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
            // Example: if the points are 10 units apart, Radius is 5, Area is 25π ≈ 78.54 and
            // Perimeter is 10π ≈ 31.42.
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
                return MathHelper.GetLineLength(Point1, Point2) / 2.0;
            }
        }

        public override double Length
        {
            get { return Double.NaN; }
        }

        public override Point Center
        {
            get
            {
                return MathHelper.GetLineCenter(Point1, Point2);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Radius, Center, Area and Perimeter have no stored value or callback of their own, so
        /// this notification after a point change is how listeners learn that they changed.
        /// </summary>
        private void OnPoint1Changed()
        {
            RaisePropertyChanged(this, String.Empty);
        }

        private void OnPoint2Changed()
        {
            RaisePropertyChanged(this, String.Empty);
        }

        public override void MoveTo(Point p)
        {
            // The corner is read once, before either point moves; reading it again after Point1
            // changes would give Point2 a different reference and distort the circle.
            Point leftTop = GetLeftTop();
            Point1 = MovePointTo(Point1, leftTop, p);
            Point2 = MovePointTo(Point2, leftTop, p);
        }

        public override Point GetLeftTop()
        {
            // X and Y minima are taken separately, so the result may be neither point: Point1
            // (10,40) and Point2 (30,20) give (10,20).
            Point[] pts = new Point[2] { Point1, Point2 };
            return new Point(pts.Min((p) => p.X),
                             pts.Min((p) => p.Y));
        }

        public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
        {
            Point center = Center;
            double radiusX = Radius;
            double radiusY = Radius;
            return MathHelper.IsPolygonIntersectsEllipse(polygon, center, radiusX, radiusY);
        }

        public override void Transform(Matrix m)
        {
            Point[] pts = new Point[] { Point1, Point2 };
            // Matrix.Transform on an array rewrites its elements in place, so the copies are
            // written back through the setters, and those setters raise the change notifications.
            m.Transform(pts);
            Point1 = pts[0];
            Point2 = pts[1];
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
