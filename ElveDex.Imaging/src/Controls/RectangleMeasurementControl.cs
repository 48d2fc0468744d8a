/*
 * Provides a rectangle measurement figure for an image editor: a drawing tool, on-canvas
 * rendering, and drag handles. While the tool is attached, a preview rectangle tracks the pointer
 * and a committed point pair becomes a new RectangleMeasurementModel. The control draws the
 * model's two corner points scaled by ScaleX/ScaleY. Its handles edit Point1 and Point2 directly
 * or broadcast a MoveFigureMessage. MoveFigure applies that message to every control whose model
 * id it lists.
 */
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
using ElveDex.Common.Functional;
using ElveDex.Common.Messages;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Tools;
using Microsoft.Runtime.CompilerServices;

namespace ElveDex.Imaging.Controls
{
    public class RectangleMeasurementControl : MeasurementControlBase<RectangleMeasurementModel>
    {
        /// <summary>
        /// Shared stateless tool instance; all per-session state lives in the closures created by
        /// Attach and released by its returned disposable.
        /// </summary>
        public static readonly IImageEditorTool Tool = new EditorTool();

        private class EditorTool : ImageEditorToolBase
        {
            /// <summary>
            /// Pushes the drawing cursor, enables the input surface and opens two subscriptions,
            /// one for the live preview and one for final points. The returned disposable undoes
            /// all of this, so disposing it is the only way to detach the tool cleanly.
            /// </summary>
            public override IDisposable Attach(IImageEditorToolContext context)
            {
                var cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/DrawRectangle.cur");
                context.PushCursor(cursor);
                context.IsToolInputSurfaceActive = true;

                // The preview subscription receives each adorner update together with its
                // accumulated points; Complete is passed so the stream can tell when a drawing is
                // finished.
                var adornerSubscription = GetAdornerPoints(context, CreateAdorner, x => Complete(x)).Subscribe(
                    data =>
                    {
                        var scaleX = context.ScaleX;
                        var scaleY = context.ScaleY;

                        var adorner = data.Adorner;
                        // Reversed before indexing, so points[0] is the list's last element and
                        // points[1] its second-to-last.
                        var points = data.Points.Reverse().ToArray();

                        // The corner is taken from the smaller coordinates so the preview works in
                        // any drag direction; e.g. points (10,40) and (30,20) at scale 2 give left
                        // 20, top 40, width 40, height 40.
                        var left = Math.Min(points[0].Point.X, points[1].Point.X) * scaleX;
                        var top = Math.Min(points[0].Point.Y, points[1].Point.Y) * scaleY;

                        adorner.Width = (Math.Abs(points[0].Point.X - points[1].Point.X)) * scaleX;
                        adorner.Height = (Math.Abs(points[0].Point.Y - points[1].Point.Y)) * scaleY;

                        context.AdornerService.AddAdorner(adorner, left, top);
                    });

                var addItemSubscription = GetFinalPoints(context, x => Complete(x)).Subscribe(
                    async x =>
                    {
                        // The same reversal as the preview, so the stored Point1/Point2 match the
                        // corners the preview showed.
                        var points = x.Select(y => y.Point).Reverse().ToArray();
                        // Skips only a pair of identical points; a rectangle of zero width but
                        // non-zero height is still added.
                        if (points[0] != points[1])
                        {
                            var model = new RectangleMeasurementModel
                            {
                                UserId = context.GenerateId(typeof(RectangleMeasurementModel)),
                                Color = context.StrokeColor,
                                StrokeWidth = context.StrokeWidth,
                                FontFamily = context.ItemsFontFamily,
                                FontSize = context.ItemsFontSize,
                                Point1 = points[0],
                                Point2 = points[1]
                            };

                            // The model keeps unscaled image coordinates; scaling is applied only
                            // when rendering.
                            await AddGraphicPrimitive(context, model, true);
                        }
                    });

                return Disposable.Create(() =>
                                         {
                                             // Subscriptions are disposed before the input surface
                                             // and cursor are restored, so no late event reaches a
                                             // detached context.
                                             adornerSubscription.Dispose();
                                             addItemSubscription.Dispose();

                                             context.IsToolInputSurfaceActive = false;
                                             context.PopCursor();
                                         });
            }

