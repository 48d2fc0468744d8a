/*
 * Models a closed polygon held as an ordered list of vertices, with the last vertex joined back to
 * the first. Area and Perimeter are computed from that list on each read, and other values report
 * NaN. Moving and transforming replace the list with a new one instead of editing it.
 */
using System;
using System.Collections.Generic;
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
	public class PolygonMeasurementModel : MeasurementModelBase
	{
		#region Properties
		public static readonly PropertyData PointsProperty = RegisterProperty("Points", typeof(List<Point>), () => new List<Point>());

		public List<Point> Points
		{
			get { return GetValue<List<Point>>(PointsProperty); }
			set { SetValue(PointsProperty, value); }
		}

		public override double Distance => double.NaN;

		public override double Width => double.NaN;

		public override double Height => double.NaN;

		public override double Area
		{
			get
			{
				var count = Points.Count;
				if (count < 2)
					return 0;
				double area = 0;
				// This is a shoelace sum with wraparound: each vertex's X times the Y of its
				// previous neighbor minus the Y of its next. The square (0,0),(2,0),(2,2),(0,2)
				// sums to -8, and Abs(-8/2) gives 4, so the winding direction does not matter.
				for (var i = 0; i < count; i++)
				{
					if (i == 0)
					{
						area += Points[i].X*(Points[count - 1].Y - Points[i + 1].Y);
					}
					else
						if (i == count - 1)
						{
							area += Points[i].X*(Points[i - 1].Y - Points[0].Y);
						}
						else
						{
							area += Points[i].X*(Points[i - 1].Y - Points[i + 1].Y);
						}
				}
				return Math.Abs(area/2);
			}
		}

		public override double Perimeter
		{
			get
			{
				// Fewer than two points give 0, and two points count their segment twice, out and
				// back.
				if (Points.Count < 2)
					return 0;
				double perimeter = 0;
				Point prevPoint = Points[0];
				foreach (var p in Points.Skip(1))
				{
					perimeter += MathHelper.GetLineLength(p, prevPoint);
					prevPoint = p;
				}
				// This adds the closing edge from the last vertex to the first: (0,0),(3,0),(3,4)
				// gives 3 + 4 + 5 = 12.
				perimeter += MathHelper.GetLineLength(Points[0], Points[Points.Count - 1]);
				return perimeter;
			}
		}

		public override double Angle => double.NaN;

		public override double Radius => double.NaN;

		public override double Length => double.NaN;

		public override Point Center => MathHelper.GetCenter(Points);

		#endregion

		public override void MoveTo(Point p)
		{
			var leftTop = GetLeftTop();
			// A new list goes through the setter, because editing the old one in place would
			// bypass SetValue.
			Points = new List<Point>(Points.Select(point => MovePointTo(point, leftTop, p)));
		}

		public override Point GetLeftTop()
		{
			// Min throws InvalidOperationException on an empty list, so MoveTo needs at least one
			// point.
			return new Point(Points.Min(p => p.X), Points.Min(p => p.Y));
		}

		public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
		{
			var ret = Points.Where(point => MathHelper.IsPointInPolygon(polygon, point)).Any();
			return ret;
		}

		public override void Transform(System.Windows.Media.Matrix m)
		{
			var points = Points.ToArray();
			m.Transform(points);
			Points = new List<Point>(points);
		}

		public PolygonMeasurementModel()
		{
			InitializeInfoVisibility();
		}

		public PolygonMeasurementModel(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			InitializeInfoVisibility();
		}

		private void InitializeInfoVisibility()
		{
			InfoVisibility.Add(InfoItemType.Area, new InfoVisisbilityItem(true, InfoItemType.Area));
			InfoVisibility.Add(InfoItemType.Perimeter, new InfoVisisbilityItem(true, InfoItemType.Perimeter));
		}
	}
}
