/*
 * Draws a three-point angle measurement as two segments meeting at Point2, converting model
 * coordinates to view coordinates with ScaleX and ScaleY, and offers adorners for dragging each
 * point or moving the whole figure. A whole-figure drag does not change the model directly.
 * OnActionMove broadcasts a MoveFigureMessage, and MoveFigure applies its vector to every control
 * whose model Id is in the message. The nested editor tool reads pointer input as two streams: one
 * redraws a preview polyline, and the other turns a committed list of points into a new model that
 * it passes to AddGraphicPrimitive. Attach returns a disposable that undoes its setup in reverse
 * order.
 */
namespace ElveDex.Imaging.Controls
{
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
    using Common.Functional;
    using Common.Messages;
    using Models;
    using Tools;
    public class AngleMeasurementControl : MeasurementControlBase<AngleMeasurementModel>
    {
        /// <summary>
        /// Single static instance of the nested tool, so every control of this type exposes the
        /// same tool object.
        /// </summary>
        public static readonly IImageEditorTool Tool = new EditorTool();

        /// <summary>
        /// Model points are in image coordinates and are multiplied by the scale factors, so Point1
        /// (10,20) with ScaleX 2 and ScaleY 0.5 is drawn at (20,10).
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (Model != null)
            {
                var p1 = new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY);
                var p2 = new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY);
                var p3 = new Point(Model.Point3.X * ScaleX, Model.Point3.Y * ScaleY);
                var guidelines = new GuidelineSet();
                // WPF guidelines are placed half a pen width past each point so the strokes snap
                // to device pixels; with thickness 3 a point at x=20 gets a guideline at 21.5.
                var halfThickness = AppropriateThickness / 2;
                guidelines.GuidelinesY.Add(p1.Y + halfThickness);
                guidelines.GuidelinesX.Add(p1.X + halfThickness);
                guidelines.GuidelinesY.Add(p2.Y + halfThickness);
                guidelines.GuidelinesX.Add(p2.X + halfThickness);
                guidelines.GuidelinesY.Add(p3.Y + halfThickness);
                guidelines.GuidelinesX.Add(p3.X + halfThickness);
                drawingContext.PushGuidelineSet(guidelines);
                // StrokeSensitivePen strokes are drawn first, so the strokes in the model's colour
                // that follow lie on top of them.
                drawingContext.DrawLine(StrokeSensitivePen, p1, p2);
                drawingContext.DrawLine(StrokeSensitivePen, p3, p2);
                drawingContext.DrawLine(new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), p1, p2);
                drawingContext.DrawLine(new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), p3, p2);
                // The dashed selection strokes are drawn last so they lie over the coloured lines,
                // and only when the control is selected and RenderSelection is set.
                if (IsSelected && RenderSelection)
                {
                    var selectionPen = new Pen(new SolidColorBrush(SelectedFigureColor), AppropriateThickness)
                    {
                        DashStyle = DashStyles.Dash
                    };
                    drawingContext.DrawLine(selectionPen, p1, p2);
                    drawingContext.DrawLine(selectionPen, p3, p2);
                }
                // Pop matches PushGuidelineSet, so DrawInfo draws without the point guidelines.
                drawingContext.Pop();
                DrawInfo(drawingContext, Model);
            }
        }

        protected override ReadOnlyCollection<IAdorner> GetAdorners()
        {
            // This move adorner uses a custom cursor and a GetGeometry that returns both segments
            // in view coordinates; the second move adorner further down has neither and only
            // shares the move action.
            var moveAdorner = new MoveAdorner<AngleMeasurementControl>(ImageEditorServices, this, e => e.Model.Center, false)
            {
                Cursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
                GetGeometry = (p, d) =>
                {
                    var p1 = new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY);
                    var p2 = new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY);
                    var p3 = new Point(Model.Point3.X * ScaleX, Model.Point3.Y * ScaleY);
                    var lineGeometry1 = new LineGeometry(p1, p2);
                    var lineGeometry2 = new LineGeometry(p3, p2);
                    // Taking Figures[0] from each line geometry joins the two segments into one
                    // PathGeometry with two separate open figures.
                    var figures = new PathFigureCollection
                    {
                        PathGeometry.CreateFromGeometry(lineGeometry1).Figures[0], 
                        PathGeometry.CreateFromGeometry(lineGeometry2).Figures[0],
                    };
                    return new Tuple<Geometry, GuidelineSet>(new PathGeometry { Figures = figures }, new GuidelineSet());
                },
                ActionMove = OnActionMove
            };
            var adorner1 = new Adorner<AngleMeasurementControl>(ImageEditorServices, this, e => e.Model.Point1, false)
            {
                Cursor = Cursors.SizeAll,
                ActionMove = (e, ids, p) =>
                {
                    // Dragging a single point writes it straight into the model and then
                    // repositions all adorners to match the new shape.
                    e.Model.Point1 = p;
                    e.MoveAdorners();
                }
            };
            var adorner2 = new Adorner<AngleMeasurementControl>(ImageEditorServices, this, e => e.Model.Point2, false)
            {
                Cursor = Cursors.SizeAll,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point2 = p;
                    e.MoveAdorners();
                }
            };
            var adorner3 = new Adorner<AngleMeasurementControl>(ImageEditorServices, this, e => e.Model.Point3, false)
            {
                Cursor = Cursors.SizeAll,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point3 = p;
                    e.MoveAdorners();
                }
            };
            var moveAdorner1 = new MoveAdorner<AngleMeasurementControl>(ImageEditorServices, this, e => e.Model.Center, false)
            {
                ActionMove = OnActionMove
            };
            // The list holds six adorners: the two centre move adorners, one adorner for each
            // point, and the info adorner from the base class.
            return new List<IAdorner> { moveAdorner, adorner1, adorner2, adorner3, moveAdorner1, GetInfoAdorner() }.AsReadOnly();
        }

        /// <summary>
        /// The offset runs from the model's current Center to the drag point, so Center (50,50) and
        /// newPoint (60,45) give vector (10,-5), which is sent for every id in modelIds.
        /// </summary>
        private void OnActionMove(AngleMeasurementControl e, HashSet<Guid> modelIds, Point newPoint)
        {
            var center = e.Model.Center;
            var vector = new Vector(newPoint.X - center.X, newPoint.Y - center.Y);
            MoveFigureMessage.SendWith(new MoveFigureMessageData(modelIds, vector), null);
        }

        /// <summary>
        /// A null message is ignored. Adding the same vector to all three points keeps the angle
        /// and the segment lengths, and the adorners are moved afterwards so they follow the
        /// figure.
        /// </summary>
        protected override void MoveFigure(MoveFigureMessage obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj.Data.ModelIds.Contains(Model.Id))
            {
                Model.Point1 += obj.Data.Vector;
                Model.Point2 += obj.Data.Vector;
                Model.Point3 += obj.Data.Vector;
                MoveAdorners();
            }
        }

        /// <summary>
        /// The reference point is the first clicked point, not the vertex.
        /// </summary>
        public override Point ReferencePoint => Model.Point1;

        private class EditorTool : ImageEditorToolBase
        {
            /// <summary>
            /// The custom cursor is pushed and the input surface is activated before the
            /// subscriptions start; the returned disposable undoes these steps in reverse order.
            /// </summary>
            public override IDisposable Attach(IImageEditorToolContext context)
            {
                Cursor cursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/DrawAngle.cur");
                context.PushCursor(cursor);
                context.IsToolInputSurfaceActive = true;
                var adornerSubscription = GetAdornerPoints(context, CreateAdorner, Complete, null)
                    .Subscribe(data =>
                    {
                        var polyline = data.Adorner;
                        var scaleX = context.ScaleX;
                        var scaleY = context.ScaleY;
                        // Complete adds Commit at the head, so the newest point is first; Reverse
                        // puts the points in click order, and DistinctUntilChanged drops repeated
                        // points such as a double click, so A,A,B draws as A,B.
                        var points =
                            data.Points.Select(x => x.Point)
                                .Reverse()
                                .DistinctUntilChanged()
                                .Select(point => new Point(point.X * scaleX, point.Y * scaleY));
                        polyline.Points = new PointCollection(points);
                        // The preview polyline is already in view coordinates, so it is added with
                        // a zero offset.
                        context.AdornerService.AddAdorner(polyline, 0d, 0d);
                    });
                // Switch keeps only the latest input sequence, and the filter passes only lists
                // whose newest entry is the Commit marker.
                var addItemSubscription =
                    GetInputPoints(context, Complete, true)
                        .Switch()
                        .Where(x => !x.IsEmpty && x.Head.Type == PointType.Commit)
                        .Subscribe(async data =>
                        {
                            // Listed oldest first and read up to the first Commit, so clicks A, A,
                            // B, C followed by a commit give [A, B, C].
                            List<Point> points =
                                data.Reverse()
                                .TakeWhile(x => x.Type != PointType.Commit)
                                .Select(x => x.Point)
                                .DistinctUntilChanged()
                                .ToList();
                            // Return or Space can commit before three distinct points exist;
                            // such input adds nothing.
                            if (points.Count < 3) return;
                            // The second distinct point becomes Point2, the vertex that both
                            // rendered segments share; colour, width and font are taken from the
                            // context at commit time.
                            var model = new AngleMeasurementModel
                            {
                                UserId = context.GenerateId(typeof(AngleMeasurementModel)),
                                Color = context.StrokeColor,
                                StrokeWidth = context.StrokeWidth,
                                FontFamily = context.ItemsFontFamily,
                                FontSize = context.ItemsFontSize,
                                Point1 = points[0],
                                Point2 = points[1],
                                Point3 = points[2],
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
            /// The preview uses the context's stroke colour and width at the moment the adorner is
            /// created.
            /// </summary>
            private Polyline CreateAdorner(IImageEditorToolContext context)
            {
                return new Polyline { Stroke = new SolidColorBrush(context.StrokeColor), StrokeThickness = context.StrokeWidth };
            }

            /// <summary>
            /// TakeWhile runs from the newest entry here with no Reverse, so it counts only points
            /// after the most recent Commit; Fixed B, B, A has three entries but only two distinct
            /// points, so the list is returned unchanged.
            /// </summary>
            private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list)
            {
                // Commit is appended only once the newest point is Fixed and there are at least
                // three distinct points, so a moving preview point or a repeated click never
                // finishes the figure.
                if (list.Count >= 3 && list.Head.Type == PointType.Fixed &&
                    list.TakeWhile(x => x.Type != PointType.Commit).Select(x => x.Point).DistinctUntilChanged().Count() >= 3)
                {
                    return list.Add(PointInfo.Commit());
                }
                return list;
            }
        }
    }
}
