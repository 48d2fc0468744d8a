/*
 * Implements a parallel-line measurement on the image editor: a drawing tool collects three
 * clicked points and a control renders and edits the resulting model. While the user clicks, the
 * tool previews the first line from the first two distinct points and, once a third exists, a
 * second line from MathHelper.GetParallelLine. When Complete appends a Commit after three distinct
 * fixed points, the tool builds a ParallelMeasurementModel and adds it through
 * AddGraphicPrimitive. The control then draws both lines scaled to the view, and offers handles
 * for each stored point and for moving the whole figure by message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Catel.Messaging;
using ElveDex.Common;
using ElveDex.Common.Functional;
using ElveDex.Common.Messages;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Tools;

namespace ElveDex.Imaging.Controls
{
	public class ParallelMeasurementControl : MeasurementControlBase<ParallelMeasurementModel>
	{
		#region ToolBase

		/// <summary>
		/// Points arrive newest-first, which is why both subscriptions reverse them to get click
		/// order before picking Point1 to Point3.
		/// </summary>
		private class EditorTool : ImageEditorToolBase
		{
			/// <summary>
			/// The cursor push and input activation here are undone by the returned disposable,
			/// after both subscriptions are disposed.
			/// </summary>
			public override IDisposable Attach(IImageEditorToolContext context)
			{
				var cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/DrawParallelLine.cur");
				context.PushCursor(cursor);
				context.IsToolInputSurfaceActive = true;
				// preview the lines while drawing
				var adornerSubscription = GetAdornerPoints<Path>(context, CreateAdorner, Complete, null)
					.Subscribe(data =>
					{
						// Model points stay in image coordinates, so only the preview copy is
						// multiplied by the context scale; with ScaleX 2 a click at X 40 draws at
						// 80.
						var adorner = data.Adorner;

						var scaleX = context.ScaleX;
						var scaleY = context.ScaleY;

						// distinct consecutive and scale
						Point[] points = data.Points.Select(x => x.Point).Reverse().DistinctUntilChanged().Select(point => new Point(point.X * scaleX, point.Y * scaleY)).ToArray(); // distinct; scale

						// draw lines
						if (points.Count() < 2)
							return;

						// Each line is its own figure, so the two segments are not joined into one
						// path.
						var pathFigures = new PathFigureCollection
						{
							CreatePathFigure(points[0], points[1]) //first linear
						};

						if (points.Count() >= 3)
						{
							// Only the first two entries of the returned array are used, as the
							// ends of the second previewed line.
							var parallelPoints = MathHelper.GetParallelLine(points[0], points[1], points[2]);
							pathFigures.Add(CreatePathFigure(parallelPoints[0], parallelPoints[1])); // parallel linear line
						}

						var pathGeometry = new PathGeometry
						{
							Figures = pathFigures
						};

						adorner.Data = pathGeometry;
						context.AdornerService.AddAdorner(adorner, 0, 0);
					});

				// Switch listens only to the newest inner sequence, and the filter passes only
				// lists whose newest entry is a Commit.
				var addItemSubscription = GetInputPoints(context, Complete, true)
					.Switch() // use last inner Observable instances
					.Where(x => !x.IsEmpty && x.Head.Type == PointType.Commit)
					.Subscribe(async data =>
					{
						// Reversed into click order, TakeWhile stops at the first Commit, and
						// DistinctUntilChanged drops only repeats of the previous point, so clicks
						// A, A, B, C give A, B, C.
						var points = data.Reverse()
							.TakeWhile(x => x.Type != PointType.Commit) // from first point to committed item
							.Select(x => x.Point)
							.DistinctUntilChanged()
							.ToArray(); // distinct

						// Fewer than three distinct points can happen when Return or Space
						// commits early; in that case no model is created and the commit is dropped.
						if (points.Count() >= 3)
						{
							// create parallel model
							var graphicPrimitiveModel = new ParallelMeasurementModel
							{
								UserId = context.GenerateId(typeof(ParallelMeasurementModel)),
								Color = context.StrokeColor,
								StrokeWidth = context.StrokeWidth,
								FontFamily = context.ItemsFontFamily, 
								FontSize = context.ItemsFontSize,
								Point1 = points[0],
								Point2 = points[1],
								Point3 = points[2]
							};

							await AddGraphicPrimitive(context, graphicPrimitiveModel, true);
						}
					});

				return Disposable.Create(() =>
				{
					adornerSubscription.Dispose();
					addItemSubscription.Dispose();

					context.IsToolInputSurfaceActive = false;
					context.PopCursor();
				});
			}

			private Path CreateAdorner(IImageEditorToolContext context)
			{
				return new Path
				{
					Stroke = new SolidColorBrush(context.StrokeColor),
					StrokeThickness = context.StrokeWidth
				};
			}

			/// <summary>
			/// Head is the newest entry, so TakeWhile counts back only to the latest Commit; fixed
			/// clicks A, B, B, C count three distinct points and get a Commit.
			/// </summary>
			private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list)
			{
				// A Commit is appended only once the third distinct point is fixed, and only when
				// the newest entry is Fixed, so a list already ending in Commit is returned unchanged.
				if (list.Count >= 3 && list.Head.Type == PointType.Fixed &&
					list.TakeWhile(x => x.Type != PointType.Commit).Select(x => x.Point).DistinctUntilChanged().Count() >= 3)
				{
					return list.Add(PointInfo.Commit());
				}

				return list;
			}
		}

		/// <summary>
		/// One shared tool instance; the state of each use lives in the subscriptions that Attach
		/// returns.
		/// </summary>
		public static readonly IImageEditorTool Tool = new EditorTool();
		#endregion

		#region Methods

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			if (Model != null)
			{
				// The second line comes from GetSecondLinePoints on each render, so it always
				// follows the current three stored points.
				var point1 = new Point(Model.Point1.X*ScaleX, Model.Point1.Y*ScaleY);
				var point2 = new Point(Model.Point2.X*ScaleX, Model.Point2.Y*ScaleY);
				var point34 = Model.GetSecondLinePoints();
				var point3 = new Point(point34[0].X * ScaleX, point34[0].Y * ScaleY);
				var point4 = new Point(point34[1].X * ScaleX, point34[1].Y*ScaleY);

				var guidelines = new GuidelineSet();

				// Guidelines shifted by half the pen width snap the lines to device pixels; a
				// thickness of 3 offsets each guideline by 1.5.
				var thickness = (AppropriateThickness)/2;
				guidelines.GuidelinesY.Add(point1.Y + thickness);
				guidelines.GuidelinesX.Add(point1.X + thickness);

				guidelines.GuidelinesY.Add(point2.Y + thickness);
				guidelines.GuidelinesX.Add(point2.X + thickness);

				guidelines.GuidelinesY.Add(point3.Y + thickness);
				guidelines.GuidelinesX.Add(point3.X + thickness);

				guidelines.GuidelinesY.Add(point4.Y + thickness);
				guidelines.GuidelinesX.Add(point4.X + thickness);


				drawingContext.PushGuidelineSet(guidelines);

				// Drawn first, these StrokeSensitivePen lines lie under the coloured lines drawn
				// next.
				drawingContext.DrawLine(StrokeSensitivePen, point1, point2);
				drawingContext.DrawLine(StrokeSensitivePen, point3, point4);

				drawingContext.DrawLine(new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), point1, point2);
				drawingContext.DrawLine(new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), point3, point4);

				if (IsSelected && RenderSelection)
				{
					// The dashed selection pen is drawn last, over the coloured lines.
					Pen selectedPen = new Pen(new SolidColorBrush(GraphicPrimitiveControlBase<ParallelMeasurementModel>.SelectedFigureColor), AppropriateThickness)
					{
						DashStyle = DashStyles.Dash
					};

					drawingContext.DrawLine(selectedPen, point1, point2);
					drawingContext.DrawLine(selectedPen, point3, point4);
				}

				// Popping the guideline set before DrawInfo leaves the info text unsnapped.
				drawingContext.Pop();
				DrawInfo(drawingContext, Model);
			}
		}

		#endregion

		#region MeasurementControlBase Members

		protected override ReadOnlyCollection<IAdorner> GetAdorners()
		{
			// Anchored at Center, this adorner's geometry covers both lines, so dragging either
			// line moves the whole figure through OnActionMove.
			MoveAdorner<ParallelMeasurementControl> p1 = new MoveAdorner<ParallelMeasurementControl>(ImageEditorServices, this, e => e.Model.Center, false)
			{
				Cursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
				GetGeometry = (p, d) =>
				{
					var point1 = new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY);
					var point2 = new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY);
					var point34 = Model.GetSecondLinePoints();
					var point3 = new Point(point34[0].X * ScaleX, point34[0].Y * ScaleY);
					var point4 = new Point(point34[1].X * ScaleX, point34[1].Y * ScaleY);

					var linearLine1 = new LineGeometry(point1, point2);
					var linearLine2 = new LineGeometry(point3, point4);

					PathFigureCollection pfc = new PathFigureCollection
					{
						PathGeometry.CreateFromGeometry(linearLine1).Figures[0],
						PathGeometry.CreateFromGeometry(linearLine2).Figures[0]
					};

					return new Tuple<Geometry, GuidelineSet>(new PathGeometry { Figures = pfc }, new GuidelineSet());
				},
				ActionMove = OnActionMove
			};

			// Each point handle changes one stored point and calls MoveAdorners so all handles
			// follow the new shape.
			Adorner<ParallelMeasurementControl> p3 = new Adorner<ParallelMeasurementControl>(ImageEditorServices, this, e => e.Model.Point1, false)
			{
				Cursor = Cursors.SizeAll,
				ActionMove = (e, ids, p) =>
				{
					e.Model.Point1 = p;
					e.MoveAdorners();
				}
			};

			Adorner<ParallelMeasurementControl> p4 = new Adorner<ParallelMeasurementControl>(ImageEditorServices, this, e => e.Model.Point2, false)
			{
				Cursor = Cursors.SizeAll,
				ActionMove = (e, ids, p) =>
				{
					e.Model.Point2 = p;
					e.MoveAdorners();
				}
			};

			Adorner<ParallelMeasurementControl> p5 = new Adorner<ParallelMeasurementControl>(ImageEditorServices, this, e => e.Model.Point3, false)
			{
				Cursor = Cursors.SizeAll,
				ActionMove = (e, ids, p) =>
				{
					e.Model.Point3 = p;
					e.MoveAdorners();
				}
			};

			// A second move handle at Center with no custom geometry; it shares OnActionMove.
			MoveAdorner<ParallelMeasurementControl> pM = new MoveAdorner<ParallelMeasurementControl>(ImageEditorServices, this, e => e.Model.Center, false)
			{
				ActionMove = OnActionMove
			};

			return new List<IAdorner> {p1, p3, p4, p5, pM, GetInfoAdorner()}.AsReadOnly();
		}

		/// <summary>
		/// The drag becomes an offset from the current Center and is broadcast to every listed
		/// model; Center (10,10) dragged to (15,8) sends vector (5,-2).
		/// </summary>
		private void OnActionMove(ParallelMeasurementControl e, HashSet<Guid> modelIds, Point newPoint)
		{
			var p = e.Model.Center;
			var vec = new Vector(newPoint.X - p.X, newPoint.Y - p.Y);

			var messageBase = new MoveFigureMessageData(modelIds, vec);
			MoveFigureMessage.SendWith(messageBase, null); // send event to itself (for side-effect)
		}

		/// <summary>
		/// Shifting only the three stored points is enough, as the second line is fetched from them
		/// each time it is needed.
		/// </summary>
		protected override void MoveFigure(MoveFigureMessage obj)
		{
			if (obj == null)
				return;

			// if event for me
			if (obj.Data.ModelIds.Contains(Model.Id))
			{
				Model.Point1 += obj.Data.Vector;
				Model.Point2 += obj.Data.Vector;
				Model.Point3 += obj.Data.Vector;
				MoveAdorners();
			}
		}

		/// <summary>
		/// Uses the second end of the second line when GetSecondLinePoints gives at least two
		/// points, otherwise Point1.
		/// </summary>
		public override Point ReferencePoint
		{
			get
			{
				var p = Model.GetSecondLinePoints();
				if (p != null && p.Count() > 1)
					return p[1];
				return Model.Point1;
			}
		}
		#endregion
	}
}
