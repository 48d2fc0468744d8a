/*
 * Draws an arrow on the image editor and provides eight placement tools, one for each compass
 * direction. OnRender builds an upward-pointing seven-point outline anchored at Model.Point,
 * scales it, and rotates it about that tip by a multiple of 45 degrees chosen from the arrow type.
 * Moves travel as messages: the move adorner turns the dragged position into an offset and
 * broadcasts it with the selected model ids, and every control handling MoveFigure shifts its own
 * model only if its id is listed, then repositions its adorners. Each tool shows a direction
 * cursor while attached, turns a completed point sequence into a new arrow of size 25, and
 * restores cursor and input state when disposed.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Catel.Messaging;

using ElveDex.Common.Functional;
using ElveDex.Common.Messages;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Tools;

#endregion

namespace ElveDex.Imaging.Controls
{
    public class ArrowControl : GraphicPrimitiveControlBase<ArrowModel>
    {
        #region Public Properties

        /// <summary>
        /// Static and shared by every arrow control; each tool instance is bound to one direction
        /// through the private EditorTool constructor.
        /// </summary>
        public static readonly IImageEditorTool NTool = new EditorTool(ArrowModel.ArrowType.N);

        public static readonly IImageEditorTool NeTool = new EditorTool(ArrowModel.ArrowType.NE);

        public static readonly IImageEditorTool ETool = new EditorTool(ArrowModel.ArrowType.E);

        public static readonly IImageEditorTool SeTool = new EditorTool(ArrowModel.ArrowType.SE);

        public static readonly IImageEditorTool STool = new EditorTool(ArrowModel.ArrowType.S);

        public static readonly IImageEditorTool SwTool = new EditorTool(ArrowModel.ArrowType.SW);

        public static readonly IImageEditorTool WTool = new EditorTool(ArrowModel.ArrowType.W);

        public static readonly IImageEditorTool NwTool = new EditorTool(ArrowModel.ArrowType.NW);

        #endregion

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (Model != null)
            {
                // Outline is built unrotated with the tip at Model.Point and the body below it.
                // Example with Point (100,100) and Size 16 (Size/4=4, Size/2=8, Size/16=1): tip
                // (100,100), right barb (104,109), shaft (101,108), (101,116), (99,116), (99,108),
                // left barb (96,109). Scaling is applied after these offsets, so the offsets scale
                // too.
                var points = new[]
                             {
                                 new Point(Model.Point.X, Model.Point.Y), 
                                 new Point(
                                     Model.Point.X + (Model.Size / 4d), Model.Point.Y + (Model.Size / 2d) + (Model.Size / 16d)), 
                                 new Point(Model.Point.X + (Model.Size / 16d), Model.Point.Y + (Model.Size / 2d)), 
                                 new Point(Model.Point.X + (Model.Size / 16d), Model.Point.Y + Model.Size), 
                                 new Point(Model.Point.X - (Model.Size / 16d), Model.Point.Y + Model.Size), 
                                 new Point(Model.Point.X - (Model.Size / 16d), Model.Point.Y + (Model.Size / 2d)), 
                                 new Point(
                                     Model.Point.X - (Model.Size / 4d), Model.Point.Y + (Model.Size / 2d) + (Model.Size / 16d))
                             }.Select(
                                 p => new Point(p.X * this.ScaleX, p.Y * this.ScaleY)
                                 ).ToArray();

                // The final true closes the figure, joining the left barb back to the tip; each
                // segment is stroked.
                var pathFigure = new PathFigure(points[0], points.Skip(1).Select(p => new LineSegment(p, true)), true);
                var pathGeometry = new PathGeometry(new[] { pathFigure });

                // Rotation pivot is the scaled tip, identical to points[0], so the arrow turns
                // around its point rather than its centre.
                var center = new Point(Model.Point.X * this.ScaleX, Model.Point.Y * this.ScaleY);
                // N, and any type not listed below, keeps 0 degrees; angles run clockwise from N
                // in 45-degree steps.
                int angle = 0;
                switch (this.Model.Type)
                {
                    case ArrowModel.ArrowType.NE: angle = 45; break;
                    case ArrowModel.ArrowType.E: angle = 90; break;
                    case ArrowModel.ArrowType.SE: angle = 135; break;
                    case ArrowModel.ArrowType.S: angle = 180; break;
                    case ArrowModel.ArrowType.SW: angle = 225; break;
                    case ArrowModel.ArrowType.W: angle = 270; break;
                    case ArrowModel.ArrowType.NW: angle = 315; break;
                }

                // With angle 0 no transform is pushed, so an N arrow is drawn as built.
                if (angle > 0)
                {
                    drawingContext.PushTransform(new RotateTransform(angle, center.X, center.Y));
                }

                // The geometry is stroked twice: first with the base class's StrokeSensitivePen,
                // then on top with a pen in the model colour at AppropriateThickness.
                drawingContext.DrawGeometry(null, StrokeSensitivePen, pathGeometry);
                drawingContext.DrawGeometry(
                    null, new Pen(new SolidColorBrush(this.Model.Color), this.AppropriateThickness), pathGeometry);
            }
        }

        protected override System.Collections.ObjectModel.ReadOnlyCollection<IAdorner> GetAdorners()
        {
            // The adorner reads its position from Model.Point; dragging is routed to OnActionMove
            // instead of changing the model directly.
            var moveAdorner = new MoveAdorner<ArrowControl>(
                this.ImageEditorServices, this, e => e.Model.Point, false)
            {
                ActionMove = this.OnActionMove
            };
            return new List<IAdorner> { moveAdorner }.AsReadOnly();
        }

        /// <summary>
        /// Converts the absolute drop position into an offset from this control's model point, e.g.
        /// model (10,10) and newPoint (15,12) give (5,2). Sending the offset rather than the point
        /// lets every listed figure move by the same amount even though their positions differ.
        /// </summary>
        private void OnActionMove(ArrowControl e, HashSet<Guid> modelIds, Point newPoint)
        {
            Point modelPoint = e.Model.Point;

            Vector deltaPoint = newPoint - modelPoint;
            var args = new MoveFigureMessageData(modelIds, deltaPoint);
            MoveFigureMessage.SendWith(args);
        }

        /// <summary>
        /// Handler for the broadcast from OnActionMove; every control receives it, so membership in
        /// ModelIds decides which ones act.
        /// </summary>
        protected override void MoveFigure(MoveFigureMessage obj)
        {
            if (obj == null)
            {
                return;
            }

            if (obj.Data.ModelIds.Contains(this.Model.Id))
            {
                // Applies the shared offset to this model's own point, then moves the adorners so
                // they follow the arrow.
                this.Model.Point = this.Model.Point + obj.Data.Vector;

                this.MoveAdorners();
            }
        }

        private class EditorTool : ImageEditorToolBase
        {
            private readonly ArrowModel.ArrowType type;

            public EditorTool(ArrowModel.ArrowType type)
            {
                this.type = type;
            }

            /// <summary>
            /// Builds a resource key from the executing assembly's name, the outer class name and
            /// the direction, e.g. "&lt;assembly&gt;:Tools:ArrowControlNEToolDisplayName".
            /// DeclaringType is used because this tool class is nested in ArrowControl.
            /// </summary>
            public override string DisplayNameKey
            {
                get
                {
                    Type type = this.GetType();
                    string assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                    string className = type.DeclaringType != null ? type.DeclaringType.Name : type.Name;
                    string key = string.Concat(className, this.type);
                    string constant = string.Format("{0}:Tools:{1}ToolDisplayName", assemblyName, key);
                    return constant;
                }
            }

            public override IDisposable Attach(IImageEditorToolContext context)
            {
                // Cross remains the cursor for any type with no matching case.
                Cursor cursor = Cursors.Cross;
                switch (this.type)
                {
                    case ArrowModel.ArrowType.E:
                        cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/ArrowE.cur");
                        break;
                    case ArrowModel.ArrowType.N:
                        cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/ArrowN.cur");
                        break;
                    case ArrowModel.ArrowType.NE:
                        cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/ArrowNE.cur");
                        break;
                    case ArrowModel.ArrowType.NW:
                        cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/ArrowNW.cur");
                        break;
                    case ArrowModel.ArrowType.S:
                        cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/ArrowS.cur");
                        break;
                    case ArrowModel.ArrowType.SE:
                        cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/ArrowSE.cur");
                        break;
                    case ArrowModel.ArrowType.SW:
                        cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/ArrowSW.cur");
                        break;
                    case ArrowModel.ArrowType.W:
                        cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/ArrowW.cur");
                        break;
                }
                // This pushed cursor and the active input surface are undone by the disposable
                // returned below, so callers must dispose it to restore the editor.
                context.PushCursor(cursor);
                context.IsToolInputSurfaceActive = true;

                // Point sequences pass through Complete; each emitted sequence becomes one new
                // arrow.
                IDisposable addItemSubscription = GetFinalPoints(context, Complete)
                    .Subscribe(
                        async x =>
                            {
                                // The sequence is reversed before points[0] is taken, so the tip
                                // comes from the last element of x. Size is always 25, whatever
                                // points were collected.
                                var points = x.Select(y => y.Point).Reverse().ToArray();
                                var newArrow = new ArrowModel
                                                   {
                                                       Color = context.StrokeColor,
                                                       StrokeWidth = context.StrokeWidth,
                                                       Point = points[0],
                                                       Type = this.type,
                                                       Size = 25
                                                   };
                                await this.AddGraphicPrimitive(context, newArrow, true);
                            });

                // Disposal order: stop listening for points first so no arrow is added after
                // detaching, then clear the input flag and pop the cursor pushed in Attach.
                return System.Reactive.Disposables.Disposable.Create(
                    () =>
                        {
                            addItemSubscription.Dispose();
                            context.IsToolInputSurfaceActive = false;
                            context.PopCursor();
                        });
            }

            /// <summary>
            /// Appends PointInfo.Commit() when the list has at least one point and its head is
            /// Fixed, so a single fixed point is enough; an empty list or a non-fixed head is
            /// returned unchanged.
            /// </summary>
            private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list)
            {
                return list.Count >= 1 && list.Head.Type == PointType.Fixed
                           ? list.Add(PointInfo.Commit())
                           : list;
            }
        }
    }
}
