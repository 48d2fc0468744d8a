using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Catel.Messaging;
using ElveDex.Common;
using ElveDex.Common.Functional;
using ElveDex.Common.Messages;
using ElveDex.Imaging.Models;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using ElveDex.Imaging.Tools;

#pragma warning disable 67

namespace ElveDex.Imaging.Controls
{
	/// <summary>
	/// Draws a circle whose diameter is the segment from Model.Point1 to Model.Point2, with the
	/// stored points in model coordinates that are multiplied by ScaleX and ScaleY only when drawn.
	/// </summary>
	public class CircleDMeasurementControl : MeasurementControlBase<CircleDMeasurementModel>
	{
		/// <summary>
		/// Single shared tool instance; it creates a CircleDMeasurementModel from two clicked
		/// points.
		/// </summary>
		public static readonly IImageEditorTool Tool = new EditorTool();

		private class EditorTool : ImageEditorToolBase
		{
			/// <summary>
			/// Pushes a custom cursor and turns on the tool input surface, then wires two
			/// subscriptions: one redraws a preview adorner as points arrive, the other turns the
			/// final points into a model.
			/// </summary>
			public override IDisposable Attach(IImageEditorToolContext context)
			{
				context.PushCursor(GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/DrawCircleDiameter.cur"));
				context.IsToolInputSurfaceActive = true;

				var adornerSubscription = GetAdornerPoints(context, CreateAdorner, Complete)
                    .Subscribe(data =>
                    {
                        var scaleX = context.ScaleX;
                        var scaleY = context.ScaleY;

                        var adorner = data.Adorner;
                        // The point list is reversed, so points[0] is the last element of the
                        // FunctionalList and points[1] the one before it; each point is then
                        // scaled to screen coordinates.
                        var points = data.Points.Select(x => x.Point)
                            .Reverse()
                            .Select(point => new Point(point.X*scaleX , point.Y*scaleY))
                            .ToArray();

                        // With fewer than two points there is no diameter yet, so no preview is
                        // drawn.
                        if (points.Count() < 2)
                        {
                            return;
                        }

                        // The midpoint of the two points is the center and half their distance is
                        // the radius, so the circle passes through both points.
                        var r = GetRadius(points);
                        EllipseGeometry circleGeometry = new EllipseGeometry(
                            MathHelper.GetLineCenter(points[0], points[1]), r, r);

                        // The preview holds two figures: the diameter line and the outline of the
                        // circle.
                        var pathFigureCollection = new PathFigureCollection
						{
							CreatePathFigure(points[0], points[1]),
							PathGeometry.CreateFromGeometry(circleGeometry).Figures[0]
						};
						var pathGeometry = new PathGeometry {Figures = pathFigureCollection};

						adorner.Data = pathGeometry;
						context.AdornerService.AddAdorner(adorner, 0, 0);
					});

				// Unlike the preview, these points stay unscaled, because the model stores image
				// coordinates.
				var addItemSubscription = GetFinalPoints(context, Complete).Subscribe(async x =>
				{
					var points = x.Select(y => y.Point)
					    .Reverse()
					    .ToArray();
				    // Two equal points would give a zero diameter, so no model is added.
				    if (points[0] == points[1])
				    {
				        return;
				    }

					var model = new CircleDMeasurementModel
					{
						UserId = context.GenerateId(typeof (CircleDMeasurementModel)),

						Color = context.StrokeColor,
						StrokeWidth = context.StrokeWidth,
						FontFamily = context.ItemsFontFamily,
						FontSize = context.ItemsFontSize,

						Point1 = points[0],
						Point2 = points[1]
					};

					await AddGraphicPrimitive(context, model);
				});

				// Disposing undoes Attach: both subscriptions end, the input surface is turned off
				// and the pushed cursor is popped.
				return Disposable.Create(() =>
				{
					adornerSubscription.Dispose();
					addItemSubscription.Dispose();

					context.IsToolInputSurfaceActive = false;
					context.PopCursor();
				});
			}

			/// <summary>
			/// Returns the preview path, drawn in the current stroke color and width.
			/// </summary>
			private Path CreateAdorner(IImageEditorToolContext context)
			{
				var path = new Path
				{
					Stroke = new SolidColorBrush(context.StrokeColor),
					StrokeThickness = context.StrokeWidth
				};

				return path;
			}

			/// <summary>
			/// Appends a commit point once two points are fixed.
			/// </summary>
			/// <returns></returns>
			private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> x)
			{
				// A Commit point is appended only when at least two points exist and the head
				// point is Fixed; for example, a list with one fixed point is returned unchanged.
				return x.Count >= 2 && x.Head.Type == PointType.Fixed
				    ? x.Add(PointInfo.Commit())
				    : x;
			}

		    /// <summary>
		    /// Example: (0,0) and (6,8) give differences of -6 and -8, so sqrt(36+64)=10 and the
		    /// radius is 5.
		    /// </summary>
		    private double GetRadius(Point[] points)
		    {
		        double distanceXsqr = points[0].X - points[1].X;
		        double distanceYsqr = points[0].Y - points[1].Y;
		        return Math.Sqrt(distanceXsqr*distanceXsqr + distanceYsqr*distanceYsqr)/2;
		    }
        }

