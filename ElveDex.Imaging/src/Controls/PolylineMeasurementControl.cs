/*
 * Draws a polyline measurement over an image by scaling the model's points with the control's
 * ScaleX and ScaleY, and supplies handles to drag single vertices or the whole figure.
 * Whole-figure drags don't change points directly. The move adorner's callback sends a
 * MoveFigureMessage carrying the model ids and an offset, and MoveFigure applies that offset to
 * every point of a matching model. A nested editor tool builds new polylines from pointer input. A
 * preview Polyline adorner follows the collected points, and a model is created once the input is
 * committed, which happens when the newest point repeats the one before it.
 */
namespace ElveDex.Imaging.Controls
{
    using Catel.Messaging;

    using ElveDex.Common.Functional;
    using ElveDex.Common.Messages;
    using ElveDex.Imaging.Models;
    using ElveDex.Imaging.Tools;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    public class PolylineMeasurementControl : MeasurementControlBase<PolylineMeasurementModel>
    {
        #region Constants
        /// <summary>
        /// One shared EditorTool instance; each Attach call creates its own subscriptions and
        /// returns the disposable that removes them.
        /// </summary>
        public static readonly IImageEditorTool Tool = new EditorTool();
        #endregion

        #region Methods
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // With fewer than two points there is no segment to draw, and points[0] below needs at
            // least one; the base rendering has already run.
            if (this.Model.Points.Count < 2)
            {
                return;
            }

            // Model points are unscaled, so for example (10, 20) with ScaleX 2 and ScaleY 0.5
            // renders at (20, 10).
            var points = this.Model.Points.Select(point => new Point(point.X * this.ScaleX, point.Y * this.ScaleY)).ToArray();

            // The figure starts at the first point, and each later point adds a stroked line
            // segment; false leaves the figure open, so the last point is not joined back to the
            // first.
            var pathFigure = new PathFigure(
                points[0],
                points.Skip(1).Select(p => new LineSegment(p, true)),
                false);

            var pathGeometry = new PathGeometry(new[] { pathFigure });
            // The same geometry is drawn twice: first with StrokeSensitivePen, then with a pen in
            // the model's colour at AppropriateThickness, so the coloured line lies on top.
            drawingContext.DrawGeometry(null, StrokeSensitivePen, pathGeometry);
            drawingContext.DrawGeometry(null, new Pen(new SolidColorBrush(this.Model.Color), this.AppropriateThickness), pathGeometry);

            if (this.IsSelected && this.RenderSelection)
            {
                // The dashed selection line is drawn over the coloured line, and only when both
                // IsSelected and RenderSelection are true.
                var pen = new Pen(new SolidColorBrush(SelectedFigureColor), this.AppropriateThickness) { DashStyle = DashStyles.Dash };
                drawingContext.DrawGeometry(null, pen, pathGeometry);
            }

            this.DrawInfo(drawingContext, this.Model);
        }

