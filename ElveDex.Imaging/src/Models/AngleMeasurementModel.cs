/*
 * Models an angle measured from three points: Point2 is the vertex, and Point1 and Point3 end its
 * two arms. Each point setter triggers a whole-object change notice, so computed values are
 * re-read, while values that do not apply to an angle report NaN. Moving, transforming and polygon
 * tests all act on the three points together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Catel.Data;
using Microsoft.Win32;
using ElveDex.Common;
using ElveDex.Common.Enums;

namespace ElveDex.Imaging.Models
{
	[Serializable]
	public class AngleMeasurementModel : MeasurementModelBase
	{
		#region Properties
		public static readonly PropertyData Point1Property = RegisterProperty("Point1", typeof(Point), null, (sender, e) => ((AngleMeasurementModel)sender).OnPoint1Changed());

		public Point Point1
		{
			get { return GetValue<Point>(Point1Property); }
			set { SetValue(Point1Property, value); }
		}

		public static readonly PropertyData Point2Property = RegisterProperty("Point2", typeof(Point), null, (sender, e) => ((AngleMeasurementModel)sender).OnPoint2Changed());

		public Point Point2
		{
			get { return GetValue<Point>(Point2Property); }
			set { SetValue(Point2Property, value); }
		}

		public static readonly PropertyData Point3Property = RegisterProperty("Point3", typeof(Point), null, (sender, e) => ((AngleMeasurementModel)sender).OnPoint3Changed());

		public Point Point3
		{
			get { return GetValue<Point>(Point3Property); }
			set { SetValue(Point3Property, value); }
		}

		public override double Distance => double.NaN;

		public override double Width => double.NaN;

		public override double Height => double.NaN;

		public override double Area => double.NaN;

		public override double Perimeter => double.NaN;

		public override double Angle
		{
			get
			{
				var dx1 = Point1.X - Point2.X;
				var dy1 = Point1.Y - Point2.Y;
				var dx2 = Point3.X - Point2.X;
				var dy2 = Point3.Y - Point2.Y;

				var s1 = Math.Sqrt(dx1*dx1 + dy1*dy1);
				var s2 = Math.Sqrt(dx2*dx2 + dy2*dy2);

				// The cosine is the dot product of the arms divided by the product of their
				// lengths, and Acos gives 0..π radians, which are then scaled to degrees. Example:
				// (1,0), vertex (0,0), (0,1) gives a dot product of 0, so the angle is 90. An end
				// placed on the vertex makes this 0/0, giving NaN.
				return Math.Acos((dx1*dx2 + dy1*dy2)/(s1*s2))*180d/Math.PI;
			}
		}

		public override double Radius => double.NaN;

		public override double Length => double.NaN;

		public override Point Center => MathHelper.GetCenter(new List<Point> { Point1, Point2, Point3 });

		#endregion

		private void OnPoint1Changed()
		{
			// An empty name reports the whole object as changed, which also covers Angle and
			// Center, since they have no handlers of their own.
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

		public override void MoveTo(Point p)
		{
			// The corner is read once before any point moves, so all three points shift against
			// the same reference.
			var leftTop = GetLeftTop();
			Point1 = MovePointTo(Point1, leftTop, p);
			Point2 = MovePointTo(Point2, leftTop, p);
			Point3 = MovePointTo(Point3, leftTop, p);
		}

		public override Point GetLeftTop()
		{
			var points = new[] { Point1, Point2, Point3 };
			// Minima are taken per axis, so (5,1), (2,8) and (9,4) give (2,1), which is not one of
			// the points.
			return new Point(points.Min(p => p.X), points.Min(p => p.Y));
		}

		public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
		{
			var ret = new[] { Point1, Point2, Point3 }.Where(point => MathHelper.IsPointInPolygon(polygon, point)).Any();
			return ret;
		}

		public override void Transform(System.Windows.Media.Matrix m)
		{
			var points = new[] { Point1, Point2, Point3 };
			// The array is transformed in place, and writing it back through the setters stores
			// the results.
			m.Transform(points);
			Point1 = points[0];
			Point2 = points[1];
			Point3 = points[2];
		}

		public AngleMeasurementModel()
		{
			InitializeInfoVisibility();
		}

		public AngleMeasurementModel(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			InitializeInfoVisibility();
		}

		private void InitializeInfoVisibility()
		{
			InfoVisibility.Add(InfoItemType.Angle, new InfoVisisbilityItem(true, InfoItemType.Angle));
		}
	}
}
