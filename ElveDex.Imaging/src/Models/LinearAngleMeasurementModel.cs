/*
 * Measures the angle between two line segments, Point1–Point2 and Point3–Point4, stored as four
 * Catel-registered points whose change callbacks each raise a model notification. Only Angle and
 * Center are computed; the other measurement properties return NaN. Both constructors register
 * Angle as the only visible info item. Moving, hit-testing and transforming act on all four points
 * together, so the two segments move as one figure.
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
    public class LinearAngleMeasurementModel : MeasurementModelBase
    {
        #region Properties

        public static readonly PropertyData Point1Property = RegisterProperty("Point1", typeof (Point), null, (sender, e) =>
        {
            ((LinearAngleMeasurementModel)sender).OnPoint1Changed();
        });

        public static readonly PropertyData Point2Property = RegisterProperty("Point2", typeof(Point), null, (sender, e) =>
        {
            ((LinearAngleMeasurementModel)sender).OnPoint2Changed();
        });

        public static readonly PropertyData Point3Property = RegisterProperty("Point3", typeof(Point), null, (sender, e) =>
        {
            ((LinearAngleMeasurementModel)sender).OnPoint3Changed();
        });
        
        public static readonly PropertyData Point4Property = RegisterProperty("Point4", typeof(Point), null, (sender, e) =>
        {
            ((LinearAngleMeasurementModel)sender).OnPoint4Changed();
        });

        public Point Point1
        {
            get { return GetValue<Point>(Point1Property); }
            set { SetValue(Point1Property, value); }
        }

        public Point Point2
        {
            get { return GetValue<Point>(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        public Point Point3
        {
            get { return GetValue<Point>(Point3Property); }
            set { SetValue(Point3Property, value); }
        }

        public Point Point4
        {
            get { return GetValue<Point>(Point4Property); }
            set { SetValue(Point4Property, value); }
        }
        #endregion   
        
        #region Constructors

        public LinearAngleMeasurementModel()
        {
            InitializeInfoVisibility();
        }

        public LinearAngleMeasurementModel(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
            InitializeInfoVisibility();
        }

        #endregion   

        #region Public Methods
        public override double Width
        {
            get
            {
                return Double.NaN;
            }
        }

        public override double Height
        {
            get
            {
                return Double.NaN;
            }
        }

        public override double Area
        {
            get
            {
                return Double.NaN;
            }
        }

        public override double Perimeter
        {
            get
            {
                return Double.NaN;
            }
        }

        public override double Distance
        {
            get
            {
                return Double.NaN;
            }
        }

        public override double Angle
        {
            get
            {
                // Each direction vector runs from the second point of its pair to the first. The
                // angle is the arccos of the vectors' dot product over the product of their
                // lengths, in degrees from 0 to 180. With P1 (1, 0), P2 (0, 0), P3 (0, 1), P4 (0,
                // 0) the dot product is 0 and the result is 90. Point order matters: P1 (0, 0), P2
                // (1, 0), P3 (1, 1), P4 (0, 0) gives cos = −1/√2 and 135, while swapping P3 and P4
                // gives 45. A zero-length segment makes the ratio 0/0, and the result is NaN.
                var dx1 = Point1.X - Point2.X;
                var dy1 = Point1.Y - Point2.Y;
                var dx2 = Point3.X - Point4.X;
                var dy2 = Point3.Y - Point4.Y;
                var r1 = Math.Sqrt(dx1 * dx1 + dy1 * dy1);
                var r2 = Math.Sqrt(dx2 * dx2 + dy2 * dy2);
                return Math.Acos((dx1 * dx2 + dy1 * dy2) / (r1 * r2))*180/Math.PI;
            }
        }

        public override double Radius
        {
            get
            {
                return Double.NaN;
            }
        }

        public override double Length
        {
            get
            {
                return Double.NaN;
            }
        }

        public override Point Center
        {
            get
            {
                // The center is delegated to MathHelper.GetCenter over all four points, whichever
                // segment they belong to.
                return MathHelper.GetCenter(new List<Point> {Point1, Point2, Point3, Point4});
            }
        }
        
        private void OnPoint1Changed()
        {
            RaisePropertyChanged(this, "");
        }

        private void OnPoint2Changed()
        {
            RaisePropertyChanged(this, "");
        }

        private void OnPoint3Changed()
        {
            RaisePropertyChanged(this, "");
        }

        private void OnPoint4Changed()
        {
            RaisePropertyChanged(this, "");
        }

        public override void MoveTo(Point p)
        {
            // The reference corner, the minimum X and minimum Y over all four points, is captured
            // once before any point is reassigned, so every point is moved against the same
            // original corner.
            var lt = GetLeftTop();
            Point1 = MovePointTo(Point1, lt, p);
            Point2 = MovePointTo(Point2, lt, p);
            Point3 = MovePointTo(Point3, lt, p);
            Point4 = MovePointTo(Point4, lt, p);
        }

        public override Point GetLeftTop()
        {
            var allPoints = new[] { Point1, Point2, Point3, Point4 };
            return new Point(allPoints.Min(p => p.X), allPoints.Min(p => p.Y));
        }


        public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
        {
            var points = new[] { Point1, Point2, Point3, Point4 };
            // Returns true when at least one of the four endpoints lies inside the polygon. A
            // segment that crosses the polygon with neither end inside does not count, and
            // intersectionParams is not used.
            return points.Where(point => MathHelper.IsPointInPolygon(polygon, point)).Any();
        }
        
        public override void Transform(Matrix m)
        {
            var points = new [] {Point1, Point2, Point3, Point4};
            // The array is transformed in place and written back one point at a time. Rotations,
            // uniform scales and mirrors keep the computed Angle, because they preserve the angle
            // between vectors; a non-uniform scale can change it.
            m.Transform(points);
            Point1 = points[0];
            Point2 = points[1];
            Point3 = points[2];
            Point4 = points[3];
        }

        #endregion
        
        #region Methods

        private void InitializeInfoVisibility()
        {
            // Angle is the only item registered, since it is the only measurement apart from
            // Center that this model computes instead of returning NaN.
            InfoVisibility.Add(InfoItemType.Angle, new InfoVisisbilityItem(true, InfoItemType.Angle));
        }
        #endregion      
    }
}