            private Rectangle CreateAdorner(IImageEditorToolContext context)
            {
                return new Rectangle
                       {
                           Stroke = new SolidColorBrush(context.StrokeColor),
                           StrokeThickness = context.StrokeWidth
                       };
            }

            /// <summary>
            /// Appends a commit marker once at least two points exist and the head point is fixed;
            /// otherwise it returns the list unchanged, letting drawing continue.
            /// </summary>
            private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list)
            {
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
                // Model points are in image space and are multiplied by the current zoom before
                // drawing.
                var p1 = new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY);
                var p2 = new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY);

                // Rect normalizes the two points, so either corner order draws the same rectangle.
                var rect = new Rect(p1, p2);

                // Guidelines at each edge, offset by half the stroke thickness, snap the stroke to
                // device pixels so thin lines stay sharp rather than blurred across two pixels.
                var guidelineSet = new GuidelineSet();
                var halfThickness = AppropriateThickness / 2.0;
                guidelineSet.GuidelinesY.Add(p1.Y + halfThickness);
                guidelineSet.GuidelinesX.Add(p1.X + halfThickness);
                guidelineSet.GuidelinesY.Add(p2.Y + halfThickness);
                guidelineSet.GuidelinesX.Add(p2.X + halfThickness);
                drawingContext.PushGuidelineSet(guidelineSet);

