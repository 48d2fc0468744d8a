using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ElveDex.Common
{
    /// <summary>
    /// Plane geometry for the measurement figures, frames and rulers. Angles are in radians,
    /// measured as atan2 in the coordinate system given, so with the y axis pointing down a
    /// positive angle turns clockwise on screen.
    /// </summary>
    public static class MathHelper
    {
        /// <summary>
        /// Absolute tolerance of <see cref="ApproximateEqual"/>.
        /// </summary>
        private const double Tolerance = 1e-10;

        public static bool ApproximateEqual(double value1, double value2)
        {
            return Math.Abs(value1 - value2) < Tolerance;
        }

        /// <summary>
        /// Clamps the point into the rectangle.
        /// </summary>
        public static Point GetInnerPoint(Rect rect, Point point)
        {
            return new Point(GetInnerX(rect, point.X), GetInnerY(rect, point.Y));
        }

        public static double GetInnerX(Rect rect, double x)
        {
            return Math.Max(rect.Left, Math.Min(rect.Right, x));
        }

        public static double GetInnerY(Rect rect, double y)
        {
            return Math.Max(rect.Top, Math.Min(rect.Bottom, y));
        }

        /// <summary>
        /// Even-odd ray casting over the polygon's points; the last point joins the first.
        /// </summary>
        public static bool IsPointInPolygon(Polygon polygon, Point point)
        {
            var points = polygon.Points;
            var inside = false;
            for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
            {
                var a = points[i];
                var b = points[j];
                if ((a.Y > point.Y) != (b.Y > point.Y)
                    && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
            }

            return inside;
        }

        /// <summary>
        /// True when the areas share a point: the ellipse centre lies in the polygon, or an edge of
        /// the polygon reaches into the ellipse (which also covers a polygon lying inside it).
        /// </summary>
        public static bool IsPolygonIntersectsEllipse(Polygon polygon, Point center, double radiusX, double radiusY)
        {
            var points = polygon.Points;
            if (points.Count == 0)
            {
                return false;
            }

            if (IsPointInPolygon(polygon, center))
            {
                return true;
            }

            if (radiusX <= 0 || radiusY <= 0)
            {
                return false;
            }

            // Scaling by the radii turns the ellipse into the unit circle around the origin.
            Func<Point, Vector> toUnit = p => new Vector((p.X - center.X) / radiusX, (p.Y - center.Y) / radiusY);
            for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
            {
                var a = toUnit(points[j]);
                var d = toUnit(points[i]) - a;
                var t = d.LengthSquared > 0 ? Math.Max(0, Math.Min(1, -(a * d) / d.LengthSquared)) : 0;
                if ((a + t * d).LengthSquared <= 1)
                {
                    return true;
                }
            }

            return false;
        }

        public static double GetLineLength(Point point1, Point point2)
        {
            return (point2 - point1).Length;
        }

        public static Point GetLineCenter(Point point1, Point point2)
        {
            return new Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);
        }

        /// <summary>
        /// The mean of the points; no points give (0, 0).
        /// </summary>
        public static Point GetCenter(IEnumerable<Point> points)
        {
            var list = points.ToList();
            if (list.Count == 0)
            {
                return new Point();
            }

            return new Point(list.Average(p => p.X), list.Average(p => p.Y));
        }

        /// <summary>
        /// Circumradius abc / 4S; points on one line give positive infinity.
        /// </summary>
        public static double GetRadiusOfTriangleOuterCircle(Point point1, Point point2, Point point3)
        {
            var doubleArea = Math.Abs(Vector.CrossProduct(point2 - point1, point3 - point1));
            if (doubleArea == 0)
            {
                return double.PositiveInfinity;
            }

            var a = GetLineLength(point2, point3);
            var b = GetLineLength(point1, point3);
            var c = GetLineLength(point1, point2);
            return a * b * c / (2 * doubleArea);
        }

        /// <summary>
        /// Circumcentre; points on one line give infinite or NaN coordinates.
        /// </summary>
        public static Point GetCenterOfTriangleOuterCircle(Point point1, Point point2, Point point3)
        {
            var d = 2 * (point1.X * (point2.Y - point3.Y) + point2.X * (point3.Y - point1.Y) + point3.X * (point1.Y - point2.Y));
            var s1 = point1.X * point1.X + point1.Y * point1.Y;
            var s2 = point2.X * point2.X + point2.Y * point2.Y;
            var s3 = point3.X * point3.X + point3.Y * point3.Y;
            var x = (s1 * (point2.Y - point3.Y) + s2 * (point3.Y - point1.Y) + s3 * (point1.Y - point2.Y)) / d;
            var y = (s1 * (point3.X - point2.X) + s2 * (point1.X - point3.X) + s3 * (point2.X - point1.X)) / d;
            return new Point(x, y);
        }

        /// <summary>
        /// Direction of the line from point1 to point2 against the x axis, in radians (-π..π).
        /// </summary>
        public static double CalcAngleBetweenLineAndOx(Point point1, Point point2)
        {
            return Math.Atan2(point2.Y - point1.Y, point2.X - point1.X);
        }

        /// <summary>
        /// Corners clockwise on screen from the top left.
        /// </summary>
        public static Polygon RectToPolygon(System.Drawing.Rectangle rect)
        {
            return new Polygon
            {
                Points = new PointCollection(RectToPoints(new Rect(rect.X, rect.Y, rect.Width, rect.Height)))
            };
        }

        /// <summary>
        /// Corners clockwise on screen from the top left.
        /// </summary>
        public static Point[] RectToPoints(Rect rect)
        {
            return new[] { rect.TopLeft, rect.TopRight, rect.BottomRight, rect.BottomLeft };
        }

        /// <summary>
        /// The line point1–point2 shifted at right angles to itself until it passes through point3.
        /// When point1 and point2 coincide, the shift is from point1 to point3.
        /// </summary>
        public static Point[] GetParallelLine(Point point1, Point point2, Point point3)
        {
            var direction = point2 - point1;
            var offset = point3 - point1;
            if (direction.LengthSquared > 0)
            {
                offset -= direction * ((offset * direction) / direction.LengthSquared);
            }

            return new[] { point1 + offset, point2 + offset };
        }

        /// <summary>
        /// Crossing of the infinite lines through point1–point2 and point3–point4; null when they
        /// are parallel.
        /// </summary>
        public static Point? GetIntersectionPointOfTwoLines(Point point1, Point point2, Point point3, Point point4)
        {
            var d1 = point2 - point1;
            var d2 = point4 - point3;
            var denominator = Vector.CrossProduct(d1, d2);
            if (ApproximateEqual(denominator, 0))
            {
                return null;
            }

            var t = Vector.CrossProduct(point3 - point1, d2) / denominator;
            return point1 + t * d1;
        }
    }
}
