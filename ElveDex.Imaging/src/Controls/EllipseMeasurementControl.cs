/*
 * Draws an ellipse measurement and lets the user create, move and resize it. The ellipse is
 * defined by the two opposite corners of its bounding box, Model.Point1 and Model.Point2, which
 * are stored in image units and multiplied by ScaleX/ScaleY to get control units. OnRender draws
 * the outline, a dashed frame when the figure is selected, and the info text. The resize handles
 * from GetAdorners write Point1/Point2 directly and then call MoveAdorners. The center handles
 * instead broadcast a MoveFigureMessage, which MoveFigure applies to every control whose model Id
 * is in that message. The nested EditorTool turns pointer input into a live preview ellipse and,
 * once input is committed, into a new model.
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
    public class EllipseMeasurementControl : MeasurementControlBase<EllipseMeasurementModel>
    {
        public static readonly IImageEditorTool Tool = new EditorTool();

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            var model = Model;
            if (model != null)
            {
                // The center is the midpoint of the two corners in control units; e.g. Point1
                // (10,20), Point2 (30,60) at scale 2 gives (40,80).
                var center = new Point((model.Point1.X + model.Point2.X) * ScaleX / 2, (model.Point1.Y + model.Point2.Y) * ScaleY / 2);
                // The radii are half the model's Width/Height in control units, less half a pixel;
                // e.g. Width 20 at ScaleX 2 gives a radius of 19.5.
                var width = model.Width * ScaleX / 2 - 0.5;
                var height = model.Height * ScaleY / 2 - 0.5;
                drawingContext.DrawEllipse(
                    null,
                    StrokeSensitivePen,
                    center,
                    width,
                    height);
                // The colored pen is drawn after StrokeSensitivePen, so it sits on top of that
                // outline.
                drawingContext.DrawEllipse(
                    null,
                    new Pen(new SolidColorBrush(model.Color), AppropriateThickness),
                    center,
                    width,
                    height);
                // The frame appears only when the figure is selected and RenderSelection is on.
                if (IsSelected && RenderSelection)
                {
                    //frame
                    var guidelines = new GuidelineSet();
                    var point1 = new Point(model.Point1.X * ScaleX, model.Point1.Y * ScaleY);
                    var point2 = new Point(model.Point2.X * ScaleX, model.Point2.Y * ScaleY);
                    var halfThickness = AppropriateThickness / 2;
                    // Guidelines sit at each frame edge shifted by half the pen thickness, so WPF
                    // snaps the dashed lines to whole device pixels instead of blurring them
                    // across two.
                    guidelines.GuidelinesY.Add(point1.Y + halfThickness);
                    guidelines.GuidelinesX.Add(point1.X + halfThickness);
                    guidelines.GuidelinesY.Add(point2.Y + halfThickness);
                    guidelines.GuidelinesX.Add(point2.X + halfThickness);
                    drawingContext.PushGuidelineSet(guidelines);
                    var tempPen = new Pen(new SolidColorBrush(SelectedFigureColor), AppropriateThickness) { DashStyle = DashStyles.Dash };

                    // The Rect constructor normalizes the two corners, so the frame is correct
                    // whichever corner is Point1.
                    var rect = new Rect(point1, point2);
                    drawingContext.DrawRectangle(null, tempPen, rect);
                    // Pop removes the guideline set, so DrawInfo below is not snapped to the
                    // frame's guidelines.
                    drawingContext.Pop();
                }

                DrawInfo(drawingContext, model);
            }
        }

        protected override ReadOnlyCollection<IAdorner> GetAdorners()
        {
            // The whole bounding rectangle is this handle's hit geometry. Dragging anywhere inside
            // the box moves the figure through AdornerCenterActionMove.
            var move = new MoveAdorner<EllipseMeasurementControl>(ImageEditorServices, this, e => e.Model.Center)
            {
                Cursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
                GetGeometry = (p, d) => Tuple.Create<Geometry, GuidelineSet>(new RectangleGeometry(new Rect(new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY), new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY))), new GuidelineSet()),
                ActionMove = AdornerCenterActionMove
            };
            // Each edge handle sits at the midpoint of one side and is limited to one axis.
            var borderLeftAdorner = new Adorner<EllipseMeasurementControl>(ImageEditorServices, this, e => new Point(e.Model.Point1.X, (e.Model.Point1.Y + e.Model.Point2.Y) / 2))
            {
                MoveDirections = Adorner<EllipseMeasurementControl>.MoveDirection.Horizontal,
                Cursor = Cursors.SizeWE,
                ActionMove = (e, ids, p) =>
                {
                    // Only Point1.X changes. Both Y values stay the same, so after MoveAdorners
                    // the handle is still at the midpoint of the left side.
                    e.Model.Point1 = new Point(p.X, e.Model.Point1.Y);
                    // MoveAdorners places every handle again from the updated corners. Without it,
                    // the other handles would stay at their old positions.
                    e.MoveAdorners();
                }
            };
            var borderTopAdorner = new Adorner<EllipseMeasurementControl>(ImageEditorServices, this, e => new Point((e.Model.Point1.X + e.Model.Point2.X) / 2, e.Model.Point1.Y))
            {
                MoveDirections = Adorner<EllipseMeasurementControl>.MoveDirection.Vertical,
                Cursor = Cursors.SizeNS,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point1 = new Point(e.Model.Point1.X, p.Y);
                    e.MoveAdorners();
                }
            };
            var borderRightAdorner = new Adorner<EllipseMeasurementControl>(ImageEditorServices, this, e => new Point(e.Model.Point2.X, (e.Model.Point1.Y + e.Model.Point2.Y) / 2))
            {
                MoveDirections = Adorner<EllipseMeasurementControl>.MoveDirection.Horizontal,
                Cursor = Cursors.SizeWE,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point2 = new Point(p.X, e.Model.Point2.Y);
                    e.MoveAdorners();
                }
            };
            var borderBottomAdorner = new Adorner<EllipseMeasurementControl>(ImageEditorServices, this, e => new Point((e.Model.Point1.X + e.Model.Point2.X) / 2, e.Model.Point2.Y))
            {
                MoveDirections = Adorner<EllipseMeasurementControl>.MoveDirection.Vertical,
                Cursor = Cursors.SizeNS,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point2 = new Point(e.Model.Point2.X, p.Y);
                    e.MoveAdorners();
                }
            };
            // This second center handle has the same move action, but it is drawn with
            // AdornerCenterColor as its fill.
            var adorner = new MoveAdorner<EllipseMeasurementControl>(ImageEditorServices, this, e => e.Model.Center)
            {
                FillColor = AdornerCenterColor,
                ActionMove = AdornerCenterActionMove
            };
            // The corner handles are placed as follows: adorner1 at Point1, adorner3 at Point2,
            // adorner2 at (Point2.X, Point1.Y) and adorner4 at (Point1.X, Point2.Y).
            var adorner1 = new Adorner<EllipseMeasurementControl>(ImageEditorServices, this, e => e.Model.Point1)
            {
                Cursor = Cursors.SizeNWSE,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point1 = p;
                    e.MoveAdorners();
                }
            };
            var adorner2 = new Adorner<EllipseMeasurementControl>(ImageEditorServices, this, e => new Point(e.Model.Point2.X, e.Model.Point1.Y))
            {
                Cursor = Cursors.SizeNESW,
                ActionMove = (e, ids, p) =>
                {
                    // A mixed corner splits the dragged point across both stored corners. Dragging
                    // adorner2 to (50,5) with corners (10,20)-(30,60) gives Point1 (10,5) and
                    // Point2 (50,60).
                    e.Model.Point1 = new Point(e.Model.Point1.X, p.Y);
                    e.Model.Point2 = new Point(p.X, e.Model.Point2.Y);
                    e.MoveAdorners();
                }
            };
            var adorner3 = new Adorner<EllipseMeasurementControl>(ImageEditorServices, this, e => e.Model.Point2)
            {
                Cursor = Cursors.SizeNWSE,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point2 = p;
                    e.MoveAdorners();
                }
            };
            var adorner4 = new Adorner<EllipseMeasurementControl>(ImageEditorServices, this, e => new Point(e.Model.Point1.X, e.Model.Point2.Y))
            {
                Cursor = Cursors.SizeNESW,
                ActionMove = (e, ids, p) =>
                {
                    e.Model.Point1 = new Point(p.X, e.Model.Point1.Y);
                    e.Model.Point2 = new Point(e.Model.Point2.X, p.Y);
                    e.MoveAdorners();
                }
            };
            // The info handle from GetInfoAdorner is appended after the ellipse's own handles.
            return new List<IAdorner>
            {
                move,
                borderLeftAdorner,
                borderTopAdorner,
                borderRightAdorner,
                borderBottomAdorner,
                adorner,
                adorner1,
                adorner2,
                adorner3,
                adorner4,
                GetInfoAdorner()
            }.AsReadOnly();
        }

        /// <summary>
        /// Builds the offset from the current center to the dragged position; e.g. center (20,40)
        /// dragged to (25,38) gives (5,-2). The offset is broadcast with all given model ids, so
        /// every listed figure moves. This control changes only when its own MoveFigure receives
        /// the message.
        /// </summary>
        private static void AdornerCenterActionMove(EllipseMeasurementControl e, HashSet<Guid> modelIds, Point newPoint)
        {
            var moveV = new Vector(newPoint.X - e.Model.Center.X, newPoint.Y - e.Model.Center.Y);
            MoveFigureMessage.SendWith(new MoveFigureMessageData(modelIds, moveV));
        }

        protected override void MoveFigure(MoveFigureMessage obj)
        {
            if (obj == null)
            {
                return;
            }
            // Controls whose model Id is not in the message ignore it.
            if (obj.Data.ModelIds.Contains(Model.Id))
            {
                // Both corners shift by the same vector, so the size is kept and only the position
                // changes.
                Model.Point1 += obj.Data.Vector;
                Model.Point2 += obj.Data.Vector;
                MoveAdorners();
            }
        }

        /// <summary>
        /// Moving and referencing the figure both use the ellipse center.
        /// </summary>
        public override Point ReferencePoint => Model.Center;

        /// <summary>
        /// Drawing tool that creates new ellipse measurements from pointer input.
        /// </summary>
        private class EditorTool : ImageEditorToolBase
        {
            /// <summary>
            /// Pushes the drawing cursor, turns on the tool input surface and starts two
            /// subscriptions. The returned disposable undoes all of this: it disposes both
            /// subscriptions, turns the surface off and pops the cursor. Disposing it is what
            /// restores the previous cursor.
            /// </summary>
            public override IDisposable Attach(IImageEditorToolContext context)
            {
                var cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/DrawEllipse.cur");
                context.PushCursor(cursor);
                context.IsToolInputSurfaceActive = true;
                var adornerSubscription = GetAdornerPoints(context, CreateAdorner, Complete).Subscribe(data =>
                {
                    var (scaleX, scaleY) = (context.ScaleX, context.ScaleY);
                    var ellipse = data.Adorner;
                    // The point sequence is reversed, and only its first two entries are read.
                    var points = data.Points.Reverse().ToArray();
                    // The preview box uses the minimum coordinates as its top-left and the
                    // absolute differences as its size, all scaled. For example, (30,10) and
                    // (10,50) at scale 1 give left 10, top 10, width 20 and height 40.
                    var left = Math.Min(points[0].Point.X, points[1].Point.X) * scaleX;
                    var top = Math.Min(points[0].Point.Y, points[1].Point.Y) * scaleY;
                    ellipse.Width = Math.Abs(points[0].Point.X - points[1].Point.X) * scaleX;
                    ellipse.Height = Math.Abs(points[0].Point.Y - points[1].Point.Y) * scaleY;
                    context.AdornerService.AddAdorner(ellipse, left, top);
                });
                // Complete is passed here as well, so the final points are issued once two fixed
                // points have been committed.
                var addItemSubscription = GetFinalPoints(context, Complete).Subscribe(async x =>
                {
                    // After the reversal, points[0] becomes Point1 and points[1] becomes Point2.
                    var points = x.Select(y => y.Point).Reverse().ToArray();
                    // Two identical points would give a zero-size ellipse, so no model is created.
                    // Only exact equality is rejected: a box with zero width but some height is
                    // still added.
                    if (points[0] != points[1])
                    {
                        var data = new EllipseMeasurementModel
                        {
                            UserId = context.GenerateId(typeof(EllipseMeasurementModel)),
                            Color = context.StrokeColor,
                            StrokeWidth = context.StrokeWidth,
                            FontFamily = context.ItemsFontFamily,
                            FontSize = context.ItemsFontSize,
                            Point1 = points[0],
                            Point2 = points[1]
                        };
                        await AddGraphicPrimitive(context, data, true);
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

            /// <summary>
            /// The preview uses the current stroke color and width. The width is not scaled, unlike
            /// the preview's size and position.
            /// </summary>
            private Ellipse CreateAdorner(IImageEditorToolContext context)
            {
                return new Ellipse
                {
                    Stroke = new SolidColorBrush(context.StrokeColor),
                    StrokeThickness = context.StrokeWidth
                };
            }

            /// <summary>
            /// Appends a commit marker once at least two points exist and the head point is Fixed.
            /// Otherwise the list is returned unchanged, and input continues.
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
    }
}
