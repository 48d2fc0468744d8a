/*
 * Models an axis-aligned rectangle given by two opposite corners in either order, deriving width,
 * height, area, perimeter and center from them and reporting NaN for the other quantities.
 * Absolute differences keep the corner order from affecting the sizes. Corner changes raise
 * notifications through their registered callbacks, and construction adds visible Area, Height,
 * Perimeter and Width items after the base Name item.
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
    public class RectangleMeasurementModel : MeasurementModelBase
    {
        public RectangleMeasurementModel()
        {
            InitializeInfoVisibility();
        }

        public RectangleMeasurementModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            InitializeInfoVisibility();
        }

        public Point Point1
        {
            get { return GetValue<Point>(Point1Property); }
            set { SetValue(Point1Property, value); }
        }

        public static readonly PropertyData Point1Property = ModelBase.RegisterProperty(
            "Point1", typeof (Point), null, (sender, e) => ((RectangleMeasurementModel) sender).OnPoint1Changed());

        public Point Point2
        {
            get { return GetValue<Point>(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        public static readonly PropertyData Point2Property = ModelBase.RegisterProperty(
            "Point2", typeof (Point), null, (sender, e) => ((RectangleMeasurementModel) sender).OnPoint2Changed());

        public override double Distance
        {
            get { return double.NaN; }
        }

        public override double Width
        {
            // Example: Point1 (10,40), Point2 (4,10) give Width 6, Height 30, Area 180, Perimeter
            // 72 and Center (7,25).
            get { return Math.Abs(Point2.X - Point1.X); }
        }

        public override double Height
        {
            get { return Math.Abs(Point2.Y - Point1.Y); }
        }

        public override double Area
        {
            get { return Width*Height; }
        }

        public override double Perimeter
        {
            get { return (Height + Width)*2; }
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
            get { return double.NaN; }
        }

        public override Point Center
        {
            get { return new Point((Point1.X + Point2.X)/2, (Point1.Y + Point2.Y)/2); }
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
        /// With the corners above and p (0,0), the left-top is (4,10) and the corners become (6,30)
        /// and (0,0).
        /// </summary>
        public override void MoveTo(Point p)
        {
            var leftTop = GetLeftTop();
            Point1 = MovePointTo(Point1, leftTop, p);
            Point2 = MovePointTo(Point2, leftTop, p);
        }

        public override Point GetLeftTop()
        {
            var points = new[] { Point1, Point2 };
            return new Point(points.Min(p => p.X), points.Min(p => p.Y));
        }

        public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
        {
            // new Rect(Point1, Point2) accepts the corners in either order, and each point
            // RectToPoints produces from it is tested; one inside the polygon is enough.
            return MathHelper.RectToPoints(new Rect(Point1, Point2)).Where(point => MathHelper.IsPointInPolygon(polygon, point)).Any();
        }

        /// <summary>
        /// Only the two stored corners are transformed; Width, Height and the other values are then
        /// recomputed from the new corners as an axis-aligned box.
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
            InfoVisibility.Add(InfoItemType.Area, new InfoVisisbilityItem(true, InfoItemType.Area));
            InfoVisibility.Add(InfoItemType.Height, new InfoVisisbilityItem(true, InfoItemType.Height));
            InfoVisibility.Add(InfoItemType.Perimeter, new InfoVisisbilityItem(true, InfoItemType.Perimeter));
            InfoVisibility.Add(InfoItemType.Width, new InfoVisisbilityItem(true, InfoItemType.Width));
        }
    }
}
