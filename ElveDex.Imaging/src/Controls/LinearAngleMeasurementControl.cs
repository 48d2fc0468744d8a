/*
 * Draws a measurement made of two line segments over an image, and lets the user drag any of the
 * four endpoints or move the whole figure. Model points are kept in image coordinates and
 * multiplied by ScaleX and ScaleY whenever they are drawn or hit-tested. A whole-figure drag does
 * not change the model directly: it sends a MoveFigureMessage with an offset, and MoveFigure
 * shifts all four points of each listed model and then repositions the adorners. The nested
 * drawing tool runs two streams over the user's clicks: one previews the lines while drawing, and
 * one builds and adds a model once a commit marker appears. Disposing the handle returned by
 * Attach ends both streams, turns off the tool input surface and pops the cursor.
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
using ElveDex.Common;
using ElveDex.Common.Functional;
using ElveDex.Common.Messages;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Tools;
using Point = System.Windows.Point;

namespace ElveDex.Imaging.Controls
{
    public class LinearAngleMeasurementControl : MeasurementControlBase<LinearAngleMeasurementModel>
    {
        /// <summary>
        /// One shared instance of the nested drawing tool; that class is private, so this field is
        /// the only way to reach it.
        /// </summary>
        public static readonly IImageEditorTool Tool = new EditorTool();

        /// <summary>
        /// Each model point is scaled per axis, so Point1 (100, 50) with ScaleX 0.5 and ScaleY 2 is
        /// drawn at (50, 100). Each segment is drawn first with StrokeSensitivePen and then again
        /// in the model colour, so the coloured stroke lies on top.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (Model != null)
            {
                var point1 = new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY);
                var point2 = new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY);
                var point3 = new Point(Model.Point3.X * ScaleX, Model.Point3.Y * ScaleY);
                var point4 = new Point(Model.Point4.X * ScaleX, Model.Point4.Y * ScaleY);
                
                drawingContext.DrawLine(StrokeSensitivePen, point1, point2);
                drawingContext.DrawLine(StrokeSensitivePen, point3, point4);

                // A new pen is built on every render, so changes to Model.Color or
                // AppropriateThickness show up on the next render.
                var simplePen = new Pen(new SolidColorBrush(Model.Color), AppropriateThickness);

                drawingContext.DrawLine(simplePen, point1, point2);
                drawingContext.DrawLine(simplePen, point3, point4);

                // The dashed selection overlay is drawn only when the figure is selected and
                // RenderSelection is also set.
                if (IsSelected && RenderSelection)
                {
                    DrawTwoSelectedLines(drawingContext, point1, point2, point3, point4);
                }

                DrawInfo(drawingContext, Model);

                // While the figure is moving, extension lines are drawn from Point1 and Point3 to
                // the point where the two lines cross. When GetIntersectionPointOfTwoLines returns
                // no value, only the two segments are drawn.
                if (IsMoving)
                {
                    var intersectionPoint = MathHelper.GetIntersectionPointOfTwoLines(point1, point2, point3, point4);

                    if (intersectionPoint.HasValue)
                    {
                        drawingContext.DrawLine(simplePen, point1, intersectionPoint.Value);
                        drawingContext.DrawLine(simplePen, point3, intersectionPoint.Value);

                        if (IsSelected && RenderSelection)
                        {
                            // The extension lines get the same dashed overlay as the segments when
                            // selection is shown.
                            DrawTwoSelectedLines(drawingContext, point1, intersectionPoint.Value, point3, intersectionPoint.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overlays two segments with a dashed pen in SelectedFigureColor, at the same thickness as
        /// the figure's own stroke.
        /// </summary>
        private void DrawTwoSelectedLines(DrawingContext drawingContext, Point point1, Point point2, Point point3, Point point4)
        {
            var selectedAreaPen = new Pen(new SolidColorBrush(SelectedFigureColor), AppropriateThickness)
            {
                DashStyle = DashStyles.Dash
            };

            drawingContext.DrawLine(selectedAreaPen, point1, point2);
            drawingContext.DrawLine(selectedAreaPen, point3, point4);
        }

        /// <summary>
        /// Builds the drag handles: a move area over both segments, four endpoint handles, a second
        /// centre move handle and the info adorner. The order here is the order of the returned
        /// list.
        /// </summary>
        protected override ReadOnlyCollection<IAdorner> GetAdorners()
        {
            // The move area is anchored at Model.Center, but its hit geometry is the two scaled
            // segments, so the figure can be grabbed only along its lines. Dragging it goes
            // through OnActionMove and so through the move message.
            var selectionArea = new MoveAdorner<LinearAngleMeasurementControl>(ImageEditorServices, this,
                element => element.Model.Center, false)
            {
                Cursor =
                    ImageEditorToolBase.GetCustomCursor(
                        "pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
                GetGeometry =
                    (p, d) =>
                    {
                        var point1 = new Point(Model.Point1.X*ScaleX, Model.Point1.Y*ScaleY);
                        var point2 = new Point(Model.Point2.X*ScaleX, Model.Point2.Y*ScaleY);
                        var point3 = new Point(Model.Point3.X*ScaleX, Model.Point3.Y*ScaleY);
                        var point4 = new Point(Model.Point4.X*ScaleX, Model.Point4.Y*ScaleY);
                        var geom1 = new LineGeometry(point1, point2);
                        var geom2 = new LineGeometry(point3, point4);
                        // Each LineGeometry is turned into a path figure so that both segments can
                        // share one PathGeometry. An empty GuidelineSet goes with it.
                        var figures = new PathFigureCollection
                        {
                            PathGeometry.CreateFromGeometry(geom1).Figures[0],
                            PathGeometry.CreateFromGeometry(geom2).Figures[0]
                        };

                        return new Tuple<Geometry, GuidelineSet>(
                            new PathGeometry
                            {
                                Figures = figures
                            }, new GuidelineSet());
                    },
                ActionMove = OnActionMove
            };


            // Each endpoint handle writes the dragged point straight into one model point. It then
            // calls MoveAdorners so the other handles, including the centre handles, follow the
            // new shape.
            var rotateAdorner1 = new Adorner<LinearAngleMeasurementControl>(ImageEditorServices, this,
                element => element.Model.Point1, false)
            {
                Cursor = Cursors.SizeAll,
                ActionMove = (element, ids, newPoint) =>
                {
                    element.Model.Point1 = newPoint;
                    element.MoveAdorners();
                }
            };

            var rotateAdorner2 = new Adorner<LinearAngleMeasurementControl>(ImageEditorServices, this,
                element => element.Model.Point2, false)
            {
                Cursor = Cursors.SizeAll,
                ActionMove = (element, ids, newPoint) =>
                {
                    element.Model.Point2 = newPoint;
                    element.MoveAdorners();
                }
            };

            var rotateAdorner3 = new Adorner<LinearAngleMeasurementControl>(ImageEditorServices, this,
                element => element.Model.Point3, false)
            {
                Cursor = Cursors.SizeAll,
                ActionMove = (element, ids, newPoint) =>
                {
                    element.Model.Point3 = newPoint;
                    element.MoveAdorners();
                }
            };

            var rotateAdorner4 = new Adorner<LinearAngleMeasurementControl>(ImageEditorServices, this,
                element => element.Model.Point4, false)
            {
                Cursor = Cursors.SizeAll,
                ActionMove = (element, ids, newPoint) =>
                {
                    element.Model.Point4 = newPoint;
                    element.MoveAdorners();
                }
            };

            // A second centre handle with the same move action as the selection area, but without
            // its custom cursor or line-shaped hit geometry.
            var rotateAdorner5 = new MoveAdorner<LinearAngleMeasurementControl>(ImageEditorServices, this,
                element => element.Model.Center, false)
            {
                ActionMove = OnActionMove
            };

            return new List<IAdorner>
            {
                selectionArea,
                rotateAdorner1,
                rotateAdorner2,
                rotateAdorner3,
                rotateAdorner4,
                rotateAdorner5,
                GetInfoAdorner()
            }.AsReadOnly();
        }

        /// <summary>
        /// The offset is the new point minus the current centre. For example, centre (10, 10)
        /// dragged to (15, 8) gives (5, -2). The model is not changed here; its points move only
        /// when MoveFigure handles the message, so every model in modelIds can shift by the same
        /// vector.
        /// </summary>
        private void OnActionMove(LinearAngleMeasurementControl e, HashSet<Guid> modelIds, Point newPoint)
        {
            var oldPoint = e.Model.Center;
            var vector = new Vector(newPoint.X - oldPoint.X, newPoint.Y - oldPoint.Y);

            MoveFigureMessage.SendWith(new MoveFigureMessageData(modelIds, vector));
        }

        protected override void MoveFigure(MoveFigureMessage obj)
        {
            // A null message is ignored.
            if (obj == null) { return; }

            // Only a model whose Id is in the message's set is changed. All four points get the
            // same vector, so the lengths and the angle between the lines stay the same.
            if (obj.Data.ModelIds.Contains(Model.Id))
            {
                Model.Point1 += obj.Data.Vector;
                Model.Point2 += obj.Data.Vector;
                Model.Point3 += obj.Data.Vector;
                Model.Point4 += obj.Data.Vector;
                MoveAdorners();
            }
        }

        /// <summary>
        /// The reference point is Point1 in unscaled image coordinates.
        /// </summary>
        public override Point ReferencePoint
        {
            get { return Model.Point1; }
        }

        private class EditorTool : ImageEditorToolBase
        {
            /// <summary>
            /// Shows the drawing cursor and activates the tool input surface until the returned
            /// disposable is disposed.
            /// </summary>
            public override IDisposable Attach(IImageEditorToolContext context)
            {
                var cursor = GetCustomCursor(
                    "pack://application:,,,/ElveDex.Resources;component/Cursors/DrawLienarAngle.cur");
                context.PushCursor(cursor);
                context.IsToolInputSurfaceActive = true;

                // Preview stream: each update rebuilds the adorner geometry from the points
                // clicked so far.
                var adornerSubscription = GetAdornerPoints(context, CreateAdorner, Complete, null)
                    .Subscribe(data =>
                    {
                        var adorner = data.Adorner;
                        var scaleX = context.ScaleX;
                        var scaleY = context.ScaleY;
                        // Reverse puts the points oldest first, because Complete treats Head as
                        // the newest point. Repeated points in a row are dropped, and the rest are
                        // scaled to screen coordinates.
                        var points = data.Points
                            .Select(x => x.Point)
                            .Reverse()
                            .DistinctUntilChanged()
                            .Select(point => new Point(point.X * scaleX, point.Y * scaleY))
                            .ToArray();

                        // Fewer than two distinct points give no preview.
                        if (points.Count() < 2)
                        {
                            return;
                        }

                        var pathFigureCollection = new PathFigureCollection();

                        // With two or three points, only the first segment is previewed; a lone
                        // third point draws nothing.
                        if (points.Count() < 4)
                        {
                            pathFigureCollection.Add(CreatePathFigure(points[0], points[1]));
                        }
                        else
                        {
                            // With four points, both segments are shown, plus extension lines from
                            // points[1] and points[3] to the intersection when one exists.
                            var intersectionPoint = MathHelper.GetIntersectionPointOfTwoLines(points[0], points[1], points[2], points[3]);

                            pathFigureCollection.Add(CreatePathFigure(points[0], points[1]));
                            pathFigureCollection.Add(CreatePathFigure(points[2], points[3]));

                            if (intersectionPoint.HasValue)
                            {
                                pathFigureCollection.Add(CreatePathFigure(points[1], intersectionPoint.Value));
                                pathFigureCollection.Add(CreatePathFigure(points[3], intersectionPoint.Value));
                            }
                        }

                        var geometry = new PathGeometry
                        {
                            Figures = pathFigureCollection
                        };

                        adorner.Data = geometry;

                        // The adorner's Data is replaced on each update and the adorner is added
                        // at offset (0, 0).
                        context.AdornerService.AddAdorner(adorner, 0, 0);
                    });

                // Switch follows only the latest inner input sequence. The filter passes only
                // lists whose newest entry is a commit marker, which Complete appends.
                var addItemSubscription = GetInputPoints(context, Complete, true)
                    .Switch()
                    .Where(x => !x.IsEmpty && x.Head.Type == PointType.Commit)
                    .Subscribe(async data =>
                    {
                        // Oldest first, the points are read up to the first commit marker, and
                        // repeats in a row are dropped. Unlike the preview, these stay in unscaled
                        // image coordinates.
                        var points = data
                            .Reverse()
                            .TakeWhile(x => x.Type != PointType.Commit)
                            .Select(x => x.Point)
                            .DistinctUntilChanged()
                            .ToList();

                        // With fewer than four distinct points, nothing is added.
                        if (points.Count < 4)
                            return;

                        // Only the first four points become the two segments; any later points are
                        // ignored. The colour, stroke and font come from the tool context's
                        // current settings.
                        var model = new LinearAngleMeasurementModel
                        {
                            UserId = context.GenerateId(typeof(LinearAngleMeasurementModel)),
                            Color = context.StrokeColor,
                            StrokeWidth = context.StrokeWidth,
                            FontFamily = context.ItemsFontFamily,
                            FontSize = context.ItemsFontSize,
                            Point1 = points[0],
                            Point2 = points[1],
                            Point3 = points[2],
                            Point4 = points[3]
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

            /// <summary>
            /// The preview path takes the current stroke colour and width; its geometry is set
            /// later by the preview stream.
            /// </summary>
            private Path CreateAdorner(IImageEditorToolContext context)
            {
                return new Path
                {
                    Stroke = new SolidColorBrush(context.StrokeColor),
                    StrokeThickness = context.StrokeWidth
                };
            }

            /// <summary>
            /// For example, A, B, C, D all fixed gives four distinct points, so a commit is
            /// appended. A, A, B, C gives only three after repeats are dropped, so the list comes
            /// back unchanged. TakeWhile starts at the newest entry, so only points after any
            /// earlier commit are counted.
            /// </summary>
            private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list)
            {
                // Appends a Commit marker once at least four distinct points exist and the newest
                // one is fixed. The commit filter on the add-item stream reacts to that marker,
                // which ends the figure.
                return list.Count >= 4 && list.Head.Type == PointType.Fixed &&
                       list.TakeWhile(x => x.Type != PointType.Commit)
                           .Select(x => x.Point)
                           .DistinctUntilChanged()
                           .Count() >= 4
                    ? list.Add(PointInfo.Commit())
                    : list;
            }

            /// <summary>
            /// Builds a figure with one straight segment from startPoint to endPoint.
            /// </summary>
            private PathFigure CreatePathFigure(Point startPoint, Point endPoint)
            {
                var segments = new PathSegmentCollection { new LineSegment { Point = endPoint } };

                return new PathFigure { StartPoint = startPoint, Segments = segments };
            }
        }
    }
}
