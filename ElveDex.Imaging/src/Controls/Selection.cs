/*
 * Implements a selection tool for an image editor: clicking picks graphic primitives, dragging
 * draws a dashed rubber-band rectangle and selects by area, and hovering over a primitive swaps
 * the cursor. Attach wires three observable point streams from the base class to these handlers
 * and returns one disposable that undoes the setup. Point and rectangle selection both run WPF hit
 * tests on the primitives layer, whose callbacks fill per-tool lists or select directly. The
 * tool's fields hold state between calls, including whether a primary selection already exists,
 * which decides if the next selected control becomes primary or secondary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Catel.IoC;
using ElveDex.Common.Functional;
using ElveDex.Common.Services;
using ElveDex.Imaging.Tools;
using Cursors = System.Windows.Input.Cursors;

namespace ElveDex.Imaging.Controls
{
    public class Selection
    {
        /// <summary>
        /// A single shared instance, so the fields of EditorTool carry over between attachments.
        /// </summary>
        public static readonly IImageEditorTool Tool = new EditorTool();

        private class EditorTool : ImageEditorToolBase
        {
            /// <summary>
            /// Filled by PointResultCallback during one click hit test and cleared when SelectPoint
            /// ends; WPF reports hits topmost first, so First() is the topmost primitive.
            /// </summary>
            private readonly List<IGraphicPrimitiveControl> controlsUnderPoint = new List<IGraphicPrimitiveControl>();
            /// <summary>
            /// Filled by ChangeCursorResultCallback and cleared after each ChangeCursor call.
            /// </summary>
            private readonly List<IGraphicPrimitiveControl> controlsUnderMouse = new List<IGraphicPrimitiveControl>();
            /// <summary>
            /// Records whether the mouse-over cursor is currently pushed, so each push is matched
            /// by exactly one pop on the context's cursor stack.
            /// </summary>
            private Cursor pushedCursor = Cursors.None;
            private Cursor mouseoverCursor = Cursors.None;
            /// <summary>
            /// When false, the next control passed to SelectControl becomes the primary selection;
            /// otherwise it becomes secondary.
            /// </summary>
            private bool isPrimarySelectionExists;

            public override IDisposable Attach(IImageEditorToolContext context)
            {
                mouseoverCursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur");
                pushedCursor = Cursors.None;
                // The Arrow pushed here is popped by the returned disposable, keeping the cursor
                // stack balanced.
                context.PushCursor(Cursors.Arrow);
                context.IsSelectionSurfaceActive = true;
                ServiceLocator.Default.RegisterInstance(typeof (IAdornerService), context.AdornerService);

                var adornerSubscription = GetAdornerPoints(context, CreateAdorner, Complete, context.SelectionSurface)
                    .Subscribe(data => AddAdorner(context, data));

                var addItemSubscription =
                    GetFinalPoints(context, Complete)
                        .Subscribe(x =>
                        {
                            AddFinalPoint(context, x);
                            // Notifies listeners once the selection may have changed after a
                            // completed gesture.
                            context.SelectionStateObservable.OnNext(global::System.Reactive.Unit.Default);
                        });

                var addMouseMoveSubscription =
                    GetMouseMovePoints(context, Complete)
                        .Switch()
                        .Subscribe(
                            x =>
                            {
                                var points = x.Reverse()
                                    .Select(y => new System.Windows.Point(y.Point.X*context.ScaleX, y.Point.Y*context.ScaleY))
                                    .ToArray();
                                // Only a single-point sequence updates the cursor, so a sequence
                                // holding two or more points leaves it alone.
                                if (points.Count() == 1)
                                {
                                    ChangeCursor(context, points[0]);
                                }
                            });

                return Disposable.Create(
                    () =>
                    {
                        ServiceLocator.Default.RemoveAllTypes(typeof (IAdornerService));
                        adornerSubscription.Dispose();
                        addItemSubscription.Dispose();
                        addMouseMoveSubscription.Dispose();
                        context.IsSelectionSurfaceActive = false;
                        context.PopCursor();
                    });
            }

            /// <summary>
            /// Turns a finished gesture into a click or a rectangle selection and releases the
            /// capture taken while the adorner was drawn.
            /// </summary>
            private void AddFinalPoint(IImageEditorToolContext context, IEnumerable<PointInfo> x)
            {
                Mouse.Capture(null);
                var points = x.Reverse()
                    .Select(y => new System.Windows.Point(y.Point.X*context.ScaleX, y.Point.Y*context.ScaleY))
                    .ToArray();

                // A gesture with fewer than two points, or whose first two points coincide,
                // selects nothing.
                if ((points.Count() < 2) || (points[0] == points[1]))
                {
                    return;
                }
                if (points.Count() == 2)
                {
                    SelectPoint(context, points[0]);
                    return;
                }
                SelectRect(context, new System.Windows.Rect(points[0], points[1]));
            }

            /// <summary>
            /// Sizes the rubber-band grid from the first two reversed points, using Min and Abs so
            /// a drag in any direction yields a positive size.
            /// </summary>
            private static void AddAdorner(IImageEditorToolContext context, AdornerPointInfo<Grid> data)
            {
                var sx = context.ScaleX;
                var sy = context.ScaleY;

                var adorner = data.Adorner;
                var points = data.Points.Reverse().ToArray();

                if (points.Count() < 2)
                {
                    return;
                }

                // Captures the mouse on the selection surface so the drag keeps receiving input;
                // AddFinalPoint releases it.
                Mouse.Capture(context.SelectionSurface);

                // Example at scale 1: points (30,40) and (10,10) give origin (10,10), width 20 and
                // height 30.
                var x1 = Math.Min(points[0].Point.X, points[1].Point.X)*sx;
                var y1 = Math.Min(points[0].Point.Y, points[1].Point.Y)*sy;
                adorner.Width = Math.Abs(points[0].Point.X - points[1].Point.X)*sx;
                adorner.Height = Math.Abs(points[0].Point.Y - points[1].Point.Y)*sy;

                context.AdornerService.AddAdorner(adorner, x1, y1);
            }

            private void SelectPoint(IImageEditorToolContext context, System.Windows.Point point)
            {
                // Every visual hit in the primitives layer must implement
                // IGraphicPrimitiveControl, since the callback casts it.
                VisualTreeHelper.HitTest(
                    context.PrimitivesLayer,
                    null,
                    PointResultCallback,
                    new PointHitTestParameters(point));

                var primitives = context.GetPrimitives();

                // A click on empty space clears the selection unless Shift or Ctrl is held.
                if (controlsUnderPoint.Any())
                {
                    SelectControlUnderPoint(primitives);
                }
                else if (!IsShiftPressed() && !IsCtrlPressed())
                {
                    primitives.ForEach(p => p.IsSelected = false);
                }
                // Clearing here keeps the next click's hit list from mixing with this one.
                controlsUnderPoint.Clear();
            }

            private void SelectControlUnderPoint(ReadOnlyCollection<IGraphicPrimitiveControl> primitives)
            {
                // With Shift or Ctrl, the topmost hit is toggled; if it was primary, the first
                // secondary primitive is promoted before it is deselected.
                if (IsShiftPressed() || IsCtrlPressed())
                {
                    var control = controlsUnderPoint.First();

                    if (!control.IsSelected)
                    {
                        // The new control becomes primary only if nothing else is already
                        // selected.
                        isPrimarySelectionExists = primitives.Any(c => c.IsSelected);
                        SelectControl(control);
                    }
                    else
                    {
                        if (control.IsPrimarySelection)
                        {
                            var c = primitives.FirstOrDefault(p => p.IsSecondarySelection);
                            if (c != null)
                            {
                                c.IsPrimarySelection = true;
                            }
                        }
                        control.IsSelected = false;
                    }
                }
                else
                {
                    // Without modifiers, clicking again on the single selected primitive cycles to
                    // the next primitive under the point.
                    IGraphicPrimitiveControl selectedControl = null;
                    if (primitives.Count(c => c.IsSelected) == 1)
                    {
                        selectedControl = controlsUnderPoint.FirstOrDefault(c => c.IsSelected);
                    }

                    foreach (var p in primitives)
                    {
                        p.IsSelected = false;
                    }
                    isPrimarySelectionExists = false;
                    if (selectedControl!=null)
                    {
                        if (controlsUnderPoint.Count > 1)
                        {
                            // Cycling wraps around; with three hits and the selected one at index
                            // 2, index 3 is reset to 0.
                            var index = controlsUnderPoint.IndexOf(selectedControl) + 1;
                            if (index >= controlsUnderPoint.Count)
                            {
                                index = 0;
                            }
                            // With only one hit and that hit already selected, nothing is
                            // reselected, so the click leaves every primitive unselected.
                            SelectControl(controlsUnderPoint[index]);
                        }
                    }
                    else
                    {
                        // When no single selected primitive lies under the point, the topmost hit
                        // is selected.
                        SelectControl(controlsUnderPoint.First());
                    }
                }
            }

            private void ChangeCursor(IImageEditorToolContext context, System.Windows.Point point)
            {
                VisualTreeHelper.HitTest(
                    context.PrimitivesLayer,
                    null,
                    ChangeCursorResultCallback,
                    new PointHitTestParameters(point));

                if (controlsUnderMouse.Any())
                {
                    // Pushes only on entering a primitive, so repeated moves over it don't stack
                    // cursors.
                    if (!Equals(pushedCursor, mouseoverCursor))
                    {
                        pushedCursor = mouseoverCursor;
                        context.PushCursor(mouseoverCursor);
                    }
                }
                else
                {
                    // Pops only if this tool pushed the mouse-over cursor, leaving the Arrow from
                    // Attach in place.
                    if (Equals(pushedCursor, mouseoverCursor))
                    {
                        pushedCursor = Cursors.None;
                        context.PopCursor();
                    }
                }
                controlsUnderMouse.Clear();
            }

            private void SelectRect(IImageEditorToolContext context, System.Windows.Rect rect)
            {
                var primitives = context.GetPrimitives();

                // Without modifiers, a rectangle replaces the selection; with Shift or Ctrl it
                // adds to it.
                if (!IsShiftPressed() && !IsCtrlPressed())
                {
                    primitives.ForEach(p => p.IsSelected = false);
                }

                // Computed after any clearing, so the first primitive the rectangle selects
                // becomes primary when nothing was selected.
                isPrimarySelectionExists = primitives.Any(control => control.IsSelected);

                var geometry = new RectangleGeometry(rect);

                VisualTreeHelper.HitTest(
                    context.PrimitivesLayer,
                    null,
                    GeometryResultCallback,
                    new GeometryHitTestParameters(geometry));
            }

            private bool IsShiftPressed()
            {
                return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            }

            private bool IsCtrlPressed()
            {
                return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            }

            private HitTestResultBehavior PointResultCallback(HitTestResult result)
            {
                controlsUnderPoint.Add((IGraphicPrimitiveControl) result.VisualHit);
                return HitTestResultBehavior.Continue;
            }

            private HitTestResultBehavior ChangeCursorResultCallback(HitTestResult result)
            {
                controlsUnderMouse.Add((IGraphicPrimitiveControl) result.VisualHit);
                return HitTestResultBehavior.Continue;
            }

            private HitTestResultBehavior GeometryResultCallback(HitTestResult result)
            {
                // IntersectionDetail describes the hit primitive relative to the rectangle
                // geometry.
                var intersectionDetail = ((GeometryHitTestResult) result).IntersectionDetail;
                var needSelect = false;
                var hitTestResultBehavior = HitTestResultBehavior.Stop;


                switch (intersectionDetail)
                {
                    // Partial overlaps, and primitives that enclose the rectangle, are selected
                    // only while Shift is held; with Ctrl alone only fully enclosed primitives are
                    // added.
                    case IntersectionDetail.FullyContains:
                    case IntersectionDetail.Intersects:
                        if (IsShiftPressed())
                        {
                            needSelect = true;
                        }
                        hitTestResultBehavior = HitTestResultBehavior.Continue;
                        break;
                    // A primitive lying entirely within the rectangle is always selected.
                    case IntersectionDetail.FullyInside:
                        needSelect = true;
                        hitTestResultBehavior = HitTestResultBehavior.Continue;
                        break;
                }

                if (needSelect)
                {
                    SelectControl((IGraphicPrimitiveControl) result.VisualHit);
                }
                // Any other detail leaves Stop, which ends the hit test early.
                return hitTestResultBehavior;
            }

            /// <summary>
            /// Already selected controls are skipped, so calling this twice on one control has no
            /// effect.
            /// </summary>
            private void SelectControl(IGraphicPrimitiveControl control)
            {
                if (control.IsSelected)
                {
                    return;
                }
                if (!isPrimarySelectionExists)
                {
                    isPrimarySelectionExists = true;
                    control.IsPrimarySelection = true;
                }
                else
                {
                    control.IsSecondarySelection = true;
                }
            }

            private Grid CreateAdorner(IImageEditorToolContext context)
            {
                // A white solid rectangle beneath a black rectangle dashed 4 on, 4 off keeps the
                // outline visible on light and dark images; hit testing is disabled so the adorner
                // doesn't get in the way of the mouse.
                return new Grid
                       {
                           IsHitTestVisible = false,
                           Children =
                           {
                               new Rectangle
                               {
                                   Stroke = Brushes.White,
                                   StrokeThickness = 1,
                                   IsHitTestVisible = false,
                               },
                               new Rectangle
                               {
                                   Stroke = Brushes.Black,
                                   StrokeThickness = 1,
                                   StrokeDashArray = new DoubleCollection {4, 4},
                                   IsHitTestVisible = false,
                               },
                           }
                       };
            }

            /// <summary>
            /// When the newest point is Fixed, a commit marker is appended so the point stream can
            /// treat the gesture as finished.
            /// </summary>
            private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list)
            {
                if ((list.Count >= 1) && (list.Head.Type == PointType.Fixed))
                {
                    return list.Add(PointInfo.Commit());
                }
                return list;
            }
        }
    }
}
