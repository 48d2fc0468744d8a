/*
 * Draws a line measurement between two model points, with a short perpendicular tick at each end,
 * and supplies its drag handles and the tool that creates it. Rendering reads Model.Point1 and
 * Model.Point2 in logical coordinates and multiplies them by ScaleX and ScaleY on every pass.
 * Dragging an end handle writes that point straight into the model. Dragging the body sends a
 * MoveFigureMessage, and MoveFigure then applies the message's vector to every control whose model
 * id is in its set. The nested tool turns pointer input into a live preview path and, once the
 * points are final, adds a new model to the editor.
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
    using Models;
    using Tools;
    using Common;
    using Common.Functional;
    using Common.Messages;

    /// <summary>
    /// Representation of line measurement.
    /// </summary>
    public class LineMeasurementControl : MeasurementControlBase<LineMeasurementModel>
    {
        #region Overridings

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // The base rendering has already run, so a control without a model stops here.
            if ((Model == null))
            {
                return;
            }

            // Converts logical coordinates to screen coordinates; for example, Point1 (100, 50)
            // with ScaleX 2 and ScaleY 1.5 becomes (200, 75).
            var point1 = new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY);
            var point2 = new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY);
            // Guidelines are placed half the pen thickness past each end coordinate to snap the
            // strokes to pixels; the push must be matched by the Pop below.
            var guidelines = new GuidelineSet();
            var halfThickness = AppropriateThickness / 2;
            guidelines.GuidelinesY.Add(point1.Y + halfThickness);
            guidelines.GuidelinesX.Add(point1.X + halfThickness);
            guidelines.GuidelinesY.Add(point2.Y + halfThickness);
            guidelines.GuidelinesX.Add(point2.X + halfThickness);
            drawingContext.PushGuidelineSet(guidelines);

            // The stroke-sensitive pen is drawn first, under the colored line, with the same end
            // points.
            drawingContext.DrawLine(StrokeSensitivePen, point1, point2);
            drawingContext.DrawLine(new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), point1, point2);

            // The angle comes from the unscaled logical points, while dim uses ScaleX only, so the
            // tick half-length is 10 logical units in x scale; with ScaleX 2 each tick reaches 20
            // pixels to either side of its end.
            double angle = MathHelper.CalcAngleBetweenLineAndOx(Model.Point1, Model.Point2);
            double dim = 10 * ScaleX;
            // Offsets are perpendicular to the line angle, so each tick crosses the line at its
            // end point.
            double dimx = -Math.Sin(angle) * dim;
            // For a horizontal line the angle is 0, so dimx is 0 and dimy equals dim, which makes
            // both ticks vertical.
            double dimy = Math.Cos(angle) * dim;

            guidelines.GuidelinesY.Add(dimy + halfThickness);
            guidelines.GuidelinesX.Add(dimx + halfThickness);
            guidelines.GuidelinesY.Add(-dimy + halfThickness);
            guidelines.GuidelinesX.Add(-dimx + halfThickness);
            // Each tick runs from the end point minus the offset to the end point plus the offset,
            // so it is centered on that end.
            drawingContext.DrawLine(new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), new Point(point1.X - dimx, point1.Y - dimy), new Point(point1.X + dimx, point1.Y + dimy));
            drawingContext.DrawLine(new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), new Point(point2.X - dimx, point2.Y - dimy), new Point(point2.X + dimx, point2.Y + dimy));

            // A dashed overlay in the selection color repeats the line and both ticks, only while
            // the figure is selected and selection rendering is enabled.
            if (IsSelected && RenderSelection)
            {
                var pen = new Pen(new SolidColorBrush(SelectedFigureColor), AppropriateThickness) { DashStyle = DashStyles.Dash };
                drawingContext.DrawLine(pen, point1, point2);
                drawingContext.DrawLine(pen, new Point(point1.X - dimx, point1.Y - dimy), new Point(point1.X + dimx, point1.Y + dimy));
                drawingContext.DrawLine(pen, new Point(point2.X - dimx, point2.Y - dimy), new Point(point2.X + dimx, point2.Y + dimy));
            }

            // Pops the guideline set before DrawInfo, so the info text is drawn outside that
            // snapping.
            drawingContext.Pop();

            DrawInfo(drawingContext, Model);
        }

        /// <summary>
        /// Gets all adorners.
        /// </summary>
        /// <returns>
        /// The list of all adorners.
        /// </returns>
        protected override ReadOnlyCollection<IAdorner> GetAdorners()
        {
            // A handle anchored at the line's center that moves the whole figure; its hit geometry
            // is the scaled line, and dragging it goes through OnActionMove.
            var adorner1 = new MoveAdorner<LineMeasurementControl>(ImageEditorServices, this, e => e.Model.Center, false)
                             {
                                 Cursor =
                                     ImageEditorToolBase.GetCustomCursor(
                                         "pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
                                 GetGeometry = (p, d) =>
                                     {
                                         var point1 = new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY);
                                         var point2 = new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY);
                                         var path = new LineGeometry(point1, point2);
                                         // The LineGeometry is converted to a PathGeometry, and
                                         // its single figure is taken, so the adorner receives a
                                         // path-based shape.
                                         var figures = new PathFigureCollection { PathGeometry.CreateFromGeometry(path).Figures[0] };
                                         var geometry = new PathGeometry { Figures = figures };
                                         return new Tuple<Geometry, GuidelineSet>(geometry, new GuidelineSet());
                                     },
                                 ActionMove = OnActionMove
                             };
            // End handle for Point1: the dragged point is written into the model, then
            // MoveAdorners repositions every handle, because the center has changed.
            var adorner2 = new Adorner<LineMeasurementControl>(ImageEditorServices, this, e => e.Model.Point1, false)
                             {
                                 Cursor = Cursors.SizeAll,
                                 ActionMove = (e, ids, p) =>
                                     {
                                         e.Model.Point1 = p;
                                         e.MoveAdorners();
                                     }
                             };

            // Same as the Point1 handle, but for Point2.
            var adorner3 = new Adorner<LineMeasurementControl>(ImageEditorServices, this, e => e.Model.Point2, false)
            {
                Cursor = Cursors.SizeAll,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point2 = p;
                    e.MoveAdorners();
                }
            };
            // A second center-anchored move handle, with the default cursor and no custom
            // geometry, that also moves the whole figure.
            var adorner4 = new MoveAdorner<LineMeasurementControl>(ImageEditorServices, this, e => e.Model.Center, false)
                             {
                                 ActionMove = OnActionMove
                             };

            // The info adorner from the base class is appended after the four figure handles.
            return new List<IAdorner> { adorner1, adorner2, adorner3, adorner4, GetInfoAdorner() }.AsReadOnly();
        }

        /// <summary>
        /// Called when the specified adorner is moved.
        /// </summary>
        /// <param name="e">The adorner object.</param>
        /// <param name="modelIds">The dragged model ids.</param>
        /// <param name="newPoint">New location.</param>
        private void OnActionMove(LineMeasurementControl e, HashSet<Guid> modelIds, Point newPoint)
        {
            // The vector runs from the current center to the drag position; with the center at
            // (10, 10) and the new point at (15, 8) it is (5, -2).
            var center = e.Model.Center;
            var vector = new Vector(newPoint.X - center.X, newPoint.Y - center.Y);
            // The move is broadcast with all dragged model ids rather than applied here, so every
            // control in a multi-selection moves by the same vector through MoveFigure.
            MoveFigureMessage.SendWith(new MoveFigureMessageData(modelIds, vector));
        }

        /// <summary>
        /// Moves the figure.
        /// </summary>
        /// <param name="obj">The message object.</param>
        protected override void MoveFigure(MoveFigureMessage obj)
        {
            if (obj == null) return;
            // Messages for other models are ignored.
            if (!obj.Data.ModelIds.Contains(Model.Id))
                return;
            // Both end points shift by the same vector, which keeps the length and angle; the
            // handles then follow.
            Model.Point1 += obj.Data.Vector;
            Model.Point2 += obj.Data.Vector;
            MoveAdorners();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the reference point in logical coordinates.
        /// </summary>
        /// <value>The reference point.</value>
        public override Point ReferencePoint
        {
            get
            {
                // The first end point, in logical coordinates, serves as the reference point.
                return Model.Point1;
            }
        }
        #endregion

        #region Editor tool

        /// <summary>
        /// The editor tool.
        /// </summary>
        public static readonly IImageEditorTool Tool = new EditorTool();

        /// <summary>
        /// Represent EditorTool.
        /// </summary>
        private class EditorTool : ImageEditorToolBase
        {
            /// <summary>
            /// Attaches editor tool to the specified context.
            /// </summary>
            /// <param name="context">The context.</param>
            /// <returns>The dispose object.</returns>
            public override IDisposable Attach(IImageEditorToolContext context)
            {
                // Attach pushes the drawing cursor and activates the input surface; the disposable
                // returned at the end undoes both after ending the subscriptions.
                var cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/DrawLine.cur");
                context.PushCursor(cursor);
                context.IsToolInputSurfaceActive = true;

                // Preview subscription: the points are reversed, so points[0] is the last entry of
                // data.Points, and then scaled to screen coordinates.
                var adornerSubscription =
                    GetAdornerPoints(context, CreateAdorner, Complete).Subscribe(data =>
                    {
                        var scaleX = context.ScaleX;
                        var scaleY = context.ScaleY;
                        var adorner = data.Adorner;
                        var points =
                            data.Points.Select(x => x.Point).Reverse().Select(
                                point => new Point(point.X * scaleX, point.Y * scaleY)).ToArray();

                        // With fewer than two points there is no line to preview yet.
                        if (points.Count() < 2) return;
                        
                        double angle = MathHelper.CalcAngleBetweenLineAndOx(points[0], points[1]);
                        // The ticks use the same formula as OnRender, but the angle here comes
                        // from the already scaled points.
                        double dim = 10*scaleX;
                        double dimx = -Math.Sin(angle)*dim;
                        double dimy = Math.Cos(angle)*dim;
                        var figures = new PathFigureCollection
                                          {
                                              CreatePathFigure(points[0], points[1]),
                                              CreatePathFigure(new Point(points[0].X - dimx, points[0].Y - dimy), new Point(points[0].X + dimx, points[0].Y + dimy)),
                                              CreatePathFigure(new Point(points[1].X - dimx, points[1].Y - dimy), new Point(points[1].X + dimx, points[1].Y + dimy))
                                          };
                        var geometry = new PathGeometry { Figures = figures };
                        adorner.Data = geometry;
                        // The adorner is added at offset (0, 0) because its geometry is already in
                        // scaled coordinates.
                        context.AdornerService.AddAdorner(adorner, 0, 0);
                    });

                // Final points are used unscaled, as logical coordinates for the model, after the
                // same reversal as the preview.
                var addItemSubscription = GetFinalPoints(context, Complete).Subscribe(async x =>
                    {
                        var points =
                            x.Select(y => y.Point).Reverse().ToArray();
                        // A line whose two ends coincide creates no model.
                        if (points[0] == points[1]) return;

                        // The new model takes its color, stroke width and font settings from the
                        // context at the moment of completion, and its UserId from the context's
                        // generator.
                        var shape = new LineMeasurementModel
                        {
                            UserId = context.GenerateId(typeof(LineMeasurementModel)),
                            Color = context.StrokeColor,
                            StrokeWidth = context.StrokeWidth,
                            FontFamily = context.ItemsFontFamily,
                            FontSize = context.ItemsFontSize,
                            Point1 = points[0],
                            Point2 = points[1]
                        };

                        await this.AddGraphicPrimitive(context, shape, true);
                    });

                // Cleanup ends both subscriptions before deactivating the input surface and
                // restoring the previous cursor.
                return Disposable.Create(() =>
                {
                    adornerSubscription.Dispose();
                    addItemSubscription.Dispose();
                    context.IsToolInputSurfaceActive = false;
                    context.PopCursor();
                });
            }

            /// <summary>
            /// Creates the adorner.
            /// </summary>
            /// <param name="context">The editor tool context.</param>
            /// <returns>The adorner.</returns>
            private Path CreateAdorner(IImageEditorToolContext context)
            {
                return new Path
                {
                    Stroke = new SolidColorBrush(context.StrokeColor),
                    StrokeThickness = context.StrokeWidth
                };
            }

            /// <summary>
            /// Completes the specified list of points.
            /// </summary>
            /// <param name="list">The list.</param>
            /// <returns>The completed list.</returns>
            private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list)
            {
                // Once at least two points exist and the head is Fixed, a commit entry is added;
                // for example, a two-point list with a fixed head gains a third entry, the commit.
                if (list.Count >= 2 && list.Head.Type == PointType.Fixed)
                    return list.Add(PointInfo.Commit());
                return list;
            }
        }

        #endregion

    }
}
