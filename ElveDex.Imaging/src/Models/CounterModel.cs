/*
 * Models a single counting marker: one Point in image pixels, with a Size, an Index and a
 * CounterType shape. Every property setter raises a whole-object change notice. Because the marker
 * is one point, moving places it at the target, its left-top is the point itself, and transforms
 * and polygon tests act on that point alone.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Catel.Data;
using ElveDex.Common;

namespace ElveDex.Imaging.Models
{
	[Serializable]
	public class CounterModel : GraphicPrimitiveModelBase
	{
		public CounterModel()
		{
		}

		public CounterModel(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#region Properties
		public static readonly PropertyData PointProperty = RegisterProperty("Point", typeof(Point), null, (sender, e) => ((CounterModel)sender).OnPointChanged());
		/// <summary>
		/// Point in image pixels
		/// </summary>
		public Point Point
		{
			get { return GetValue<Point>(PointProperty); }
			set { SetValue(PointProperty, value); }
		}

		public static readonly PropertyData SizeProperty = RegisterProperty("Size", typeof(int), null, (sender, e) => ((CounterModel)sender).OnSizeChanged());
		/// <summary>
		/// Size in pixels for an element (default diameter for roundness)
		/// </summary>
		public int Size
		{
			get { return GetValue<int>(SizeProperty); }
			set { SetValue(SizeProperty, value); }
		}

		public static readonly PropertyData IndexProperty = RegisterProperty("Index", typeof(int), null, (sender, e) => ((CounterModel)sender).OnIndexChanged());
		/// <summary>
		/// The order of an element after a series of automatic manipulations.
		/// </summary>
		public int Index
		{
			get { return GetValue<int>(IndexProperty); }
			set { SetValue(IndexProperty, value); }
		}

		public static readonly PropertyData TypeProperty = RegisterProperty("Type", typeof(CounterType), null, (sender, e) => ((CounterModel)sender).OnTypeChanged());
		/// <summary>
		/// Represntation type of an element
		/// </summary>
		public CounterType Type
		{
			get { return GetValue<CounterType>(TypeProperty); }
			set { SetValue(TypeProperty, value); }
		}
		#endregion

		private void OnPointChanged()
		{
			// An empty name marks the whole object as changed instead of naming only Point.
			RaisePropertyChanged(this, string.Empty);
		}
		private void OnSizeChanged()
		{
			RaisePropertyChanged(this, string.Empty);
		}
		private void OnIndexChanged()
		{
			RaisePropertyChanged(this, string.Empty);
		}
		private void OnTypeChanged()
		{
			RaisePropertyChanged(this, string.Empty);
		}
		public override void MoveTo(Point p)
		{
			// The point is placed exactly at p, with no offset from a left-top corner.
			Point = p;
		}

		public override Point GetLeftTop()
		{
			return Point;
		}

		public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
		{
			// Only the point counts, so a marker whose drawn Size overlaps the polygon while its
			// point lies outside gives false.
			var ret = MathHelper.IsPointInPolygon(polygon, Point);
			return ret;
		}

		public override void Transform(System.Windows.Media.Matrix m)
		{
			// Only the position is transformed, and Size keeps its pixel value under scaling.
			Point = m.Transform(Point);
		}

		/// <summary>
		/// Explicit values keep each shape's number fixed if the members are reordered.
		/// </summary>
		public enum CounterType
		{
			Round = 0,
			Rectangular = 1,
			Diamond = 2
		}
	}
}