                // The hit-test pen is drawn first, then the coloured stroke on top; the dashed
                // selection outline is drawn last so it shows over both.
                drawingContext.DrawRectangle(null, StrokeSensitivePen, rect);
                drawingContext.DrawRectangle(null, new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), rect);

                if (IsSelected && RenderSelection)
                {
                    var selectionPen = new Pen(new SolidColorBrush(SelectedFigureColor), AppropriateThickness) { DashStyle = DashStyles.Dash };
                    drawingContext.DrawRectangle(null, selectionPen, rect);
                }

                // Matches PushGuidelineSet; the info text drawn afterwards is therefore not
                // affected by the guidelines.
                drawingContext.Pop();

                DrawInfo(drawingContext, Model);
            }
        }

        protected override ReadOnlyCollection<IAdorner> GetAdorners()
        {
            // Its geometry covers the whole scaled rectangle, so dragging anywhere on the figure
            // moves it via AdornerCenterActionMove.
            var centerAdorner = new MoveAdorner<RectangleMeasurementControl>(ImageEditorServices, this, e => e.Model.Center)
            {
                Cursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
                GetGeometry = (p, distance) => new Tuple<Geometry, GuidelineSet>(
                    new RectangleGeometry(new Rect(new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY), new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY))),
                    new GuidelineSet()),
                ActionMove = AdornerCenterActionMove,
            };
            // Edge handles sit at the midpoint of a side and are limited to one axis; this one
            // changes only Point1.X. Each edge or vertex handle calls MoveAdorners so the
            // remaining handles follow the new shape.
            var od1Adorner = new Adorner<RectangleMeasurementControl>(ImageEditorServices, this, e => new Point(e.Model.Point1.X, ((e.Model.Point1.Y + e.Model.Point2.Y) / 2.0)))
            {
                MoveDirections = Adorner<RectangleMeasurementControl>.MoveDirection.Horizontal,
                Cursor = Cursors.SizeWE,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point1 = new Point(p.X, e.Model.Point1.Y);
                    e.MoveAdorners();
                }
            };
            var ve1Adorner = new Adorner<RectangleMeasurementControl>(ImageEditorServices, this, e => new Point(((e.Model.Point1.X + e.Model.Point2.X) / 2.0), e.Model.Point1.Y))
            {
                MoveDirections = Adorner<RectangleMeasurementControl>.MoveDirection.Vertical,
                Cursor = Cursors.SizeNS,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point1 = new Point(e.Model.Point1.X, p.Y);
                    e.MoveAdorners();
                }
            };
            var od2Adorner = new Adorner<RectangleMeasurementControl>(ImageEditorServices, this, e => new Point(e.Model.Point2.X, ((e.Model.Point1.Y + e.Model.Point2.Y) / 2.0)))
            {
                MoveDirections = Adorner<RectangleMeasurementControl>.MoveDirection.Horizontal,
                Cursor = Cursors.SizeWE,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point2 = new Point(p.X, e.Model.Point2.Y);
                    e.MoveAdorners();
                }
            };
            var ve2Adorner = new Adorner<RectangleMeasurementControl>(ImageEditorServices, this, e => new Point(((e.Model.Point1.X + e.Model.Point2.X) / 2.0), e.Model.Point2.Y))
            {
                MoveDirections = Adorner<RectangleMeasurementControl>.MoveDirection.Vertical,
                Cursor = Cursors.SizeNS,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point2 = new Point(e.Model.Point2.X, p.Y);
                    e.MoveAdorners();
                }
            };
            // A second center handle sharing the same move action, but without the custom cursor
            // or whole-figure geometry.
            var moveP1Adorner = new MoveAdorner<RectangleMeasurementControl>(ImageEditorServices, this, e => e.Model.Center)
            {
                ActionMove = AdornerCenterActionMove,
            };
            var p1Adorner = new Adorner<RectangleMeasurementControl>(ImageEditorServices, this, e => e.Model.Point1)
            {
                Cursor = Cursors.SizeNWSE,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point1 = p;
                    e.MoveAdorners();
                }
            };
            // Placed at (Point2.X, Point1.Y), so dragging it writes the Y into Point1 and the X
            // into Point2, moving the two corners that define this vertex.
            var topRightVertexAdorner = new Adorner<RectangleMeasurementControl>(ImageEditorServices, this, e => new Point(e.Model.Point2.X, e.Model.Point1.Y))
            {
                Cursor = Cursors.SizeNESW,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point1 = new Point(e.Model.Point1.X, p.Y);
                    e.Model.Point2 = new Point(p.X, e.Model.Point2.Y);
                    e.MoveAdorners();
                }
            };
            var p2Adorner = new Adorner<RectangleMeasurementControl>(ImageEditorServices, this, e => e.Model.Point2)
            {
                Cursor = Cursors.SizeNWSE,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point2 = p;
                    e.MoveAdorners();
                }
            };
            // Mirror of the handle at (Point2.X, Point1.Y): X goes to Point1 and Y to Point2.
            var bottomLeftVertexAdorner = new Adorner<RectangleMeasurementControl>(ImageEditorServices, this, e => new Point(e.Model.Point1.X, e.Model.Point2.Y))
            {
                Cursor = Cursors.SizeNESW,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point1 = new Point(p.X, e.Model.Point1.Y);
                    e.Model.Point2 = new Point(e.Model.Point2.X, p.Y);
                    e.MoveAdorners();
                }
            };

            // The list holds eleven handles, including the info adorner from the base class; its
            // order is the order the base class receives them.
            return new List<IAdorner>
                   {
                       centerAdorner,
                       od1Adorner,
                       ve1Adorner,
                       od2Adorner,
                       ve2Adorner,
                       moveP1Adorner,
                       p1Adorner,
                       topRightVertexAdorner,
                       p2Adorner,
                       bottomLeftVertexAdorner,
                       GetInfoAdorner()
                   }.AsReadOnly();
        }

        /// <summary>
        /// Does not move the model itself; it sends the offset from the current center to all
        /// listeners, so every selected figure in modelIds moves by the same amount. E.g. center
        /// (50,50) dragged to (60,45) sends delta (10,-5).
        /// </summary>
        private static void AdornerCenterActionMove(RectangleMeasurementControl e, HashSet<Guid> modelIds, Point newPoint)
        {
            var center = e.Model.Center;
            var delta = newPoint - center;

            MoveFigureMessage.SendWith(new MoveFigureMessageData(modelIds, delta), null);
        }

        /// <summary>
        /// Receives the broadcast from AdornerCenterActionMove, so this control moves even when
        /// another figure's handle started the drag.
        /// </summary>
        protected override void MoveFigure(MoveFigureMessage obj)
        {
            if (obj == null)
            {
                return;
            }

            // Only figures listed in the message move; shifting both points by the same vector
            // keeps width and height unchanged.
            if (obj.Data.ModelIds.Contains(Model.Id))
            {
                Model.Point1 += obj.Data.Vector;
                Model.Point2 += obj.Data.Vector;

                MoveAdorners();
            }
        }

        /// <summary>
        /// The figure's reference position is its first stored corner, not the top-left of the
        /// normalized rectangle.
        /// </summary>
        public override Point ReferencePoint
        {
            get { return Model.Point1; }
        }
    }
}
