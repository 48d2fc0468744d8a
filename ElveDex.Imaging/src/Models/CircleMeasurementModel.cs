/*
 * Models a circle from its center, Point1, and a point on its edge, Point2, with radius, area and
 * perimeter derived from the distance between them. Setting either point raises a whole-object
 * change notice, and values that do not apply report NaN. Both constructors add the Area,
 * Perimeter and Radius entries to InfoVisibility.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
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
	public class CircleMeasurementModel : MeasurementModelBase
	{
		#region Properties
		public static readonly PropertyData Point1Property = RegisterProperty("Point1", typeof(Point), null, (sender, e) => ((CircleMeasurementModel)sender).OnPoint1Changed());

		public Point Point1
		{
			get { return GetValue<Point>(Point1Property); }
			set { SetValue(Point1Property, value); }
		}

		public static readonly PropertyData Point2Property = RegisterProperty("Point2", typeof (Point), null, (sender, e) => ((CircleMeasurementModel)sender).OnPoint2Changed());

		public Point Point2
		{
			get { return GetValue<Point>(Point2Property); }
			set { SetValue(Point2Property, value); }
		}

		public override double Distance => double.NaN;

		public override double Width => double.NaN;

		public override double Height => double.NaN;

		/// <summary>
		/// With a Radius of 10, Area is about 314.16 and Perimeter about 62.83.
		/// </summary>
		public override double Area => Math.PI * Radius * Radius;

		public override double Perimeter => Math.PI * 2 * Radius;

		public override double Angle => double.NaN;

		/// <summary>
		/// Radius is recomputed on every read, so moving or transforming Point2 changes the
		/// circle's size.
		/// </summary>
		public override double Radius => MathHelper.GetLineLength(Point1, Point2);

		public override double Length => double.NaN;

		public override Point Center => Point1;

		#endregion
		
		private void OnPoint1Changed()
		{
			RaisePropertyChanged(this, string.Empty);
		}

		private void OnPoint2Changed()
		{
			RaisePropertyChanged(this, string.Empty);
		}

		public override void MoveTo(Point p)
		{
			var leftTop = GetLeftTop();
			Point1 = MovePointTo(Point1, leftTop, p);
			Point2 = MovePointTo(Point2, leftTop, p);
		}

		/// <summary>
		/// Only the two points are used, not the circle's extent: center (10,10) and edge (13,14)
		/// give (10,10).
		/// </summary>
		public override Point GetLeftTop()
		{
			var points = new[] { Point1, Point2 };
			return new Point(points.Min(p => p.X), points.Min(p => p.Y));
		}

		public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
		{
			var point = Point1;
			var width = Radius;
			var height = Radius;
			// The radius is passed for both axes, so the ellipse test checks a circle around
			// Point1.
			return MathHelper.IsPolygonIntersectsEllipse(polygon, point, width, height);
		}

		public override void Transform(System.Windows.Media.Matrix m)
		{
			var points = new[] { Point1, Point2 };
			// A non-uniform scale moves Point2 by its own factors, so the resulting radius depends
			// on the direction of the edge point from the center.
			m.Transform(points);
			Point1 = points[0];
			Point2 = points[1];
		}

		public CircleMeasurementModel()
		{
			InitializeInfoVisibility();
		}

		public CircleMeasurementModel(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			InitializeInfoVisibility();
		}

		private void InitializeInfoVisibility()
		{
			InfoVisibility.Add(InfoItemType.Area, new InfoVisisbilityItem(true, InfoItemType.Area));
			InfoVisibility.Add(InfoItemType.Perimeter, new InfoVisisbilityItem(true, InfoItemType.Perimeter));
			InfoVisibility.Add(InfoItemType.Radius, new InfoVisisbilityItem(true, InfoItemType.Radius));
		}
	}
}
