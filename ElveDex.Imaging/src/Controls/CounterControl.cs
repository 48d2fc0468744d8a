/*
 * Draws a numbered counter marker on an image as a circle, square or diamond, and provides three
 * shared editor tools that place new counters. Attaching a tool pushes a cursor for its shape,
 * waits for a single fixed point and creates a CounterModel numbered one past the highest existing
 * counter of that shape. Rendering scales the model's image-space point and size to the control.
 * Dragging the single move adorner broadcasts a MoveFigureMessage, and every control whose model
 * id is listed shifts its point by the offset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Catel.Messaging;
using Microsoft.Runtime.CompilerServices;
using ElveDex.Common.Functional;
using ElveDex.Common.Messages;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Tools;

namespace ElveDex.Imaging.Controls {
    public class CounterControl : GraphicPrimitiveControlBase<CounterModel> {
        private class EditorTool : ImageEditorToolBase {
            private readonly CounterModel.CounterType type;

            public EditorTool(CounterModel.CounterType type) {
                this.type = type;
            }

            /// <summary>
            /// The nested type's declaring type name is joined with the shape name, so the Round
            /// tool yields "&lt;assembly&gt;:Tools:CounterControlRoundToolDisplayName".
            /// </summary>
            public override string DisplayNameKey {
                get {
                    var t = GetType();
                    var assembly = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                    var editorName = t.DeclaringType != null ? t.DeclaringType.Name : t.Name;
                    return string.Format("{0}:Tools:{1}ToolDisplayName", assembly, editorName + type);
                }
            }

            public override string IconUriKey {
                get {
                    var t = GetType();
                    var assembly = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                    var editorName = t.DeclaringType != null ? t.DeclaringType.Name : t.Name;
                    return string.Format("{0}:Tools:{1}ToolIconUri", assembly, editorName + type);
                }
            }

            public override IDisposable Attach(IImageEditorToolContext context) {
                // Cross stays as the fallback when the shape matches none of the cases below.
                var cursor = Cursors.Cross;
                switch (type) {
                    case CounterModel.CounterType.Round:
                        cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/CounterRounded.cur");
                        break;
                    case CounterModel.CounterType.Diamond:
                        cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/CounterDiamond.cur");
                        break;
                    case CounterModel.CounterType.Rectangular:
                        cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/CounterRectangular.cur");
                        break;
                }

                // The pushed cursor and the active input surface are undone by the disposable
                // returned below, which reverses these steps when the tool is detached.
                context.PushCursor(cursor);
                context.IsToolInputSurfaceActive = true;
                // Complete decides when the collected points form a finished sequence, so each
                // finished sequence adds one counter.
                var addItemSubscription = GetFinalPoints(context, Complete).Subscribe(async x => {
                    // The first element of the reversed array becomes the counter's center.
                    var points = x.Select(y => y.Point).Reverse().ToArray();
                    // The exact type comparison excludes subclasses, and filtering by shape gives
                    // each shape its own numbering.
                    var measurements = context.Model.Measurements.Where(m => m.GetType() == typeof(CounterModel) && ((CounterModel) m).Type == type).ToArray();
                    // Existing Round indices 1, 2 and 5 give 6, and with no Round counters the
                    // index starts at 1; gaps are never refilled.
                    var index = measurements.Any() ? measurements.Max(m => ((CounterModel) m).Index) + 1 : 1;
                    var pr = new CounterModel {
                        Index = index,
                        Color = context.StrokeColor,
                        StrokeWidth = context.StrokeWidth,
                        Point = points[0],
                        Type = type,
                        Size = 15
                    };
                    await AddGraphicPrimitive(context, pr);
                });

                return Disposable.Create(() => {
                    addItemSubscription.Dispose();
                    context.IsToolInputSurfaceActive = false;
                    context.PopCursor();
                });

            }

            /// <summary>
            /// A commit marker is appended as soon as the head is a fixed point, so one click
            /// finishes a counter. Otherwise the list is returned unchanged and input continues.
            /// </summary>
            private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list) {
                if (list.Count >= 1 && list.Head.Type == PointType.Fixed) {
                    return list.Add(PointInfo.Commit());
                }

                return list;
            }
        }

        public static readonly IImageEditorTool RoundTool = new EditorTool(CounterModel.CounterType.Round);
        public static readonly IImageEditorTool RectangularTool = new EditorTool(CounterModel.CounterType.Rectangular);
        public static readonly IImageEditorTool DiamondTool = new EditorTool(CounterModel.CounterType.Diamond);

        protected override void OnRender(DrawingContext drawingContext) {
            base.OnRender(drawingContext);
            if (Model != null) {
                // The model's point is in image coordinates and is scaled into control coordinates
                // before drawing.
                var point =  new Point(Model.Point.X * ScaleX, Model.Point.Y * ScaleY);
                // The index text is drawn at the center, and the outline is drawn around it.
                DrawText(drawingContext, Model.Index.ToString(CultureInfo.InvariantCulture), point, true);
                switch (Model.Type) {
                    case CounterModel.CounterType.Round:
                        var width = Model.Size * ScaleX;
                        var height = Model.Size * ScaleY;
                        // The stroke-sensitive pen goes first and the colored pen is drawn over
                        // it. The radii are Size scaled per axis, so Size 15 at scale 1 gives a
                        // circle 30 wide.
                        drawingContext.DrawEllipse(null, StrokeSensitivePen, point, width, height);
                        drawingContext.DrawEllipse(null, new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), point, width, height);
                        break;
                    case CounterModel.CounterType.Rectangular:
                        // The square extends Size on each side of the center: point (100,50) with
                        // Size 15 spans (85,35) to (115,65) before scaling.
                        var topLeft = new Point((Model.Point.X - Model.Size) * ScaleX, (Model.Point.Y - Model.Size) * ScaleY);
                        var bottomRight = new Point((Model.Point.X + Model.Size) * ScaleX, (Model.Point.Y + Model.Size) * ScaleY);
                        var rect = new Rect(topLeft, bottomRight);
                        drawingContext.DrawRectangle(null, StrokeSensitivePen, rect);
                        drawingContext.DrawRectangle(null, new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), rect);
                        break;
                    case CounterModel.CounterType.Diamond:
                        // The vertices go left, top, right and bottom at distance Size in image
                        // space, and are scaled afterwards.
                        var points = new[] {
                            new Point(Model.Point.X - Model.Size, Model.Point.Y),
                            new Point(Model.Point.X, Model.Point.Y - Model.Size),
                            new Point(Model.Point.X + Model.Size, Model.Point.Y),
                            new Point(Model.Point.X, Model.Point.Y + Model.Size),
                        }.Select(p => new Point(p.X * ScaleX, p.Y * ScaleY)).ToArray();
                        // The closed figure joins the bottom vertex back to the left one.
                        var pfg = new PathFigure(points[0], points.Skip(1).Select(p => new LineSegment(p, true)), true);
                        var geometry = new PathGeometry(new[] { pfg });
                        drawingContext.DrawGeometry(null, StrokeSensitivePen, geometry);
                        drawingContext.DrawGeometry(null, new Pen(new SolidColorBrush(Model.Color), AppropriateThickness), geometry);
                        break;
                }
            }
        }

        protected override ReadOnlyCollection<IAdorner> GetAdorners() {
            // The adorner is positioned from the model's point, and moves are routed through
            // OnActionMove rather than changing the model directly.
            var active = new MoveAdorner<CounterControl>(ImageEditorServices, this, e => e.Model.Point, false) {
                ActionMove = OnActionMove
            };

            var result = new List<IAdorner> {
                active
            };

            return result.AsReadOnly();
        }

        /// <summary>
        /// Only the offset from the current point is sent, so every model listed in modelIds,
        /// including this one, moves by the same vector.
        /// </summary>
        private void OnActionMove(CounterControl e, HashSet<Guid> modelIds, Point newPoint) {
            var start = e.Model.Point;
            var vector = newPoint - start;
            MoveFigureMessage.SendWith(new MoveFigureMessageData(modelIds, vector), null);
        }

        /// <summary>
        /// A model changes only when its id is listed. MoveAdorners keeps the handles in step with
        /// the new point.
        /// </summary>
        protected override void MoveFigure(MoveFigureMessage obj) {
            if (obj == null) {
                return;
            }

            if (obj.Data.ModelIds.Contains(Model.Id)) {
                Model.Point += obj.Data.Vector;
                MoveAdorners();
            }
        }
    }
}
