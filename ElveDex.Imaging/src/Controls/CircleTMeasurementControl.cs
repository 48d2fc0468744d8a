/*
 * Draws and edits a circle measurement defined by three image points, together with the drawing
 * tool that creates it. OnRender scales the model's image-space points, center and radius by
 * ScaleX and ScaleY. It then draws the circle, a faint center dot, the triangle through the three
 * points, an optional dashed selection overlay and the info text. Adorners let the user drag
 * single points, which write straight into the model, or drag the whole figure. Whole-figure drags
 * are sent out as a MoveFigureMessage and come back through MoveFigure, which shifts all three
 * points of each listed model. The nested tool previews the triangle and circle while points are
 * placed, and it creates the model once three fixed points are committed.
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

    using Catel.Messaging;

    using Common;
    using Common.Functional;
    using Common.Messages;

    using Models;

    using Tools;
    using System.Windows.Shapes;

    /// <summary>
    /// Control, representing a circle measurement defined by three points.
    /// </summary>
    public class CircleTMeasurementControl : MeasurementControlBase<CircleTMeasurementModel>
    {
        /// <summary>
        /// A single shared tool instance; each activation goes through Attach and is undone by
        /// disposing the result that Attach returns.
        /// </summary>
        public static readonly IImageEditorTool Tool = new EditorTool();

        #region Overrides of Ellipse

        /// <param name="drawingContext"/>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // With no model bound, only the base rendering is drawn.
            if (Model == null)
            {
                return;
            }

            // Model values are in image units and are multiplied by the current scale. With ScaleX
            // 2 and ScaleY 0.5, a center of (100,50) becomes (200,25). A radius of 10 becomes
            // radiusX 20 and radiusY 5, so unequal scales render the circle as an ellipse.
            var center = new Point(Model.Center.X * ScaleX, Model.Center.Y * ScaleY);

            var radiusX = Model.Radius * ScaleX;
            var radiusY = Model.Radius * ScaleY;

            // Radius, in control units, of the small center marker drawn with the translucent
            // brush.
            const double PointSize = 1;

            // A center or radius that is not a finite number, for example from collinear points, would
            // make the drawing calls fail or draw nothing useful, so nothing is rendered then.
            if (double.IsNaN(center.X) || double.IsNaN(center.Y) || double.IsNaN(radiusX) || double.IsNaN(radiusY)
                || double.IsInfinity(center.X) || double.IsInfinity(center.Y) || double.IsInfinity(radiusX) || double.IsInfinity(radiusY))
            {
                return;
            }

            // The circle is drawn first with the base class's StrokeSensitivePen and then again on
            // top in the model color.
            drawingContext.DrawEllipse(
                null,
                StrokeSensitivePen,
                center,
                radiusX,
                radiusY);

            // This pen is kept in a variable because it also outlines the point polygon while the
            // figure is moving.
            var pen = new Pen(new SolidColorBrush(Model.Color), AppropriateThickness);
            drawingContext.DrawEllipse(
                null,
                pen,
                center,
                radiusX,
                radiusY);

            // Model color at 20% opacity, used for the center marker and the triangle; the
            // variable is later reassigned for the selection overlay.
            var gray = new SolidColorBrush(Model.Color) { Opacity = 0.2 };

            drawingContext.DrawEllipse(
                null,
                new Pen(gray, AppropriateThickness),
                center,
                PointSize,
                PointSize);

            // The triangle edges are built as three separate two-point figures, Point1→Point2,
            // Point2→Point3 and Point3→Point1, each scaled like the circle.
            var pathFigures = new PathFigureCollection
                                  {
                                      CreatePathFigure(
                                          new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY),
                                          new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY)),
                                      CreatePathFigure(
                                          new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY),
                                          new Point(Model.Point3.X * ScaleX, Model.Point3.Y * ScaleY)),
                                      CreatePathFigure(
                                          new Point(Model.Point3.X * ScaleX, Model.Point3.Y * ScaleY),
                                          new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY))
                                  };
            var figure = new PathGeometry { Figures = pathFigures };

            drawingContext.DrawGeometry(null, new Pen(gray, AppropriateThickness), figure);

            // The dashed overlay needs both the selected state and RenderSelection, and it is
            // drawn over the solid circle and triangle.
            if (IsSelected && RenderSelection)
            {
                var style = new Pen(new SolidColorBrush(SelectedFigureColor), AppropriateThickness)
                                {
                                    DashStyle = DashStyles.Dash
                                };

                drawingContext.DrawEllipse(
                    null,
                    style,
                    center,
                    radiusX,
                    radiusY);

                // The same variable now holds the selection color at 80% opacity for the dashed
                // triangle.
                gray = new SolidColorBrush(SelectedFigureColor) { Opacity = 0.8 };

                drawingContext.DrawGeometry(
                    null,
                    new Pen(gray, AppropriateThickness) { DashStyle = DashStyles.Dash },
                    figure);
            }

            // The info text is drawn after the shapes, so it sits above them.
            DrawInfo(drawingContext, Model);

            if (IsMoving)
            {
                // While moving, a single closed polygon through the three scaled points is drawn
                // with the full-color pen; the closed flag adds the edge back to the first point.
                var oldpoints = new[] { Model.Point1, Model.Point2, Model.Point3 }.Select(p => new Point(p.X * ScaleX, p.Y * ScaleY)).ToArray();

                var oldpathFigure =
                    new PathFigure(
                        oldpoints[0],
                        oldpoints.Skip(1).Select(p => new LineSegment(p, true)),
                        true);

                var oldpathGeometry = new PathGeometry(new[] { oldpathFigure });

                drawingContext.DrawGeometry(null, pen, oldpathGeometry);

                // When selected, the same dashed triangle is drawn again above the moving outline.
                if (IsSelected && RenderSelection)
                {
                    gray = new SolidColorBrush(SelectedFigureColor) { Opacity = 0.8 };

                    drawingContext.DrawGeometry(
                        null,
                        new Pen(gray, AppropriateThickness) { DashStyle = DashStyles.Dash },
                        figure);
                }
            }
        }

        /// <returns/>
        protected override ReadOnlyCollection<IAdorner> GetAdorners()
        {
            // Anchored at the center, this adorner's hit geometry is the whole scaled circle, so a
            // drag anywhere on the circle moves the figure. GetGeometry ignores its arguments and
            // reads Model on each call, so it follows the current points.
            var moveAdorner = new MoveAdorner<CircleTMeasurementControl>(ImageEditorServices, this, e => e.Model.Center)
            {
                Cursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
                ActionMove = OnActionMove,
                GetGeometry = (p, d) => Tuple.Create<Geometry, GuidelineSet>(
                        new EllipseGeometry(
                            new Point(Model.Center.X * ScaleX, Model.Center.Y * ScaleY),
                            Model.Radius * ScaleX,
                            Model.Radius * ScaleY),
                        new GuidelineSet()),
            };

            // Each point adorner stores the dragged position directly in its model point. It then
            // calls MoveAdorners so the other handles, including the center, are placed again for
            // the changed geometry.
            var adorner1 = new Adorner<CircleTMeasurementControl>(ImageEditorServices, this, e => e.Model.Point1)
                                          {
                                              Cursor = Cursors.SizeAll,
                                              ActionMove = (e, ids, p) =>
                                                  {
                                                      e.Model.Point1 = p;
                                                      e.MoveAdorners();
                                                  }
                                          };

            var adorner2 = new Adorner<CircleTMeasurementControl>(ImageEditorServices, this, e => e.Model.Point2)
                               {
                                   Cursor = Cursors.SizeAll,
                                   ActionMove = (e, ids, p) =>
                                       {
                                           e.Model.Point2 = p;
                                           e.MoveAdorners();
                                       }
                               };

            var adorner3 = new Adorner<CircleTMeasurementControl>(ImageEditorServices, this, e => e.Model.Point3)
                               {
                                   Cursor = Cursors.SizeAll,
                                   ActionMove = (e, ids, p) =>
                                       {
                                           e.Model.Point3 = p;
                                           e.MoveAdorners();
                                       }
                               };

            // A second center adorner that is visible as a filled handle and moves the figure
            // through the same message path as the circle adorner.
            var centerAjorner = new MoveAdorner<CircleTMeasurementControl>(ImageEditorServices, this, e => e.Model.Center)
                                    {
                                        FillColor = AdornerCenterColor,
                                        ActionMove = OnActionMove
                                    };

            var adorners = new List<IAdorner>
                               {
                                   moveAdorner,
                                   adorner1,
                                   adorner2,
                                   adorner3,
                                   centerAjorner,
                                   GetInfoAdorner()
                               };

            // Returned read-only so callers cannot alter the adorner set.
            return adorners.AsReadOnly();
        }

        /// <summary>
        /// Does not change the model itself; it broadcasts the offset from the current center to
        /// the drag position for every id in modelIds. For example, center (40,40) and newPoint
        /// (45,38) give the vector (5,-2), and MoveFigure applies it when the message arrives.
        /// </summary>
        private void OnActionMove(CircleTMeasurementControl e, HashSet<Guid> modelIds, Point newPoint)
        {
            var diff = newPoint - e.Model.Center;

            MessageBase<MoveFigureMessage, MoveFigureMessageData>.SendWith(
                new MoveFigureMessageData(modelIds, diff),
                null);
        }

        #endregion

        /// <param name="obj"/>
        protected override void MoveFigure(MoveFigureMessage obj)
        {
            // A null message is ignored.
            if (obj == null)
            {
                return;
            }

            // Only models whose id is in the message move. Adding the same vector to all three
            // points translates the circle and leaves its radius unchanged.
            if (obj.Data.ModelIds.Contains(Model.Id))
            {
                Model.Point1 += obj.Data.Vector;
                Model.Point2 += obj.Data.Vector;
                Model.Point3 += obj.Data.Vector;

                MoveAdorners();
            }
        }

        /// <summary>
        /// Returned in image coordinates, without the ScaleX and ScaleY factors used for drawing.
        /// </summary>
        public override Point ReferencePoint
        {
            get
            {
                return Model.Center;
            }
        }

        private class EditorTool : ImageEditorToolBase
        {
            #region Public Methods and Operators

            /// <summary>
            /// The cursor is pushed and the input surface is enabled before the subscriptions
            /// start. The returned disposable undoes these steps in reverse order.
            /// </summary>
            public override IDisposable Attach(IImageEditorToolContext context)
            {
                var cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/DrawCircle3P.cur");
                context.PushCursor(cursor);
                context.IsToolInputSurfaceActive = true;

                // Preview stream: each update delivers the point list and the path adorner that
                // CreateAdorner made. The path's Data is rebuilt from the points scaled to control
                // units.
                var adornerSubscription = this.GetAdornerPoints(
                        context,
                        CreateAdorner,
                        Complete)
                    .Subscribe(
                        data =>
                            {
                                var scaleX = context.ScaleX;
                                var scaleY = context.ScaleY;

                                var path = data.Adorner;
                                // The list is reversed here and also in the final subscription, so
                                // the preview and the created model see the points in the same
                                // order.
                                var points = data.Points
                                    .Select(x => x.Point)
                                    .Reverse()
                                    .Select(
                                        point => new Point(
                                            point.X * scaleX,
                                            point.Y * scaleY))
                                    .ToArray();
                                // With fewer than two points there is nothing to preview, and the
                                // adorner is left untouched.
                                if (points.Count() < 2)
                                {
                                    return;
                                }

                                PathFigureCollection pathFigures;
                                // Two points give one segment. Three points give the three
                                // triangle edges and, when possible, the circle through them.
                                if (points.Count() < 3)
                                {
                                    pathFigures = new PathFigureCollection
                                                      {
                                                          CreatePathFigure(
                                                              points[0],
                                                              points[1])
                                                      };
                                }
                                else
                                {
                                    // The points are already scaled, so the radius and center come
                                    // out in control units and the preview lines up on screen.
                                    var radius = MathHelper.GetRadiusOfTriangleOuterCircle(points[0], points[1], points[2]);

                                    var center = MathHelper.GetCenterOfTriangleOuterCircle(points[0], points[1], points[2]);

                                    pathFigures = new PathFigureCollection
                                                      {
                                                          CreatePathFigure(
                                                              points[0],
                                                              points[1]),
                                                          CreatePathFigure(
                                                              points[1],
                                                              points[2]),
                                                          CreatePathFigure(
                                                              points[2],
                                                              points[0])
                                                      };

                                    // An infinite radius leaves only the triangle in the preview.
                                    if (!double.IsInfinity(radius))
                                    {
                                        var ellipse = new EllipseGeometry(center, radius, radius);
                                        // The ellipse is converted to a path figure so it can join
                                        // the same figure collection as the edges; Figures[0] is
                                        // its single figure.
                                        pathFigures.Add(PathGeometry.CreateFromGeometry(ellipse).Figures[0]);
                                    }
                                }

                                var figure = new PathGeometry { Figures = pathFigures };
                                path.Data = figure;
                                // The same path is re-added at offset (0,0) with its new Data on
                                // each update.
                                context.AdornerService.AddAdorner(path, 0, 0);
                            });

                // Final stream: receives the completed point list in image coordinates, with no
                // scaling, and builds the model from it.
                var addItemSubscription = GetFinalPoints(context, Complete).Subscribe(
                    async x =>
                        {
                            var figurePoints = x
                                .Select(y => y.Point)
                                .Reverse()
                                .ToArray();

                            // Fewer than three points, or an infinite radius, creates nothing.
                            // Only the first three points are used.
                            if (figurePoints.Count() >= 3)
                            {
                                var radius = MathHelper.GetRadiusOfTriangleOuterCircle(
                                    figurePoints[0],
                                    figurePoints[1],
                                    figurePoints[2]);

                                if (!double.IsInfinity(radius))
                                {
                                    // The id, color, stroke width and font come from the tool
                                    // context at the moment of creation.
                                    var model =
                                        new CircleTMeasurementModel
                                            {
                                                UserId = context.GenerateId(typeof(CircleTMeasurementModel)),
                                                Color = context.StrokeColor,
                                                StrokeWidth = context.StrokeWidth,
                                                FontFamily = context.ItemsFontFamily,
                                                FontSize = context.ItemsFontSize,
                                                Point1 = figurePoints[0],
                                                Point2 = figurePoints[1],
                                                Point3 = figurePoints[2]
                                            };

                                    await AddGraphicPrimitive(
                                        context,
                                        model,
                                        true);
                                }
                            }
                           });

                // Disposing stops both subscriptions, then turns off the input surface and
                // restores the previous cursor.
                return Disposable.Create(
                    () =>
                        {
                            adornerSubscription.Dispose();
                            addItemSubscription.Dispose();


                            context.IsToolInputSurfaceActive = false;
                            context.PopCursor();
                        });
            }

            #endregion

            #region Methods

            /// <summary>
            /// Builds the preview path in the context's current stroke color and width; its Data
            /// starts empty and is filled by the preview stream.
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
            /// Handed to both point streams. Once the list has at least three entries and its head
            /// is Fixed, a commit entry is appended; otherwise the list comes back unchanged. Two
            /// fixed points stay as they are, and a third fixed point adds the commit.
            /// </summary>
            private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list)
            {
                if (list.Count >= 3 && list.Head.Type == PointType.Fixed)
                {
                    return list.Add(PointInfo.Commit());
                }

                return list;
            }

            #endregion
        }
    }
}