        /// <summary>
        /// The adorners come in a fixed order: a center move adorner whose hit geometry is the
        /// polyline, one vertex adorner per current point, a second center move adorner without
        /// geometry, and then the info adorner.
        /// </summary>
        protected override ReadOnlyCollection<IAdorner> GetAdorners()
        {
            var result = new List<IAdorner>();
            var centerAdorner = new MoveAdorner<PolylineMeasurementControl>(
                this.ImageEditorServices,
                this,
                e => e.Model.Center)
                                    {
                                        Cursor = ImageEditorToolBase.GetCustomCursor(
                                            "pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
                                        GetGeometry = (p, d) =>
                                            {
                                                // The geometry is rebuilt from the current points
                                                // each time it is requested, so it follows vertex
                                                // edits and moves; both lambda arguments are
                                                // ignored.
                                                var points = this.Model.Points.Select(
                                                    point => new Point(point.X * this.ScaleX, point.Y * this.ScaleY)).ToArray();

                                                var pathFigure = new PathFigure(
                                                    points[0],
                                                    points.Skip(1).Select(x => new LineSegment(x, true)),
                                                    false);

                                                return new Tuple<Geometry, GuidelineSet>(
                                                    new PathGeometry(new[] { pathFigure }),
                                                    new GuidelineSet());
                                            },
                                        ActionMove = this.OnActionMove
                                    };
            result.Add(centerAdorner);
            for (int i = 0; i < this.Model.Points.Count; i++)
            {
                // This per-iteration copy gives each adorner's lambdas their own vertex index,
                // because a for loop's variable is shared by every closure.
                int iLocal = i;
                var adorner = new Adorner<PolylineMeasurementControl>(
                    this.ImageEditorServices,
                    this,
                    e => e.Model.Points[iLocal])
                                  {
                                      Cursor = Cursors.SizeAll,
                                      ActionMove = (e, ids, p) =>
                                          {
                                              // A vertex drag writes the new position straight
                                              // into the model and sends no message, so other
                                              // figures stay put. All adorners are then
                                              // repositioned and the figure is redrawn.
                                              e.Model.Points[iLocal] = p;
                                              e.MoveAdorners();
                                              e.InvalidateVisual();
                                          }
                                  };

                result.Add(adorner);
            }

            var moveAdorner = new MoveAdorner<PolylineMeasurementControl>(
                this.ImageEditorServices,
                this,
                e => e.Model.Center) { ActionMove = this.OnActionMove };
            result.Add(moveAdorner);

            result.Add(this.GetInfoAdorner());

            return result.AsReadOnly();
        }

        /// <summary>
        /// Messages whose id set lacks this model's id are ignored; otherwise every point is
        /// shifted by the same vector, which keeps the shape intact.
        /// </summary>
        protected override void MoveFigure(MoveFigureMessage obj)
        {
            if (obj == null)
            {
                return;
            }

            if (obj.Data.ModelIds.Contains(this.Model.Id))
            {
                for (int i = 0; i < this.Model.Points.Count; i++)
                {
                    // Adding a Vector to a Point offsets it, for example (5, 5) + (3, -2) = (8,
                    // 3).
                    this.Model.Points[i] += obj.Data.Vector;
                }

                this.MoveAdorners();
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// The offset is newPoint minus the current center. For example, with the center at (50,
        /// 40) dragged to (60, 35), the offset is (10, -5), and MoveFigure adds it to each point of
        /// every listed model.
        /// </summary>
        private void OnActionMove(PolylineMeasurementControl e, HashSet<Guid> modelIds, Point newPoint)
        {
            var currentPoint = e.Model.Center;
            var vector = new Vector(newPoint.X - currentPoint.X, newPoint.Y - currentPoint.Y);
            MoveFigureMessage.SendWith(new MoveFigureMessageData(modelIds, vector));
        }
        #endregion

        #region Properties
        /// <summary>
        /// The first vertex serves as the reference point, so this needs a non-empty point list.
        /// </summary>
        public override Point ReferencePoint => this.Model.Points[0];
        #endregion

        #region Classes
        private class EditorTool : ImageEditorToolBase
        {
            public override IDisposable Attach(IImageEditorToolContext context)
            {
                var cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/DrawPolylLine.cur");
                // The pushed cursor and the active input surface are undone by the disposable
                // returned at the end.
                context.PushCursor(cursor);
                context.IsToolInputSurfaceActive = true;

                // Each emission carries the preview adorner and the points collected so far,
                // newest first, which is why they are reversed below.
                var createObservable = this.GetAdornerPoints(context, this.CreateAdorner, this.Complete);

                var adornerSubscription = createObservable.Subscribe(
                    data =>
                        {
                            var adorner = data.Adorner;
                            double scaleX = context.ScaleX;
                            double scaleY = context.ScaleY;
                            // Reverse restores input order, and DistinctUntilChanged drops
                            // consecutive repeats such as the doubled closing point. The context
                            // scale then maps the points for display, so (10, 10) at scale 1.5
                            // becomes (15, 15).
                            var pointCollection = new PointCollection(
                                data.Points.Reverse().Select(x => x.Point).DistinctUntilChanged().Select(
                                    point => new Point(point.X * scaleX, point.Y * scaleY)));
                            adorner.Points = pointCollection;
                            context.AdornerService.AddAdorner(adorner, 0, 0);
                        });

                var inputObservable = this.GetInputPoints(context, this.Complete, true);

                // Switch follows only the latest inner sequence of point lists, and only a list
                // whose newest entry is a Commit marker creates a model.
                var addItemSubscription = inputObservable.Switch().Where(x => !x.IsEmpty && x.Head.Type == PointType.Commit)
                    .Subscribe(
                        async data =>
                            {
                                // In input order, the points before the first Commit marker form
                                // the polyline with consecutive duplicates removed. They are not
                                // scaled, because OnRender applies the scale itself.
                                var points = data.Reverse().TakeWhile(x => x.Type != PointType.Commit).Select(x => x.Point).DistinctUntilChanged();

                                var model = new PolylineMeasurementModel
                                                {
                                                    UserId = context.GenerateId(typeof(PolylineMeasurementModel)),
                                                    Color = context.StrokeColor,
                                                    StrokeWidth = context.StrokeWidth,
                                                    FontFamily = context.ItemsFontFamily,
                                                    FontSize = context.ItemsFontSize,
                                                    Points = points.ToList(),
                                                };
                                await this.AddGraphicPrimitive(context, model);
                            });

                // Disposing ends both subscriptions, deactivates the input surface and pops the
                // cursor pushed above.
                return System.Reactive.Disposables.Disposable.Create(
                    () =>
                        {
                            adornerSubscription.Dispose();
                            addItemSubscription.Dispose();
                            context.IsToolInputSurfaceActive = false;
                            context.PopCursor();
                        });
            }

            /// <summary>
            /// Input ends when the newest point equals the previous one, and a Commit marker is
            /// then added as the new head. Lists with fewer than two points are returned unchanged.
            /// </summary>
            private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> points)
            {
                if (points.Count >= 2 && points.Head == points.Tail.Head)
                {
                    return points.Add(PointInfo.Commit());
                }

                return points;
            }

            /// <summary>
            /// The preview takes the context's current stroke colour and width, and its Points are
            /// filled in by the adorner subscription.
            /// </summary>
            private Polyline CreateAdorner(IImageEditorToolContext context)
            {
                return new Polyline
                           {
                               Stroke = new SolidColorBrush(context.StrokeColor),
                               StrokeThickness = context.StrokeWidth
                           };
            }
        }
        #endregion
    }
}
