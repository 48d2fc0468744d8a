/*
 * Provides an image editor tool that lets the user draw a line segment, previews it as a line with
 * perpendicular end ticks, and turns its pixel length into a named calibration. Attach pushes a
 * cursor, activates the input surface, and subscribes to two point streams that share the Complete
 * function. One stream redraws the preview adorner. The other opens a calibration dialog and adds
 * the resulting CalibrationModel to the context. Disposing the handle Attach returns ends both
 * subscriptions, deactivates the input surface and restores the cursor.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

using Catel.IoC;
using Catel.Services;
using ElveDex.Common;
using ElveDex.Common.Functional;
using ElveDex.Common.Models;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Tools;
using ElveDex.Imaging.ViewModels;
using Point = System.Windows.Point;

namespace ElveDex.Imaging.Controls
{
    public class Calibration  
    {
        #region ImageEditorTool

        private class EditorTool : ImageEditorToolBase
        {
            public override IDisposable Attach(IImageEditorToolContext context)
            {
                var customCursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/Draw.cur");
                context.PushCursor(customCursor);
                context.IsToolInputSurfaceActive = true;

                var adornerSubscription = this.GetAdornerPoints(context, CreateAdorner, Complete)
                    .Subscribe(
                        data =>
                        {
                            var scaleX = context.ScaleX;
                            var scaleY = context.ScaleY;
                            var adorner = data.Adorner;
                            // Points are reversed from list order and scaled by the context scale,
                            // so the preview follows the zoom; only the first two points are
                            // drawn.
                            var points = data.Points.Select(x => x.Point).Reverse().Select(point => new Point(point.X * scaleX, point.Y * scaleY)).ToArray();
                            if (points.Count() < 2)
                            {
                                return;
                            }

                            var angle = MathHelper.CalcAngleBetweenLineAndOx(points[0], points[1]);
                            // Each tick's half-length is 20 units times ScaleX. The vector (-sin,
                            // cos) is perpendicular to the line direction (cos, sin), with the
                            // angle in radians as Math.Sin expects. For a horizontal line, angle 0
                            // gives xOffset 0 and yOffset = offset, so each end gets a vertical
                            // tick 40*scaleX long centred on the endpoint.
                            var offset = 20 * scaleX;
                            var xOffset = -Math.Sin(angle) * offset;
                            var yOffset = Math.Cos(angle) * offset;

                            var figures = new PathFigureCollection()
                                                 {
                                                     MeasurementControlBase<MeasurementModelBase>.CreatePathFigure(points[0], points[1]),
                                                     MeasurementControlBase<MeasurementModelBase>.CreatePathFigure(new Point(points[0].X - xOffset,points[0].Y - yOffset), new Point(points[0].X + xOffset, points[0].Y + yOffset)),
                                                     MeasurementControlBase<MeasurementModelBase>.CreatePathFigure(new Point(points[1].X - xOffset,points[1].Y - yOffset), new Point(points[1].X + xOffset, points[1].Y + yOffset))
                                                 };

                            var pathGeometry = new PathGeometry() { Figures = figures };
                            adorner.Data = pathGeometry;

                            // The adorner is placed at 0,0 because the path coordinates are
                            // already in scaled display space.
                            context.AdornerService.AddAdorner(adorner, 0, 0);
                        });

                var addItemSubscription = GetFinalPoints(context, Complete)
                    .Subscribe(async points =>
                        {
                            var pointArray = points.Select(y => y.Point).Reverse().ToArray();
                            // Unlike the preview, these points are not scaled, so the length is in
                            // image pixels; a segment whose two endpoints are equal is dropped
                            // without ending the tool.
                            if (pointArray.Count() < 2 || pointArray[0] == pointArray[1])
                            {
                                return;
                            }

                           var length = MathHelper.GetLineLength(pointArray[0], pointArray[1]);


                            var viewmodel = ServiceLocator.Default.ResolveType<CalibrationDialogViewModel>();
                            viewmodel.Name = "Name";
                            viewmodel.PixelLength = length;
                            // SpatialLength starts equal to the pixel length, and Factor is read
                            // back from the view model after the dialog closes.
                            viewmodel.SpatialLength = length;
                            viewmodel.Unit = LengthUnit.Centimeter;

                            var dialogResult = await ServiceLocator.Default.ResolveType<IUIVisualizerService>()
                                .ShowDialogAsync(viewmodel);

                            // A null result and a false result both finish the tool without adding
                            // a calibration.
                            if (!dialogResult.HasValue || !dialogResult.Value)
                            {
                                OnCompleted();
                                return;
                            }
                            
                            var calibration = new CalibrationModel()
                            {
                                Id = Guid.NewGuid(),
                                Name = viewmodel.Name, 
                                Unit = viewmodel.Unit, 
                                Coefficient = viewmodel.Factor
                            };

                            context.AddCalibration(calibration);
                            OnCompleted();
                        });

                // Teardown stops both subscriptions first, then deactivates the input surface and
                // pops the cursor pushed in Attach.
                return Disposable.Create(() =>
                {
                    adornerSubscription.Dispose();
                    addItemSubscription.Dispose();
                    context.IsToolInputSurfaceActive = false;
                    context.PopCursor();
                });
            }

            private Path CreateAdorner(IImageEditorToolContext context)
            {
                return new Path()
                {
                    Stroke = new SolidColorBrush(context.StrokeColor),
                    StrokeThickness = 1,
                };
            }

            /// <summary>
            /// This is the completion rule passed to both point streams. It appends a Commit marker
            /// once at least two points exist and the Head is a Fixed point; any other list is
            /// returned unchanged.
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

        #endregion

        /// <summary>
        /// One shared instance is used; each attach keeps its state only in the subscriptions and
        /// context captured inside Attach.
        /// </summary>
        public static readonly IImageEditorTool Tool = new EditorTool();
    }
}
