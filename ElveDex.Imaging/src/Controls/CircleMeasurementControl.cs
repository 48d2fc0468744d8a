/*
 * Provides a WPF drawing tool and a rendering control for circle measurements, where the first
 * picked point is the center and the second lies on the rim. While drawing, the tool shows a live
 * radius line and circle as an adorner. When input completes, it builds a CircleMeasurementModel
 * and adds it to the editor. The control draws that model scaled by ScaleX and ScaleY and exposes
 * adorners for moving and resizing. Moves are broadcast as a MoveFigureMessage vector, and every
 * control whose model id is in the message shifts both points.
 */
namespace ElveDex.Imaging.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Reactive.Disposables;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Shapes;
	using Catel.Messaging;
	using Catel.Windows;
	using Common;
	using Common.Functional;
	using Common.Messages;
	using Models;
	using Tools;

	public class CircleMeasurementControl : MeasurementControlBase<CircleMeasurementModel>
	{
		public static readonly IImageEditorTool Tool = new EditorTool();

		private class EditorTool : ImageEditorToolBase
		{
			public override IDisposable Attach(IImageEditorToolContext context)
			{
				// The pushed cursor and the active input surface are undone in the disposal below,
				// so detaching the tool restores the editor state.
				var cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/DrawCircle.cur");
				context.PushCursor(cursor);
				context.IsToolInputSurfaceActive = true;

				var adornerSubscription =
					GetAdornerPoints(context, CreateAdorner, Complete, null)
						.Subscribe(data =>
						{
							var scaleX = context.ScaleX;
							var scaleY = context.ScaleY;
							var adorner = data.Adorner;
							// Reversing puts the first picked point at index 0, which is used as
							// the center; index 1 is the rim point.
							var points = data.Points
								.Select(x => x.Point)
								.Reverse();
							var scaledPoints = points
								.Select(point => new Point(point.X*scaleX, point.Y*scaleY))
								.ToArray();
							// Until a second point exists there is no radius, so nothing is drawn.
							if (scaledPoints.Count() < 2) return;

							// The radius is the center-to-rim distance in scaled space, e.g. (0,0)
							// and (3,4) give 5.
							var dist = MathHelper.GetLineLength(scaledPoints[0], scaledPoints[1]);
							//adorn circle
							var geo = new EllipseGeometry(new Point(scaledPoints[0].X, scaledPoints[0].Y), dist, dist);
							// The preview combines the radius segment with the circle outline
							// converted to a path figure.
							var figures = new PathFigureCollection
							{
								CreatePathFigure(
									scaledPoints[0],
									scaledPoints[1]),
								PathGeometry.CreateFromGeometry(geo).Figures[0]
							};

							var pathGeometry = new PathGeometry { Figures = figures };

							//set adorners data
							adorner.Data = pathGeometry;
							context.AdornerService.AddAdorner(adorner, 0, 0);
						});


				var addItemSubscription =
					GetFinalPoints(context, Complete)
						.Subscribe(async x =>
						{
							var points = x
								.Select(y => y.Point)
								.Reverse()
								.ToArray();
							// Identical points would give a zero-radius circle, so no model is
							// created.
							if (points[0] == points[1])
							{
								return;
							}
							var model = new CircleMeasurementModel
							{
								UserId = context.GenerateId(typeof (CircleMeasurementModel)),
								Color = context.StrokeColor,
								StrokeWidth = context.StrokeWidth,
								FontFamily = context.ItemsFontFamily,
								FontSize = context.ItemsFontSize,
								Point1 = points[0],
								Point2 = points[1],
							};
							await AddGraphicPrimitive(context, model, true);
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
					StrokeThickness = context.StrokeWidth,
				};
			}

			private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list)
			{
				// A commit marker is appended only when at least two points exist and the newest
				// one is fixed; otherwise the list is returned unchanged and drawing continues.
				if (list.Count >= 2 && list.Head.Type == PointType.Fixed)
				{
					return list.Add(PointInfo.Commit());
				}

				return list;
			}
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);

			if (Model != null)
			{
				// Radius is scaled separately per axis, so non-uniform scaling draws an ellipse,
				// e.g. Radius 10 with ScaleX 2 and ScaleY 1 gives radii 20 and 10.
				var point = new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY);
				double r1 = Model.Radius * ScaleX;
				double r2 = Model.Radius * ScaleY;

				const double RealM = 1;
				var guidelines = new GuidelineSet();
				// Guidelines offset by half the stroke thickness align the stroke to device pixels
				// around the center.
				var halfThickness = AppropriateThickness / 2;
				guidelines.GuidelinesY.Add(point.Y + halfThickness);
				guidelines.GuidelinesX.Add(point.X + halfThickness);
				drawingContext.PushGuidelineSet(guidelines);

				// The outline is drawn first with the base class's StrokeSensitivePen, then again
				// with the model color.
				drawingContext.DrawEllipse(
					null,
					StrokeSensitivePen,
					point,
					r1,
					r2);


				var pen = new Pen(new SolidColorBrush(Model.Color), AppropriateThickness);
				drawingContext.DrawEllipse(
					null,
					pen,
					point,
					r1,
					r2);

				var halfBrush = new SolidColorBrush(Model.Color) { Opacity = 0.2 };
				// A radius-1 circle at 20% opacity marks the center.
				drawingContext.DrawEllipse(
					null,
					new Pen(halfBrush, AppropriateThickness),
					point,
					RealM,
					RealM);

				//adorn line
				var figures = new PathFigureCollection
                {
                    CreatePathFigure(
                        new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY),
                        new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY))
                };
				var pathGeometry = new PathGeometry { Figures = figures };

				drawingContext.DrawGeometry(
					null,
					new Pen(halfBrush, AppropriateThickness),
					pathGeometry);

				// When selected, a dashed outline and radius line in the selection color are drawn
				// over the normal ones.
				if (IsSelected && RenderSelection)
				{
					pen = new Pen(new SolidColorBrush(SelectedFigureColor), AppropriateThickness) { DashStyle = DashStyles.Dash };
					drawingContext.DrawEllipse(
						null,
						pen,
						point,
						r1,
						r2);
					halfBrush = new SolidColorBrush(SelectedFigureColor) { Opacity = 0.8 };

					drawingContext.DrawGeometry(
						null,
						new Pen(halfBrush, AppropriateThickness) { DashStyle = DashStyles.Dash },
						pathGeometry);
				}

				// Pops the guideline set pushed above, before the info text is drawn.
				drawingContext.Pop();
				DrawInfo(drawingContext, Model);
			}
		}

		protected override ReadOnlyCollection<IAdorner> GetAdorners()
		{
			// The outline adorner and the center adorner both route drags through OnActionMove,
			// which moves the whole figure.
			var point = new MoveAdorner<CircleMeasurementControl>(ImageEditorServices, this, e => e.Model.Point1, false)

			{
				Cursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
				GetGeometry = (p, s) => new Tuple<Geometry, GuidelineSet>(
					new EllipseGeometry(new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY), Model.Radius * ScaleX, Model.Radius * ScaleY),
					new GuidelineSet()),
				ActionMove = OnActionMove,
			};

			var point2 = new Adorner<CircleMeasurementControl>(
				ImageEditorServices,
				this,
				e => e.Model.Point2,
				false)
			{
				Cursor = Cursors.SizeAll,
				ActionMove = (e, ids, p) =>
				{
					// Only the rim point changes, so dragging this adorner resizes the circle
					// while the center stays fixed.
					e.Model.Point2 = p;
					e.MoveAdorners();
				},
			};

			var newPoint = new MoveAdorner<CircleMeasurementControl>(ImageEditorServices,
				this,
				e => e.Model.Point1,
				false)
			{
				FillColor = AdornerCenterColor,
				ActionMove = OnActionMove,
			};

			return new List<IAdorner>
			{
				point,
				point2,
				newPoint,
				GetInfoAdorner(),
			}.AsReadOnly();
		}

		private void OnActionMove(CircleMeasurementControl e, HashSet<Guid> modelIds, Point newPoint)
		{
			// The vector runs from the current center to the drag point, e.g. center (10,10)
			// dragged to (15,12) gives (5,2).
			var vector = new Vector(newPoint.X - e.Model.Point1.X, newPoint.Y - e.Model.Point1.Y);
			MoveFigureMessage.SendWith(new MoveFigureMessageData(modelIds, vector), null);
		}

		protected override void MoveFigure(MoveFigureMessage obj)
		{
			if (obj == null) return;

			// Both points shift by the same vector, so the radius is preserved; controls whose
			// model id is not in the set ignore the message.
			if (obj.Data.ModelIds.Contains(Model.Id))
			{
				Model.Point2 += obj.Data.Vector;
				Model.Point1 += obj.Data.Vector;
				MoveAdorners();
			}
		}

		public override Point ReferencePoint => Model.Point1;
	}
}
