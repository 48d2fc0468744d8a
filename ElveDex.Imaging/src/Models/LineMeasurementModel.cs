/*
 * Models a measured straight segment between two end points: only Length and Center are computed
 * from them, and every other measured quantity reads as NaN. MoveTo, Transform and
 * BelongsToPolygon each work on the same two-point array. Construction adds a visible Length info
 * item after the base constructor has added Name, on both the ordinary and the deserialization
 * path.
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
    public class LineMeasurementModel : MeasurementModelBase
    {
        public LineMeasurementModel()
        {
            InitializeInfoVisibility();
        }

        public LineMeasurementModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            InitializeInfoVisibility();
        }

        public Point Point1
        {
            get { return GetValue<Point>(Point1Property); }
            set { SetValue(Point1Property, value); }
        }

        /// <summary>
        /// The change callback raises a notification on every change of this end point; Length and
        /// Center are computed from the points and are not registered properties themselves.
        /// </summary>
        public static readonly PropertyData Point1Property = ModelBase.RegisterProperty(
            "Point1", typeof (Point), null, (sender, e) => ((LineMeasurementModel) sender).OnPoint1Changed());

        public Point Point2
        {
            get { return GetValue<Point>(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        public static readonly PropertyData Point2Property = ModelBase.RegisterProperty(
            "Point2", typeof (Point), null, (sender, e) => ((LineMeasurementModel) sender).OnPoint2Changed());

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
            get { return MathHelper.GetLineLength(Point1, Point2); }
        }

        public override Point Center
        {
            get { return MathHelper.GetLineCenter(Point1, Point2); }
        }

        private void OnPoint1Changed()
        {
            RaisePropertyChanged(this, string.Empty);
        }

        private void OnPoint2Changed()
        {
            RaisePropertyChanged(this, string.Empty);
        }

        /// <summary>
        /// Shifts both points by one offset so the left-top corner lands on p, keeping the
        /// segment's length and direction. Example: Point1 (4,6), Point2 (10,2), p (0,0) gives
        /// left-top (4,2), then Point1 (0,4) and Point2 (6,0).
        /// </summary>
        public override void MoveTo(Point p)
        {
            var leftTop = GetLeftTop();
            Point1 = MovePointTo(Point1, leftTop, p);
            Point2 = MovePointTo(Point2, leftTop, p);
        }

        /// <summary>
        /// Minimum X and minimum Y are taken separately, so the corner need not be either end
        /// point, as with (4,2) above.
        /// </summary>
        public override Point GetLeftTop()
        {
            var points = new[] { Point1, Point2 };
            return new Point(points.Min(p => p.X), points.Min(p => p.Y));
        }

        /// <summary>
        /// Only the two end points are tested; one inside the polygon is enough.
        /// </summary>
        public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
        {
            var primitivePoints = new[] {Point1, Point2};
            return primitivePoints.Where(point => MathHelper.IsPointInPolygon(polygon, point)).Any();
        }

        /// <summary>
        /// Matrix.Transform rewrites the array in place, so the results are read back and assigned
        /// through the setters, which raises the change notifications.
        /// </summary>
        public override void Transform(Matrix m)
        {
            var primitivePoints = new[] {Point1, Point2};
            m.Transform(primitivePoints);
            Point1 = primitivePoints[0];
            Point2 = primitivePoints[1];
        }

        private void InitializeInfoVisibility()
        {
            InfoVisibility.Add(InfoItemType.Length, new InfoVisisbilityItem(true, InfoItemType.Length));
        }
    }
}
