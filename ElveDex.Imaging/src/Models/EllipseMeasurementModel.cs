/*
 * Measures an axis-aligned ellipse defined by two opposite corners of its bounding box, Point1 and
 * Point2, which may be given in either order. Width, height, area, perimeter and center are
 * computed on each read from those corners, while distance, angle, radius and length return NaN.
 * Both constructors register Area, Height, Perimeter and Width as visible info items. Moving,
 * hit-testing and transforming all work on the two corner points.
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
    public class EllipseMeasurementModel : MeasurementModelBase
    {
        #region Properties

        public static readonly PropertyData Point1Property = RegisterProperty("Point1", typeof (Point), null, (sender, e) =>
        {
            ((EllipseMeasurementModel)sender).OnPoint1Changed();
        });

        public static readonly PropertyData Point2Property = RegisterProperty("Point2", typeof(Point), null, (sender, e) =>
        {
            ((EllipseMeasurementModel)sender).OnPoint2Changed();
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
        #endregion   
        
        #region Constructors

        public EllipseMeasurementModel()
        {
            InitializeInfoVisibility();
        }

        public EllipseMeasurementModel(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
            InitializeInfoVisibility();
        }

        #endregion   

        #region Public Methods

        public override double Distance
        {
            get
            {
                return Double.NaN;
            }
        }

        public override double Width
        {
            get
            {
                // Abs makes the corner order irrelevant: corners (10, 50) and (30, 20) give Width
                // 20 and Height 30.
                return Math.Abs(Point2.X - Point1.X);
            }
        }

        public override double Height
        {
            get
            {
                return Math.Abs(Point2.Y - Point1.Y);
            }
        }

        public override double Area
        {
            get
            {
                // This is π·a·b with semi-axes a = Width/2 and b = Height/2; Width 4 and Height 2
                // give 2π ≈ 6.28.
                return Math.PI * Width * Height/ 4 ;
            }
        }

        public override double Perimeter
        {
            get
            {
                // Uses Ramanujan's second approximation, with a the larger and b the smaller
                // semi-axis. For Width 4 and Height 2: a = 2, b = 1, h = 1/9, result ≈ 9.688. A
                // circle gives h = 0 and exactly π times the diameter. With both sizes 0, h is 0/0
                // and the result is NaN.
                var a = (Width>Height ? Width : Height )/ 2;
                var b = (Height > Width ? Width : Height) / 2;
                var h = Math.Pow((a - b), 2) / Math.Pow((a + b), 2);
                return Math.PI * (a + b) * (1 + (3 * h) / (10 + (Math.Sqrt(4 - 3 * h))));
            }
        }

        public override double Angle
        {
            get
            {
                return Double.NaN;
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
                return new Point((Point1.X + Point2.X)/2, (Point1.Y + Point2.Y)/2);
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

        public override void MoveTo(Point p)
        {
            // The left-top corner is read once, before either point changes, so both points are
            // moved against the same original corner. Recomputing it after Point1 moves would give
            // Point2 a different reference.
            var lt = GetLeftTop();
            Point1 = MovePointTo(Point1, lt, p);
            Point2 = MovePointTo(Point2, lt, p);
        }

        public override Point GetLeftTop()
        {
            var allPoints = new[] { Point1, Point2 };
            return new Point(allPoints.Min(p => p.X), allPoints.Min(p => p.Y));
        }


        public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
        {
            var center = new Point((Point2.X + Point1.X) * 0.5, (Point2.Y + Point1.Y) * 0.5);
            double xRadius = Width * 0.5;
            double yRadius = Height * 0.5;
            // The ellipse is tested with its axes along x and y; intersectionParams is not used.
            return MathHelper.IsPolygonIntersectsEllipse(polygon, center, xRadius, yRadius);
        }

        public override void Transform(Matrix m)
        {
            var points = new[] { Point1, Point2 };
            // Matrix.Transform(Point[]) rewrites the array in place, so the new corners are read
            // back from it. Width and Height are re-derived from the new corners. For example, a
            // quarter turn mapping (0, 0), (4, 2) to (0, 0), (−2, 4) swaps them to 2 and 4.
            m.Transform(points);
            Point1 = points[0];
            Point2 = points[1];
        }
        #endregion
        #region Methods

        private void InitializeInfoVisibility()
        {
            InfoVisibility.Add(InfoItemType.Area, new InfoVisisbilityItem(true, InfoItemType.Area));
            InfoVisibility.Add(InfoItemType.Height, new InfoVisisbilityItem(true, InfoItemType.Height));
            InfoVisibility.Add(InfoItemType.Perimeter, new InfoVisisbilityItem(true, InfoItemType.Perimeter));
            InfoVisibility.Add(InfoItemType.Width, new InfoVisisbilityItem(true, InfoItemType.Width));
        }
        #endregion      
    }
}