        #region Methods

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (Model != null)
            {
                var center = Model.Center;
                // Center and radii are scaled on each axis separately, so unequal ScaleX and
                // ScaleY draw an ellipse.
                var unscaledCenter = new Point(center.X*ScaleX, center.Y*ScaleY);
                double radiusX = Model.Radius*ScaleX;
                double radiusY = Model.Radius*ScaleY;
                var thickness = 1;

                // The same outline is drawn twice: first with StrokeSensitivePen, then with a pen
                // in the model color.
                drawingContext.DrawEllipse(null, StrokeSensitivePen, unscaledCenter, radiusX, radiusY);
                drawingContext.DrawEllipse(null, new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), unscaledCenter, radiusX, radiusY);

                var brush = new SolidColorBrush(Model.Color) {Opacity = 0.2};
                // A faint ellipse of radius 1 marks the center point.
                drawingContext.DrawEllipse(null, new Pen(brush, AppropriateThickness), unscaledCenter, thickness, thickness);


                var pathFigureCollection = new PathFigureCollection();

                // The diameter line between the two stored points, scaled to screen coordinates.
                pathFigureCollection.Add(CreatePathFigure(new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY),
                                                          new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY)));
                var pathGeometry = new PathGeometry {Figures = pathFigureCollection};

                drawingContext.DrawGeometry(null, new Pen(brush, AppropriateThickness), pathGeometry);

                // When the control is selected and RenderSelection is set, the outline and the
                // diameter are drawn again with dashed pens in SelectedFigureColor.
                if (IsSelected && RenderSelection)
                {
                    var pen = new Pen(new SolidColorBrush(SelectedFigureColor), AppropriateThickness)
                    {
                        DashStyle = DashStyles.Dash
                    };
                    
                    drawingContext.DrawEllipse(null, pen, unscaledCenter, radiusX, radiusY);
                    brush = new SolidColorBrush(SelectedFigureColor) { Opacity = 0.8 };
                    drawingContext.DrawGeometry(null, new Pen(brush, AppropriateThickness) { DashStyle = DashStyles.Dash }, pathGeometry);
                }

                DrawInfo(drawingContext, Model);
            }
        }

        #endregion

        #region IAdornerControl members

        /// <summary>
        /// Gets the adorners.
        /// </summary>
        protected override ReadOnlyCollection<IAdorner> GetAdorners()
        {
            // This adorner's hit geometry is the whole scaled ellipse, so dragging anywhere on the
            // circle moves the whole figure.
            var moveAdorner = new MoveAdorner<CircleDMeasurementControl>(ImageEditorServices, this, e => e.Model.Center, false)
            {
                Cursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
                GetGeometry = (p, d) =>
                {
                    var center = new Point(Model.Center.X * ScaleX, Model.Center.Y * ScaleY);
                    double radiusX = Model.Radius * ScaleX;
                    double radiusY = Model.Radius * ScaleY;
                    return Tuple.Create((Geometry)new EllipseGeometry(center, radiusX, radiusY), new GuidelineSet());
                },
                ActionMove = (graphicPrimitive, ids, p) => OnActionMove(graphicPrimitive, ids, p)
            };

            // Dragging this handle moves only Point1, which changes both the center and the
            // radius; MoveAdorners then keeps the other handles in step.
            var adorner1 = new Adorner<CircleDMeasurementControl>(ImageEditorServices, this, e => e.Model.Point1, false)
            {
                Cursor = Cursors.SizeAll,
                ActionMove = (graphicPrimitive, ids, p) =>
                {
                    graphicPrimitive.Model.Point1 = p;
                    graphicPrimitive.MoveAdorners();
                }
            };

            var adorner2 = new Adorner<CircleDMeasurementControl>(ImageEditorServices, this, e => e.Model.Point2, false)
            {
                Cursor = Cursors.SizeAll,
                ActionMove = (graphicPrimitive, ids, point) =>
                {
                    graphicPrimitive.Model.Point2 = point;
                    graphicPrimitive.MoveAdorners();
                }
            };
            // The center handle moves the whole figure, in the same way as the ellipse adorner.
            var centerAdorner = new MoveAdorner<CircleDMeasurementControl>(ImageEditorServices, this, e => e.Model.Center, false)
            {
                FillColor = AdornerCenterColor,
                ActionMove = (graphicPrimitive, ids, p) => OnActionMove(graphicPrimitive, ids, p)
            };

            return
                new List<IAdorner>
                    {moveAdorner, adorner1, adorner2, centerAdorner, GetInfoAdorner()}.AsReadOnly();
        }

        #endregion

        #region IActionHandler members

        /// <summary>
        /// Sends the offset from the current center to the dragged point as a message, so every
        /// model whose id is in modelIds can move by the same vector.
        /// </summary>
        private void OnActionMove(CircleDMeasurementControl e, HashSet<Guid> modelIds, Point newPoint)
        {
            var vector = new Vector(newPoint.X - e.Model.Center.X, newPoint.Y - e.Model.Center.Y);
            MoveFigureMessage.SendWith(new MoveFigureMessageData(modelIds, vector));
        }

        /// <summary>
        /// Does nothing when the message is null or its id set lacks this model's id.
        /// </summary>
        protected override void MoveFigure(MoveFigureMessage obj)
        {
            if (obj == null)
            {
                return;
            }

            if (obj.Data.ModelIds.Contains(Model.Id))
            {
                // Both points shift by the vector, so the center shifts too. Example: center (3,4)
                // dragged to (5,4) gives a vector of (2,0), and points (0,0),(6,8) become
                // (2,0),(8,8).
                Model.Point1 += obj.Data.Vector;
                Model.Point2 += obj.Data.Vector;

                MoveAdorners();
            }
        }

        #endregion

        /// <summary>
        /// The reference point is the circle's center, in model coordinates.
        /// </summary>
        public override Point ReferencePoint
        {
            get { return Model.Center; }
        }
    }
}
