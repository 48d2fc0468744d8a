/*
 * Draws a closed polygon measurement scaled from model to screen coordinates, supplies handles for
 * dragging the whole figure or single vertices, and provides the tool that creates such polygons
 * from pointer input. Whole-figure drags do not change the points directly: OnActionMove
 * broadcasts a MoveFigureMessage with an offset, and MoveFigure shifts every point of each control
 * whose model id is listed. Vertex drags write the new point into the model, then refresh the
 * handles and redraw. The nested tool previews the polygon while points are entered and builds a
 * PolygonMeasurementModel once the input carries a commit, which Complete adds when the two newest
 * points are equal.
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
using ElveDex.Common.Functional;
using ElveDex.Common.Messages;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Tools;

namespace ElveDex.Imaging.Controls
{
    public class PolygonMeasurementControl : MeasurementControlBase<PolygonMeasurementModel>
    {
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Fewer than two points give nothing to outline; the info label is skipped as well,
            // since DrawInfo comes after this return.
            if (Model.Points.Count < 2)
            {
                return;
            }

            // Model points are in image units; multiplying by ScaleX and ScaleY maps them to
            // screen, e.g. (40, 20) at scales 2 and 0.5 becomes (80, 10).
            var points =
                Model.Points.Select(point => new Point(point.X*ScaleX, point.Y*ScaleY))
                    .ToArray();

            // The final true closes the figure, so the segment from the last point back to the
            // first is drawn without repeating the first point.
            var pathFigure =
                new PathFigure(points[0],
                    points.Skip(1).Select(p => new LineSegment(p, true)),
                    true);
            var geometry = new PathGeometry(new[] {pathFigure});

            // The same geometry is stroked first with StrokeSensitivePen, then in the model color
            // with AppropriateThickness on top.
            drawingContext.DrawGeometry(null, StrokeSensitivePen, geometry);
            drawingContext.DrawGeometry(null, new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), geometry);

            if (IsSelected && RenderSelection)
            {
                // The dashed overlay in SelectedFigureColor goes over the colored stroke only when
                // the control is selected and RenderSelection allows it.
                var dashPen =
                    new Pen(new SolidColorBrush(SelectedFigureColor), AppropriateThickness)
                    {
                        DashStyle = DashStyles.Dash
                    };
                drawingContext.DrawGeometry(null, dashPen, geometry);
            }

            DrawInfo(drawingContext, Model);
        }

        protected override ReadOnlyCollection<IAdorner> GetAdorners()
        {
            var result = new List<IAdorner>();

            var mainMoveAdorner = new MoveAdorner<PolygonMeasurementControl>(ImageEditorServices, this, e => e.Model.Center, false);
            mainMoveAdorner.Cursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur");
            // Gives the main move handle the polygon outline as its shape, rebuilt from the
            // current points on each call, so its shape follows vertex edits.
            mainMoveAdorner.GetGeometry =
                (p, d) =>
                {
                    var points =
                        Model.Points.Select(point => new Point(point.X*ScaleX, point.Y*ScaleY))
                            .ToArray();

                    var pathFigure =
                        new PathFigure(points[0],
                            points.Skip(1).Select(x => new LineSegment(x, true)),
                            true);

                    return new Tuple<Geometry, GuidelineSet>(
                        new PathGeometry(new[] { pathFigure }),
                        new GuidelineSet());
                };
            mainMoveAdorner.ActionMove = OnActionMove;
            result.Add(mainMoveAdorner);

            for (int i = 0; i < Model.Points.Count; i++)
            {
                // Copies the index because the lambdas below would otherwise all capture the
                // single loop variable i and see its final value, Model.Points.Count, which is
                // past the end of the list.
                var iLocal = i;
                result.Add(new Adorner<PolygonMeasurementControl>(ImageEditorServices, this, e => e.Model.Points[iLocal], false)
                {
                    Cursor = Cursors.SizeAll,
                    ActionMove = (e, ids, p) =>
                    {
                        // Edits the vertex in place; MoveAdorners keeps every handle aligned with
                        // the updated points, and InvalidateVisual makes OnRender redraw the
                        // outline.
                        e.Model.Points[iLocal] = p;
                        e.MoveAdorners();
                        e.InvalidateVisual();
                    }
                });
            }

            // A second move handle anchored at the center, without custom geometry, routed through
            // the same OnActionMove.
            var moveAdorner = new MoveAdorner<PolygonMeasurementControl>(ImageEditorServices, this, e => e.Model.Center, false);
            moveAdorner.ActionMove = OnActionMove;
            result.Add(moveAdorner);

            result.Add(GetInfoAdorner());

            return result.AsReadOnly();
        }

        private void OnActionMove(PolygonMeasurementControl e, HashSet<Guid> modelIds, Point newPoint)
        {
            var originalCenter = e.Model.Center;
            // Offset from the current center to the drag position, e.g. center (10, 10) dragged to
            // (15, 7) gives (5, -3); the message carries it to every listed figure.
            var vector = new Vector(newPoint.X - originalCenter.X, newPoint.Y - originalCenter.Y);

            MoveFigureMessage.SendWith(new MoveFigureMessageData(modelIds, vector));
        }

        protected override void MoveFigure(MoveFigureMessage obj)
        {
            if (obj == null)
            {
                return;
            }

            // Only figures whose id is in the message move, so one message can shift several
            // selected figures by the same offset.
            if (obj.Data.ModelIds.Contains(Model.Id))
            {
                for (var i = 0; i < Model.Points.Count; i++)
                {
                    // Point is a value type, so each shifted point must be written back by index.
                    Model.Points[i] += obj.Data.Vector;
                }

                MoveAdorners();
                InvalidateVisual();
            }
        }

        private class EditorTool : ImageEditorToolBase
        {
            public override IDisposable Attach(IImageEditorToolContext context)
            {
                var cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/Polygone.cur");
                // The cursor push and the active input surface are both undone by the disposable
                // returned below.
                context.PushCursor(cursor);
                context.IsToolInputSurfaceActive = true;

                var adornerSubscription =
                    GetAdornerPoints(
                        context,
                        CreateAdorner,
                        Complete)
                        .Subscribe(
                            data =>
                            {
                                var main = data.Adorner;

                                var scaleX = context.ScaleX;
                                var scaleY = context.ScaleY;

                                // Head holds the newest point, so Reverse restores entry order;
                                // DistinctUntilChanged drops consecutive repeats such as the
                                // doubled final point, and the result is scaled to screen for the
                                // preview.
                                var points = data.Points.Select(x => x.Point)
                                    .Reverse()
                                    .DistinctUntilChanged()
                                    .Select(point => new Point(point.X*scaleX, point.Y*scaleY));

                                main.Points = new PointCollection(points);
                                // The preview points are already scaled to screen, so the adorner
                                // is placed at offset 0, 0.
                                context.AdornerService.AddAdorner(main, 0, 0);
                            });

                var addItemSubscription =
                    GetInputPoints(context, Complete, true)
                        .Switch()
                        .Where(x => !x.IsEmpty && x.Head.Type == PointType.Commit)
                        .Subscribe(
                            async data =>
                            {
                                // Walks the points oldest first and stops at the first commit,
                                // keeping unscaled model coordinates and dropping consecutive
                                // duplicates as the preview does.
                                var points =
                                    data.Reverse()
                                        .TakeWhile(x => x.Type != PointType.Commit)
                                        .Select(x => x.Point)
                                        .DistinctUntilChanged();

                                // The new model takes its id, color, stroke width and font from
                                // the context at the moment the input completes.
                                var model = new PolygonMeasurementModel
                                {
                                    UserId = context.GenerateId(typeof(PolygonMeasurementModel)),
                                    Color = context.StrokeColor,
                                    StrokeWidth = context.StrokeWidth,
                                    FontFamily = context.ItemsFontFamily,
                                    FontSize = context.ItemsFontSize,
                                    Points = points.ToList()
                                };
                                await AddGraphicPrimitive(context, model, true);
                            });

                return Disposable.Create(() =>
                {
                    // Releases both subscriptions before clearing the input surface flag and
                    // popping the cursor pushed in Attach.
                    adornerSubscription.Dispose();
                    addItemSubscription.Dispose();

                    context.IsToolInputSurfaceActive = false;
                    context.PopCursor();
                });
            }

            private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> points)
            {
                // Appends a commit when the two newest points are equal, e.g. a click repeated on
                // the same spot; with fewer than two points, Tail.Head is never read because &&
                // short-circuits.
                return
                        points.Count >= 2 &&
                        points.Head == points.Tail.Head ?
                            points.Add(PointInfo.Commit()) :
                            points;
            }

            private Polygon CreateAdorner(IImageEditorToolContext context)
            {
                return
                    new Polygon
                    {
                        Stroke = new SolidColorBrush(context.StrokeColor),
                        StrokeThickness = context.StrokeWidth
                    };
            }
        }

        /// <summary>
        /// A single shared tool instance; each Attach call sets up its own subscriptions and
        /// returns their disposable.
        /// </summary>
        public static readonly IImageEditorTool Tool = new EditorTool();

        public override Point ReferencePoint
        {
            // The first vertex in model coordinates, unscaled; reading it requires at least one
            // point.
            get { return Model.Points[0]; }
        }
    }
}
