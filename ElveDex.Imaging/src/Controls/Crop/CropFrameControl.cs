/*
 * Implements a WPF crop-frame control that shades the canvas outside a crop rectangle and lets the
 * user move or resize that rectangle with nine drag handles, the arrow keys and a three-item
 * context menu. The frame is held as two opposite corners, Point1 and Point2, in unscaled canvas
 * units. Handle drags, key nudges and the constructor change those points and then call
 * UpdateLocation, which publishes the normalized bounds to the CropLocationX/Y/Width/Height
 * dependency properties, and MoveAdorners, which repositions the handles and requests a redraw.
 * Writes to those four properties from outside flow the other way: their change callbacks shift or
 * resize the points, and when the result would leave the canvas they post a corrected value back
 * through the current synchronization context. CanvasWidth and CanvasHeight bound all movement,
 * and ScaleX and ScaleY map model units to drawn pixels.
 */
using System.Runtime.CompilerServices;
using ElveDex.Common.Tools;

namespace ElveDex.Imaging.Controls.Crop
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using Common;

    /// <summary>
    /// The frame lives in Point1 and Point2, which may be any two opposite corners. The four
    /// CropLocation properties are a normalized copy built with Rect(Point1, Point2), so the width
    /// and height UpdateLocation writes are never negative. Outside writes to those properties are
    /// turned back into point moves by the static change callbacks, which ask
    /// adornerGeometryProvider which point currently holds which edge.
    /// </summary>
    public class CropFrameControl : ContentControl, IDisposable
    {
        /// <summary>
        /// Area the frame must stay within, in the same unscaled units as the points. Only its
        /// Width and Height are ever written, by the CanvasWidth and CanvasHeight callbacks, so its
        /// origin stays at (0,0). Rect.Contains counts the edges as inside, so a corner may sit
        /// exactly on the right or bottom border.
        /// </summary>
        private Rect canvasRect;
        /// <summary>
        /// Pen for the center handle's outline, built from borderBrush with thickness 1 in
        /// InitializeBrush. It is static and replaced on every construction, so controls created
        /// earlier keep the pen object they were handed; OnRender only reads its Thickness.
        /// </summary>
        private static Pen borderPen;
        /// <summary>
        /// Per-instance helper that classifies how Point1 and Point2 are arranged (the
        /// PointsLocation cases) and builds each handle's geometry; the change callbacks and
        /// CreateAdorners both query it with the current points.
        /// </summary>
        private readonly AdornerGeometryProvider adornerGeometryProvider = new AdornerGeometryProvider();
        /// <summary>
        /// Tiled stripe brush behind borderPen; the instance created here is replaced by the one
        /// InitializeBrush builds before any handle is created.
        /// </summary>
        private static DrawingBrush borderBrush = new DrawingBrush();
        /// <summary>
        /// Fill for the shaded region outside the frame, shared by every instance; InitializeBrush
        /// sets its Opacity to 0.7 so whatever lies beneath stays partly visible.
        /// </summary>
        private static readonly SolidColorBrush OuterAreaBrush = new SolidColorBrush(Colors.White);
        /// <summary>
        /// Set by the first Dispose call so later calls skip clearing bindings again.
        /// </summary>
        private bool disposed;

        public double CropLocationX
        {
            get { return (double)GetValue(CropLocationXProperty); }
            set { SetValue(CropLocationXProperty, value); }
        }

        /// <summary>
        /// Left edge of the frame in unscaled canvas units, registered with AffectsRender so any
        /// change schedules OnRender. UpdateLocation writes it from the points, while a write from
        /// outside moves the whole frame horizontally through OnCropLocationXChanged, keeping its
        /// width.
        /// </summary>
        public static readonly DependencyProperty CropLocationXProperty =
            DependencyProperty.Register("CropLocationX", typeof (double), typeof (CropFrameControl),
                                        new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnCropLocationXChanged));

        /// <summary>
        /// Shifts both points by the same horizontal amount so the frame's left edge lands on the
        /// new value. The shifted frame is committed only when both corners stay in canvasRect;
        /// otherwise the property keeps the out-of-range value for now, and a value that puts the
        /// frame flush against the left or right border is posted back to this property, which
        /// re-enters this callback.
        /// </summary>
        private static void OnCropLocationXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newX = (double)e.NewValue;
            var cfc = (CropFrameControl)d;

            var p1 = cfc.Point1;
            var p2 = cfc.Point2;
            var corretion = 0.0;
            // The arrangement decides which point holds the left edge: the switch treats Var1 and
            // Var2 as Point1 on the left and Var3 and Var4 as Point2 on the left. Any other value
            // leaves the correction at zero.
            var modelLocation = cfc.adornerGeometryProvider.GetModelCurrentPointsLocation(p1, p2);
            switch (modelLocation)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var2:
                    corretion = newX - p1.X;
                    break;
                case AdornerGeometryProvider.PointsLocation.Var3:
                case AdornerGeometryProvider.PointsLocation.Var4:
                    corretion = newX - p2.X;
                    break;
            }
            // Offsetting both points by the same amount moves the frame without changing its
            // width; p1 and p2 are copies of the Point structs, so nothing is committed yet.
            p1.Offset(corretion, 0);
            p2.Offset(corretion, 0);

            // A zero correction means the chosen edge already sits at the new value, as when
            // UpdateLocation writes a left edge read from the points, so the callback ends without
            // moving anything or posting a correction.
            if (MathHelper.ApproximateEqual(corretion, 0))
                return;

            // Both corners must be inside; because Rect.Contains includes the border, a frame
            // touching CanvasWidth is accepted.
            if (cfc.canvasRect.Contains(p1) && cfc.canvasRect.Contains(p2))
            {
                cfc.Point1 = p1;
                cfc.Point2 = p2;
                cfc.MoveAdorners();
            }
            else
            {
                // Fallback for a leftward move past the border: the frame is placed at X = 0.
                var correctedCropLocationX = 0.0;

                // A rightward overrun places the frame flush with the right edge instead. Example:
                // CanvasWidth 100 and a frame from 20 to 50 (width 30); setting CropLocationX to
                // 80 would put the right corner at 110, so 100 - 30 = 70 is posted and the frame
                // ends up spanning 70 to 100. The width comes from the committed points, which
                // this callback has not changed.
                if (newX > (double)e.OldValue)
                {
                    var width = Math.Abs(cfc.Point1.X - cfc.Point2.X);
                    correctedCropLocationX = cfc.CanvasWidth - width;
                }

                // The corrected value is set in a task scheduled on the current synchronization
                // context, the dispatcher when this runs on the UI thread, so it is applied after
                // this callback returns and arrives as an ordinary property change.
                // TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException
                // when the calling thread has no synchronization context.
                Task.Factory.StartNew(() =>
                                          {
                                              cfc.CropLocationX = correctedCropLocationX;
                                          },
                              CancellationToken.None, TaskCreationOptions.None,
                              TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public double CropLocationY
        {
            get { return (double)GetValue(CropLocationYProperty); }
            set { SetValue(CropLocationYProperty, value); }
        }

        public static readonly DependencyProperty CropLocationYProperty =
            DependencyProperty.Register("CropLocationY", typeof(double), typeof(CropFrameControl),
                                        new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnCropLocationYChanged));

        /// <summary>
        /// Vertical counterpart of OnCropLocationXChanged: moves the whole frame so its top edge
        /// lands on the new value, keeping its height, and posts a value flush with the top or
        /// bottom border when the move would leave canvasRect.
        /// </summary>
        private static void OnCropLocationYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newY = (double)e.NewValue;
            var cfc = (CropFrameControl)d;

            var p1 = cfc.Point1;
            var p2 = cfc.Point2;
            var corretion = 0.0;
            var location = cfc.adornerGeometryProvider.GetModelCurrentPointsLocation(p1, p2);
            // Here Var1 and Var3 are treated as Point1 holding the top edge and Var2 and Var4 as
            // Point2 holding it, the same pairs the height callback uses.
            switch (location)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var3:
                    corretion = newY - p1.Y;
                    break;
                case AdornerGeometryProvider.PointsLocation.Var2:
                case AdornerGeometryProvider.PointsLocation.Var4:
                    corretion = newY - p2.Y;
                    break;
            }
            p1.Offset(0, corretion);
            p2.Offset(0, corretion);

            if (MathHelper.ApproximateEqual(corretion, 0))
                return;

            if (cfc.canvasRect.Contains(p1) && cfc.canvasRect.Contains(p2))
            {
                cfc.Point1 = p1;
                cfc.Point2 = p2;
                cfc.MoveAdorners();
            }
            else
            {
                // Fallback for an upward move past the border: the frame is placed at Y = 0.
                var correctedCropLocationY = 0.0;

                // A downward overrun places the frame flush with the bottom; the local called
                // width holds the frame's height. Example: CanvasHeight 80 and a frame from 10 to
                // 40; setting CropLocationY to 60 would put the bottom at 90, so 80 - 30 = 50 is
                // posted and the frame spans 50 to 80.
                if (newY > (double)e.OldValue)
                {
                    var width = Math.Abs(cfc.Point1.Y - cfc.Point2.Y);
                    correctedCropLocationY = cfc.CanvasHeight - width;
                }

                // Posted for the same reason as in the X callback, so the correction runs as a
                // separate property change after this one completes.
                Task.Factory.StartNew(() =>
                                          {
                                              cfc.CropLocationY = correctedCropLocationY;
                                          },
                              CancellationToken.None, TaskCreationOptions.None,
                              TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public double CropLocationWidth
        {
            get { return (double)GetValue(CropLocationWidthProperty); }
            set { SetValue(CropLocationWidthProperty, value); }
        }

        public static readonly DependencyProperty CropLocationWidthProperty =
            DependencyProperty.Register("CropLocationWidth", typeof(double), typeof(CropFrameControl),
                                        new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnCropLocationWidthChanged));

        /// <summary>
        /// Resizes the frame horizontally by moving only the point that holds the right edge, so
        /// the left edge and CropLocationX stay put. If the new right edge would leave canvasRect,
        /// a corrected width is posted back: the distance from the left edge to CanvasWidth when
        /// growing, or 1.0 otherwise.
        /// </summary>
        private static void OnCropLocationWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newWidth = (double)e.NewValue;
            var cfc = (CropFrameControl)d;

            var p1 = cfc.Point1;
            var p2 = cfc.Point2;
            var p1Offset = 0.0;
            var p2Offset = 0.0;
            var location = cfc.adornerGeometryProvider.GetModelCurrentPointsLocation(p1, p2);
            // With Point1 on the left (Var1, Var2) only Point2 moves, by the difference between
            // the requested and current width; with Point2 on the left (Var3, Var4) only Point1
            // moves. Example: a frame from 20 to 50 and a new width of 40 give p2Offset = 40 - 30
            // = 10, moving the right edge to 60.
            switch (location)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var2:
                    p2Offset = newWidth - (p2.X - p1.X);
                    break;
                case AdornerGeometryProvider.PointsLocation.Var3:
                case AdornerGeometryProvider.PointsLocation.Var4:
                    p1Offset = newWidth - (p1.X - p2.X);
                    break;
            }
            // Both offsets zero means the width already matches, which covers the values
            // UpdateLocation writes, so nothing further happens.
            if (MathHelper.ApproximateEqual(p1Offset, 0) && MathHelper.ApproximateEqual(p2Offset, 0))
                return;
            
            p1.Offset(p1Offset, 0);
            p2.Offset(p2Offset, 0);

            if (cfc.canvasRect.Contains(p1) && cfc.canvasRect.Contains(p2))
            {
                cfc.Point1 = p1;
                cfc.Point2 = p2;
                cfc.MoveAdorners();
            }
            else
            {
                // Used when the width did not grow, for instance a negative width: with a frame
                // from 20 to 50, a width of -30 moves the right corner to -10, so a width of 1 is
                // posted and the next callback turns the frame into 20 to 21.
                var correctedCropLocationWidth = 1.0;

                // Growing past the right border limits the width so the right edge lands on
                // CanvasWidth. Example: CanvasWidth 100, a frame from 20 to 50 and a requested
                // width of 90 would reach 110, so 100 - 20 = 80 is posted and the frame spans 20
                // to 100.
                if (newWidth > (double)e.OldValue)
                {
                    var minX1X2 = Math.Min(cfc.Point1.X, cfc.Point2.X);
                    correctedCropLocationWidth = cfc.CanvasWidth - minX1X2;
                }

                Task.Factory.StartNew(() =>
                    {
                        cfc.CropLocationWidth = correctedCropLocationWidth;
                    },
                              CancellationToken.None, TaskCreationOptions.None,
                              TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public double CropLocationHeight
        {
            get { return (double)GetValue(CropLocationHeightProperty); }
            set { SetValue(CropLocationHeightProperty, value); }
        }

        public static readonly DependencyProperty CropLocationHeightProperty =
            DependencyProperty.Register("CropLocationHeight", typeof(double), typeof(CropFrameControl),
                                        new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnCropLocationHeightChanged));

        /// <summary>
        /// Vertical counterpart of the width callback: moves only the point holding the bottom
        /// edge, so the top edge and CropLocationY stay put, and posts CanvasHeight minus the top
        /// when growing past the bottom border, or 1.0 otherwise.
        /// </summary>
        private static void OnCropLocationHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newHeight = (double)e.NewValue;
            var cfc = (CropFrameControl)d;

            var p1 = cfc.Point1;
            var p2 = cfc.Point2;
            double p1Offset = 0;
            double p2Offset = 0;
            var location = cfc.adornerGeometryProvider.GetModelCurrentPointsLocation(p1, p2);
            // Var1 and Var3 put Point1 on top, so Point2's Y absorbs the change; Var2 and Var4 put
            // Point2 on top, so Point1's Y moves instead.
            switch (location)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var3:
                    p2Offset = newHeight - (p2.Y - p1.Y);
                    break;
                case AdornerGeometryProvider.PointsLocation.Var2:
                case AdornerGeometryProvider.PointsLocation.Var4:
                    p1Offset = newHeight - (p1.Y - p2.Y);
                    break;
            }

            if (MathHelper.ApproximateEqual(p1Offset, 0) && MathHelper.ApproximateEqual(p2Offset, 0))
                return;

            p1.Offset(0, p1Offset);
            p2.Offset(0, p2Offset);

            if (cfc.canvasRect.Contains(p1) && cfc.canvasRect.Contains(p2))
            {
                cfc.Point1 = p1;
                cfc.Point2 = p2;
                cfc.MoveAdorners();
            }
            else
            {
                var correctedCropLocationHeight = 1.0;

                // Example: CanvasHeight 80, a frame from 10 to 40 and a requested height of 100
                // would put the bottom at 110, so 80 - 10 = 70 is posted and the frame spans 10 to
                // 80.
                if (newHeight > (double)e.OldValue)
                {
                    var minP1P2Y = Math.Min(cfc.Point1.Y, cfc.Point2.Y);
                    correctedCropLocationHeight = cfc.CanvasHeight - minP1P2Y;
                }

                Task.Factory.StartNew(() =>
                                          {
                                              cfc.CropLocationHeight = correctedCropLocationHeight;
                                          },
                                          CancellationToken.None, TaskCreationOptions.None,
                                          TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// One corner of the frame in unscaled canvas units. Point1 and Point2 are opposite corners
        /// but not ordered: the west handle, for example, accepts any X inside the canvas,
        /// including one beyond Point2.X. For that reason the callbacks and
        /// GetModelCurrentPointsLocation have to work out which point holds which edge.
        /// </summary>
        private Point Point1 { get; set; }

        /// <summary>
        /// The corner opposite Point1; the constructor starts it at (x + w, y + h). The east, south
        /// and south-east handles move it, and the north-east and south-west handles each change
        /// one of its coordinates.
        /// </summary>
        private Point Point2 { get; set; }

        #region canvasRect (Width, Height)

        public double CanvasWidth
        {
            get { return (double)GetValue(CanvasWidthProperty); }
            set { SetValue(CanvasWidthProperty, value); }
        }

        /// <summary>
        /// Canvas size in unscaled units, with a default of 1.0. Its callback runs only when the
        /// value changes, and it is the only place canvasRect gets its width, which every point
        /// move is checked or limited against.
        /// </summary>
        public static readonly DependencyProperty CanvasWidthProperty =
            DependencyProperty.Register("CanvasWidth", typeof(double), typeof(CropFrameControl),
                                        new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnCanvasWidthChanged));

        /// <summary>
        /// canvasRect is a struct field, so assigning Width through cfc.canvasRect changes the
        /// stored rectangle in place. Rect's Width setter rejects negative values with an
        /// exception.
        /// </summary>
        private static void OnCanvasWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cfc = (CropFrameControl)d;
            cfc.canvasRect.Width = (double)e.NewValue;
        }

        public double CanvasHeight
        {
            get { return (double)GetValue(CanvasHeightProperty); }
            set { SetValue(CanvasHeightProperty, value); }
        }

        public static readonly DependencyProperty CanvasHeightProperty =
            DependencyProperty.Register("CanvasHeight", typeof(double), typeof(CropFrameControl),
                                        new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnCanvasHeightChanged));

        /// <summary>
        /// Same as the width callback, for canvasRect.Height.
        /// </summary>
        private static void OnCanvasHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cfc = (CropFrameControl)d;
            cfc.canvasRect.Height = (double)e.NewValue;
        }

        #endregion canvasRect (Width, Height)

        #region Scale (X, Y)

        public double ScaleX
        {
            get { return (double)GetValue(ScaleXProperty); }
            set { SetValue(ScaleXProperty, value); }
        }

        /// <summary>
        /// Multiplier from unscaled canvas units to drawn pixels along X, default 1.0. OnRender
        /// multiplies the points by it, the center handle's geometry uses it, and every handle
        /// receives it through a one-way binding set in AddContent.
        /// </summary>
        public static readonly DependencyProperty ScaleXProperty =
            DependencyProperty.Register("ScaleX", typeof(double), typeof(CropFrameControl),
                                        new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnScaleXChanged));

        /// <summary>
        /// A new scale changes where the handles should appear, so they are repositioned and the
        /// control is redrawn; the points themselves stay unchanged.
        /// </summary>
        private static void OnScaleXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CropFrameControl)d).MoveAdorners();
        }

        public double ScaleY
        {
            get { return (double)GetValue(ScaleYProperty); }
            set { SetValue(ScaleYProperty, value); }
        }

        /// <summary>
        /// Vertical counterpart of ScaleX, applied the same way.
        /// </summary>
        public static readonly DependencyProperty ScaleYProperty =
            DependencyProperty.Register("ScaleY", typeof(double), typeof(CropFrameControl),
                                        new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnScaleYChanged));

        private static void OnScaleYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CropFrameControl)d).MoveAdorners();
        }

        #endregion Scale (X, Y)

        #region context menu (CropCommand, CropNewWindowCommand, DeactivateCommand and their captions)

        /// <summary>
        /// Command run by the first context menu item and by the Return key; OnKeyDown checks it
        /// for null and executes it with a null parameter.
        /// </summary>
        public ICommand CropCommand
        {
            get { return (ICommand)GetValue(CropCommandProperty); }
            set { SetValue(CropCommandProperty, value); }
        }

        /// <summary>
        /// The metadata has no default value, so the command is null until assigned, and Return
        /// then leaves the key event unhandled.
        /// </summary>
        public static readonly DependencyProperty CropCommandProperty =
            DependencyProperty.Register("CropCommand", typeof (ICommand), typeof (CropFrameControl),
                                        new PropertyMetadata());

        /// <summary>
        /// Command behind the second context menu item; no key in OnKeyDown invokes it.
        /// </summary>
        public ICommand CropNewWindowCommand
        {
            get { return (ICommand)GetValue(CropNewWindowCommandProperty); }
            set { SetValue(CropNewWindowCommandProperty, value); }
        }

        public static readonly DependencyProperty CropNewWindowCommandProperty =
            DependencyProperty.Register("CropNewWindowCommand", typeof(ICommand), typeof(CropFrameControl),
                                        new PropertyMetadata());

        /// <summary>
        /// Command run by the third context menu item and by the Delete and Escape keys.
        /// </summary>
        public ICommand DeactivateCommand
        {
            get { return (ICommand)GetValue(DeactivateCommandProperty); }
            set { SetValue(DeactivateCommandProperty, value); }
        }

        public static readonly DependencyProperty DeactivateCommandProperty =
            DependencyProperty.Register("DeactivateCommand", typeof(ICommand), typeof(CropFrameControl),
                                        new PropertyMetadata());

        /// <summary>
        /// Header text of the first menu item, bound one-way in CreateContextMenu.
        /// </summary>
        public string CropCommandCaption
        {
            get { return (string)GetValue(CropCommandCaptionProperty); }
            set { SetValue(CropCommandCaptionProperty, value); }
        }

        public static readonly DependencyProperty CropCommandCaptionProperty =
            DependencyProperty.Register("CropCommandCaption", typeof (string), typeof (CropFrameControl),
                                        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Header text of the second menu item.
        /// </summary>
        public string CropNewWindowCommandCaption
        {
            get { return (string)GetValue(CropNewWindowCommandCaptionProperty); }
            set { SetValue(CropNewWindowCommandCaptionProperty, value); }
        }

        public static readonly DependencyProperty CropNewWindowCommandCaptionProperty =
            DependencyProperty.Register("CropNewWindowCommandCaption", typeof(string), typeof(CropFrameControl),
                                        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Header text of the third menu item.
        /// </summary>
        public string DeactivateCommandCaption
        {
            get { return (string)GetValue(DeactivateCommandCaptionProperty); }
            set { SetValue(DeactivateCommandCaptionProperty, value); }
        }

        public static readonly DependencyProperty DeactivateCommandCaptionProperty =
            DependencyProperty.Register("DeactivateCommandCaption", typeof(string), typeof(CropFrameControl),
                                        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion 

        /// <summary>
        /// The nine handles, in the order CreateAdorners lists them. The field stays null until
        /// CreateAdorners runs, which is why MoveAdorners checks it: the constructor publishes the
        /// location before the handles exist.
        /// </summary>
        ReadOnlyCollection<Adorner> adorners;

        /// <summary>
        /// Builds the frame from x, y, w and h in unscaled canvas units, and the order of the steps
        /// matters. InitializeBrush must come first because the center handle captures borderPen
        /// when it is created. UpdateLocation publishes the bounds before any handle exists, and
        /// CreateAdorners must precede AddContent, which places the handles on the canvas.
        /// </summary>
        public CropFrameControl(double x, double y, double w, double h)
        {
            InitializeBrush();

            Point1 = new Point(x, y);
            // A negative w or h puts Point2 left of or above Point1; Rect normalizes that in
            // UpdateLocation, so the published width and height are still non-negative.
            Point2 = new Point(x + w, y + h);

            UpdateLocation(); 
            CreateAdorners();
            AddContent();
            CreateContextMenu();
        }

        /// <summary>
        /// The finalizer reuses Dispose, which clears this control's bindings, only when it runs
        /// on the thread that owns this control.
        /// </summary>
        ~CropFrameControl()
        {
            if (CheckAccess())
                Dispose();
        }

        /// <summary>
        /// Removes every binding whose target is this control, then marks it disposed.
        /// GC.SuppressFinalize sits in finally so the finalizer is cancelled even if clearing the
        /// bindings throws; repeat calls only suppress finalization again.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (!disposed)
                {
                    BindingOperations.ClearAllBindings(this);
                }

                disposed = true;
            }
            finally
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Gives the control a context menu with three items, for CropCommand, CropNewWindowCommand
        /// and DeactivateCommand, each binding its Header to the matching caption property and its
        /// Command to the command property. OneWay bindings with Source = this let later changes to
        /// those properties reach the menu without rebuilding it.
        /// </summary>
        private void CreateContextMenu()
        {
            var cm = new ContextMenu();
            ContextMenu = cm;

            var binding1 = new Binding("CropCommandCaption")
            {
                Source = this,
                Mode = BindingMode.OneWay
            };
            var binding2 = new Binding("CropCommand")
            {
                Source = this,
                Mode = BindingMode.OneWay
            };

            var menuItem1 = new MenuItem();
            menuItem1.SetBinding(HeaderedItemsControl.HeaderProperty, binding1);
            menuItem1.SetBinding(MenuItem.CommandProperty, binding2);
            cm.Items.Add(menuItem1);

            var binding3 = new Binding("CropNewWindowCommandCaption")
            {
                Source = this,
                Mode = BindingMode.OneWay
            };
            var binding4 = new Binding("CropNewWindowCommand")
            {
                Source = this,
                Mode = BindingMode.OneWay
            };

            MenuItem menuItem2 = new MenuItem();
            menuItem2.SetBinding(HeaderedItemsControl.HeaderProperty, binding3);
            menuItem2.SetBinding(MenuItem.CommandProperty, binding4);
            cm.Items.Add(menuItem2);

            var binding5 = new Binding("DeactivateCommandCaption")
            {
                Source = this,
                Mode = BindingMode.OneWay
            };
            var binding6 = new Binding("DeactivateCommand")
            {
                Source = this,
                Mode = BindingMode.OneWay
            };

            MenuItem menuItem3 = new MenuItem();
            menuItem3.SetBinding(HeaderedItemsControl.HeaderProperty, binding5);
            menuItem3.SetBinding(MenuItem.CommandProperty, binding6);
            cm.Items.Add(menuItem3);
        }

        /// <summary>
        /// Creates the nine handles: a center one that moves the whole frame, four edge handles
        /// that each move one coordinate of one point, and four corner handles. Each handle gets an
        /// anchor function that reads Point1 and Point2 when it is invoked, not when it is created,
        /// so it always reflects the current frame. Each also gets an ActionMove that passes the
        /// given point through a MathHelper GetInner helper with canvasRect before applying it, and
        /// a GetGeometry that delegates to adornerGeometryProvider with a location tag.
        /// </summary>
        private void CreateAdorners()
        {
            // The arrangement is read once here and used only to pick the corner cursors, so those
            // cursors keep reflecting the initial arrangement even after handles are dragged
            // across each other.
            var locate = adornerGeometryProvider.GetModelCurrentPointsLocation(Point1, Point2);
            Color wc = Colors.White;
            Color dsgc = Colors.DarkSlateGray;
            // Size used for the north-west handle; the other corners are given 10 by 10.
            var s = new Size(7, 7);

            // Center
            var centerAd = new Adorner(() => new Point((Point1.X + Point2.X) / 2, (Point1.Y + Point2.Y) / 2))
            {
                // The center handle is transparent and outlined with the striped borderPen. Its
                // GetGeometry passes the frame's height and width in drawn pixels, the point
                // distances multiplied by ScaleY and ScaleX and truncated to int. Its ActionMove
                // goes to AdornerCenterActionMove, which moves the frame without resizing it.
                FillColor = Colors.Transparent,
                BorderPen = borderPen,
                ActionMove = AdornerCenterActionMove,
                GetGeometry = (p, halfPenWidth) =>
                    adornerGeometryProvider.GetGeometryAndGuilines(Point1, Point2, (int)Math.Abs((Point1.Y - Point2.Y) * ScaleY),
                                                 (int)Math.Abs((Point1.X - Point2.X) * ScaleX), p, halfPenWidth,
                                                 AdornerGeometryProvider.AdornerLocation.Inner)
            };
            // West
            var westAd = new Adorner(() => new Point(Point1.X, (Point1.Y + Point2.Y) / 2))
            {
                // The west handle sits at Point1's X, halfway down, and drags horizontally. It
                // changes only Point1.X, so it is on the left edge only while Point1 is. Every
                // handle's ActionMove ends with UpdateLocation and then MoveAdorners, so the
                // published bounds and all handle positions follow the new points.
                FillColor = wc,
                BorderColor = dsgc,
                Width2 = 2,
                Height2 = 10,
                MoveDirections = Adorner.MoveDirection.Horizontal,
                Cursor = Cursors.SizeWE,
                ActionMove = (p) =>
                    {
                        p.X = MathHelper.GetInnerX(canvasRect, p.X);
                        Point1 = new Point(p.X, Point1.Y);
                        UpdateLocation();
                        MoveAdorners();
                    },
                GetGeometry = (p, halfPenWidth) =>
                    adornerGeometryProvider.GetGeometryAndGuilines(Point1, Point2, 10, 2, p, halfPenWidth,
                                                 AdornerGeometryProvider.AdornerLocation.Left)
            };
            // North
            var northAd = new Adorner(() => new Point((Point1.X + Point2.X) / 2, Point1.Y))
            {
                // The north handle changes only Point1.Y, drags vertically, and is anchored midway
                // between the two points' X values.
                FillColor = wc,
                BorderColor = dsgc,
                Width2 = 10,
                Height2 = 2,
                MoveDirections = Adorner.MoveDirection.Vertical,
                Cursor = Cursors.SizeNS,
                ActionMove = (p) =>
                    {
                        p.Y = MathHelper.GetInnerY(canvasRect, p.Y);
                        Point1 = new Point(Point1.X, p.Y);
                        UpdateLocation();
                        MoveAdorners();
                    },
                GetGeometry = (p, halfPenWidth) =>
                    adornerGeometryProvider.GetGeometryAndGuilines(Point1, Point2, 10, 2, p, halfPenWidth,
                                                 AdornerGeometryProvider.AdornerLocation.Top)
            };
            // East
            var eastAd = new Adorner(() => new Point(Point2.X, (Point1.Y + Point2.Y) / 2))
            {
                // The east handle changes only Point2.X and is anchored at Point2's X, halfway
                // down.
                FillColor = wc,
                BorderColor = dsgc,
                Width2 = 2,
                Height2 = 10,
                MoveDirections = Adorner.MoveDirection.Horizontal,
                Cursor = Cursors.SizeWE,
                ActionMove = (p) =>
                    {
                        p.X = MathHelper.GetInnerX(canvasRect, p.X);
                        Point2 = new Point(p.X, Point2.Y);
                        UpdateLocation();
                        MoveAdorners();
                    },
                GetGeometry = (p, halfPenWidth) =>
                    adornerGeometryProvider.GetGeometryAndGuilines(Point1, Point2, 10, 2, p, halfPenWidth,
                                                 AdornerGeometryProvider.AdornerLocation.Right)
            };
            // South
            var southAd = new Adorner(() => new Point((Point1.X + Point2.X) / 2, Point2.Y))
            {
                // The south handle changes only Point2.Y and is anchored at Point2's Y, midway
                // across.
                FillColor = wc,
                BorderColor = dsgc,
                Width2 = 10,
                Height2 = 2,
                MoveDirections = Adorner.MoveDirection.Vertical,
                Cursor = Cursors.SizeNS,
                ActionMove = (p) =>
                    {
                        p.Y = MathHelper.GetInnerY(canvasRect, p.Y);
                        Point2 = new Point(Point2.X, p.Y);
                        UpdateLocation();
                        MoveAdorners();
                    },
                GetGeometry = (p, halfPenWidth) =>
                    adornerGeometryProvider.GetGeometryAndGuilines(Point1, Point2, 10, 2, p, halfPenWidth,
                                                 AdornerGeometryProvider.AdornerLocation.Bottom)
            };
            // NorthWest
            var nwAd = new Adorner(() => Point1)
            {
                FillColor = wc,
                BorderColor = dsgc,
                Width2 = s.Width,
                Height2 = s.Height
            };
            // Cursor for the Point1 corner. Var1 (Point1 north-west) and Var4 (Point1 south-east) place the corners on
            // the falling diagonal, so that diagonal's resize cursor is used.
            switch (locate)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var4:
                    nwAd.Cursor = Cursors.SizeNWSE;
                    break;
                default:
                    nwAd.Cursor = Cursors.SizeNESW;
                    break;
            }
            // Dragging this corner replaces Point1 entirely, once GetInnerPoint has been applied
            // with canvasRect.
            nwAd.ActionMove = p =>
                {
                    p = MathHelper.GetInnerPoint(canvasRect, p);
                    Point1 = p;
                    UpdateLocation();
                    MoveAdorners();
                };
            nwAd.GetGeometry = (p, halfPenWidth) =>
                adornerGeometryProvider.GetGeometryAndGuilines(Point1, Point2, 10, 2, p, halfPenWidth,
                                             AdornerGeometryProvider.AdornerLocation.LeftTop);
            // NorthEast
            var neAd = new Adorner(() => new Point(Point2.X, Point1.Y))
            {
                FillColor = wc,
                BorderColor = dsgc,
                Width2 = 10,
                Height2 = 10
            };
            // This is the opposite choice to the Point1 corner. When Point1 and Point2 lie on the
            // falling diagonal (Var1, Var4), the mixed corners lie on the rising one, so they get
            // SizeNESW.
            switch (locate)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var4:
                    neAd.Cursor = Cursors.SizeNESW;
                    break;
                default:
                    neAd.Cursor = Cursors.SizeNWSE;
                    break;
            }
            // The north-east corner is (Point2.X, Point1.Y), so dragging it updates Point1's Y and
            // Point2's X and leaves the other two coordinates alone.
            neAd.ActionMove = p =>
                {
                    p = MathHelper.GetInnerPoint(canvasRect, p);
                    Point1 = new Point(Point1.X, p.Y);
                    Point2 = new Point(p.X, Point2.Y);
                    UpdateLocation();
                    MoveAdorners();
                };
            neAd.GetGeometry = (p, halfPenWidth) =>
                adornerGeometryProvider.GetGeometryAndGuilines(Point1, Point2, 10, 2, p, halfPenWidth,
                                             AdornerGeometryProvider.AdornerLocation.RightTop);
            // SouthEast
            var seAd = new Adorner(() => Point2)
            {
                FillColor = wc,
                BorderColor = dsgc,
                Width2 = 10,
                Height2 = 10
            };
            // Point2 lies on the same diagonal as Point1, so it shares Point1's cursor choice.
            switch (locate)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var4:
                    seAd.Cursor = Cursors.SizeNWSE;
                    break;
                default:
                    seAd.Cursor = Cursors.SizeNESW;
                    break;
            }
            // Dragging this corner replaces Point2 entirely.
            seAd.ActionMove = p =>
                {
                    p = MathHelper.GetInnerPoint(canvasRect, p);
                    Point2 = p;
                    UpdateLocation();
                    MoveAdorners();
                };
            seAd.GetGeometry = (p, halfPenWidth) =>
                adornerGeometryProvider.GetGeometryAndGuilines(Point1, Point2, 10, 2, p, halfPenWidth,
                                             AdornerGeometryProvider.AdornerLocation.RightBottom);
            // SouthWest
            var swAd = new Adorner(() => new Point(Point1.X, Point2.Y))
            {
                FillColor = wc,
                BorderColor = dsgc,
                Width2 = 10,
                Height2 = 10
            };
            // Same choice as the north-east corner, the other end of that diagonal.
            switch (locate)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var4:
                    swAd.Cursor = Cursors.SizeNESW;
                    break;
                default:
                    swAd.Cursor = Cursors.SizeNWSE;
                    break;
            }
            // The south-west corner is (Point1.X, Point2.Y), so dragging it updates Point1's X and
            // Point2's Y.
            swAd.ActionMove = p =>
                {
                    p = MathHelper.GetInnerPoint(canvasRect, p);
                    Point1 = new Point(p.X, Point1.Y);
                    Point2 = new Point(Point2.X, p.Y);
                    UpdateLocation();
                    MoveAdorners();
                };
            swAd.GetGeometry = (p, halfPenWidth) =>
                adornerGeometryProvider.GetGeometryAndGuilines(Point1, Point2, 10, 2, p, halfPenWidth,
                                             AdornerGeometryProvider.AdornerLocation.LeftBottom);

            // The center handle comes first in the list, so AddContent adds it to the canvas first
            // and the edge and corner handles are layered above it.
            adorners = new List<Adorner>
                           {
                               centerAd,
                               westAd,
                               northAd,
                               eastAd,
                               southAd,
                               nwAd,
                               neAd,
                               seAd,
                               swAd
                           }.AsReadOnly();
        }

        /// <summary>
        /// Hosts the handles in a Canvas set as Content and binds each handle's scale one-way to
        /// this control's ScaleX and ScaleY, so a scale change reaches every handle without a loop
        /// over them.
        /// </summary>
        private void AddContent()
        {
            var canvas  = new Canvas();
            Content = canvas;
            foreach (var element in adorners)
            {
                canvas.Children.Add(element);
                var binding1 = new Binding("ScaleX")
                    {
                        Source = this,
                        Mode = BindingMode.OneWay
                    };
                var binding2 = new Binding("ScaleY")
                    {
                        Source = this,
                        Mode = BindingMode.OneWay
                    }; 
                element.SetBinding(Adorner.ScaleXProperty, binding1);
                element.SetBinding(Adorner.ScaleYProperty, binding2);
            }
        }

        /// <summary>
        /// Publishes the frame as left, top, width and height. Each assignment enters its change
        /// callback, where the values, taken from the points themselves, lead to a zero correction,
        /// so the points are not moved again.
        /// </summary>
        private void UpdateLocation()
        {
            // Rect(Point1, Point2) takes the smaller coordinates as the origin and the distances
            // as the size, so the result is the same whichever corner each point is. Example:
            // Point1 (50, 40) and Point2 (20, 10) give X 20, Y 10, width 30 and height 30.
            var rect = new Rect(Point1, Point2);
            CropLocationX = rect.X;
            CropLocationY = rect.Y;
            CropLocationWidth = rect.Width;
            CropLocationHeight = rect.Height;
        }

        /// <summary>
        /// Calls Move on every handle and then invalidates the control so OnRender redraws the
        /// shaded area for the new frame.
        /// </summary>
        private void MoveAdorners()
        {
            // adorners is still null during the constructor's UpdateLocation; a callback that
            // commits new points in that window still reaches InvalidateVisual.
            if (adorners != null)
            {
                foreach (var da in adorners)
                {
                    da.Move();
                }
            }

            InvalidateVisual();
        }

        /// <summary>
        /// Moves the frame so its center lands on p while keeping its size. The new Point1 is the
        /// center minus half the signed extent, passed through GetInnerPoint; Point2 is that plus
        /// the full extent. If Point2 is then outside canvasRect, Point2 goes through GetInnerPoint
        /// instead and Point1 is rebuilt from it by subtracting the same extent, so the size is
        /// kept.
        /// </summary>
        private void AdornerCenterActionMove(Point p)
        {
            // Example: Point1 (20, 20), Point2 (60, 40) and p (50, 30) give a candidate Point1 of
            // (50 - 20, 30 - 10) = (30, 20), and then a Point2 of (70, 40).
            var centerOff = new Point(p.X - (Point2.X - Point1.X) * 0.5, p.Y - (Point2.Y - Point1.Y) * 0.5);
            centerOff = MathHelper.GetInnerPoint(canvasRect, centerOff);
            var p2Off = new Point(centerOff.X + (Point2.X - Point1.X), centerOff.Y + (Point2.Y - Point1.Y));
            // With a canvas 100 wide and p at (90, 30) for the same frame, the candidate Point1 is
            // (70, 20) and Point2 would be (110, 40); it fails this check, so Point2 is handled
            // first and Point1 is derived back from it.
            if (!canvasRect.Contains(p2Off))
            {
                p2Off = MathHelper.GetInnerPoint(canvasRect, p2Off);
                centerOff = new Point(p2Off.X - (Point2.X - Point1.X), p2Off.Y - (Point2.Y - Point1.Y));
            }
            // Both points are written before UpdateLocation, so the published bounds never mix old
            // and new corners.
            Point1 = centerOff;
            Point2 = p2Off;
                                    
            UpdateLocation();
            MoveAdorners();
        }

        /// <summary>
        /// Rebuilds the shared striped brush and pen and sets the shade opacity. It is static but
        /// called by every constructor, so each new control replaces borderBrush and borderPen for
        /// the controls created after it.
        /// </summary>
        private static void InitializeBrush()
        {
            // Each tile is 10 by 10 units in absolute coordinates and repeats across the painted
            // area; the 100 by 100 drawing below is stretched to fill one tile.
            borderBrush = new DrawingBrush
                       {
                           Viewport = new Rect(0, 0, 10, 10),
                           ViewportUnits = BrushMappingMode.Absolute,
                           TileMode = TileMode.Tile,
                           Drawing = new DrawingGroup
                                         {
                                             Children = new DrawingCollection(new[]
                                                                                  {
                                                                                      new GeometryDrawing
                                                                                          {
                                                                                              // Opaque white square covering the whole tile as the
                                                                                              // background.
                                                                                              Brush = Brushes.White,
                                                                                              Geometry = new GeometryGroup
                                                                                                             {
                                                                                                                 FillRule = FillRule.Nonzero,
                                                                                                                 Children = new GeometryCollection(new[]
                                                                                                                                                       {
                                                                                                                                                           new PathGeometry
                                                                                                                                                               {
                                                                                                                                                                   Figures = new PathFigureCollection(
                                                                                                                                                                       new[]
                                                                                                                                                                           {
                                                                                                                                                                               new PathFigure
                                                                                                                                                                                   {
                                                                                                                                                                                       StartPoint = new Point(0, 0),
                                                                                                                                                                                       Segments = new PathSegmentCollection(new[]
                                                                                                                                                                                                                      {
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      100, 0)
                                                                                                                                                                                                                              },
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      100, 100)
                                                                                                                                                                                                                              },
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      0, 100)
                                                                                                                                                                                                                              }
                                                                                                                                                                                                                      })
                                                                                                                                                                                   }
                                                                                                                                                                           })
                                                                                                                                                               }
                                                                                                                                                       })
                                                                                                             }
                                                                                          },
                                                                                      new GeometryDrawing
                                                                                          {
                                                                                              Brush = Brushes.Lime,
                                                                                              Geometry = new GeometryGroup
                                                                                                             {
                                                                                                                 FillRule = FillRule.Nonzero,
                                                                                                                 Children = new GeometryCollection(new[]
                                                                                                                                                       {
                                                                                                                                                           new PathGeometry
                                                                                                                                                               {
                                                                                                                                                                   // Lime figures drawn over the white: a band from the
                                                                                                                                                                   // top-left to the bottom-right corner, 25 units wide
                                                                                                                                                                   // at each end, plus two corner triangles. As tiles
                                                                                                                                                                   // repeat, the triangles join the neighbouring bands
                                                                                                                                                                   // into continuous diagonal stripes.
                                                                                                                                                                   Figures = new PathFigureCollection(
                                                                                                                                                                       new[]
                                                                                                                                                                           {
                                                                                                                                                                               new PathFigure
                                                                                                                                                                                   {
                                                                                                                                                                                       StartPoint = new Point(0, 0),
                                                                                                                                                                                       Segments = new PathSegmentCollection(new[]
                                                                                                                                                                                                                      {
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      25, 0)
                                                                                                                                                                                                                              },
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      100, 75)
                                                                                                                                                                                                                              },
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      100, 100)
                                                                                                                                                                                                                              },
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      75, 100)
                                                                                                                                                                                                                              },
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      0, 25)
                                                                                                                                                                                                                              },
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      0, 0)
                                                                                                                                                                                                                              }
                                                                                                                                                                                                                      })
                                                                                                                                                                                   },
                                                                                                                                                                               new PathFigure
                                                                                                                                                                                   {
                                                                                                                                                                                       StartPoint = new Point(75, 0),
                                                                                                                                                                                       Segments = new PathSegmentCollection(new[]
                                                                                                                                                                                                                      {
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      100, 25)
                                                                                                                                                                                                                              },
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      100, 0)
                                                                                                                                                                                                                              }
                                                                                                                                                                                                                      })
                                                                                                                                                                                   },
                                                                                                                                                                               new PathFigure
                                                                                                                                                                                   {
                                                                                                                                                                                       StartPoint = new Point(0, 75),
                                                                                                                                                                                       Segments = new PathSegmentCollection(new[]
                                                                                                                                                                                                                      {
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      25, 100)
                                                                                                                                                                                                                              },
                                                                                                                                                                                                                          new LineSegment
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  Point = new Point(
                                                                                                                                                                                                                                      0, 100)
                                                                                                                                                                                                                              }
                                                                                                                                                                                                                      })
                                                                                                                                                                                   }
                                                                                                                                                                           })
                                                                                                                                                               }
                                                                                                                                                       })
                                                                                                             }
                                                                                          }
                                                                                  })
                                             }
                       };
            // One-unit pen using the striped brush; OnRender takes half its thickness as the
            // guideline offset.
            borderPen = new Pen(borderBrush, 1);

            // OuterAreaBrush is static readonly, so the field cannot be reassigned but its Opacity
            // can; every construction sets it to the same 0.7.
            OuterAreaBrush.Opacity = 0.7;
        }

        /// <summary>
        /// Draws the shaded overlay: the whole scaled canvas minus the scaled frame, filled with
        /// the translucent OuterAreaBrush and no outline. An element's own drawing renders below
        /// its visual children, so this overlay lies beneath the Content canvas and its handles.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Shades the part of the canvas that lies outside the crop frame.

            var frameP1 = new Point((int)(Point1.X * ScaleX), (int)(Point1.Y * ScaleY));
            // Both corners are scaled to pixels and truncated to whole numbers. Example: ScaleX 2
            // and a Point1.X of 10.3 give 20.6, which is drawn at 20.
            var frameP2 = new Point((int)(Point2.X * ScaleX), (int)(Point2.Y * ScaleY));
            var frameRect = new Rect(frameP1, frameP2);
            // When the frame's right edge coincides with CanvasWidth, the frame is narrowed by one
            // unit, as long as it is more than one unit wide; the bottom edge is handled the same
            // way against CanvasHeight. Example: CanvasWidth 100, scale 1 and a frame from 20 to
            // 100 become 20 to 99.
            if (MathHelper.ApproximateEqual(frameRect.Right, CanvasWidth) && frameRect.Width > 1)
            { frameRect = new Rect(frameRect.Left, frameRect.Top, frameRect.Width - 1, frameRect.Height); }
            if (MathHelper.ApproximateEqual(frameRect.Bottom, CanvasHeight) && frameRect.Height > 1)
            { frameRect = new Rect(frameRect.Left, frameRect.Top, frameRect.Width, frameRect.Height - 1); }
            // With the one-unit pen this is 0.5, and adding it to each edge places guidelines that
            // let WPF snap those edges to device pixels instead of blending them across two.
            var halfPenWidth = borderPen.Thickness / 2;

            var guids = new GuidelineSet();
            guids.GuidelinesX.Add(frameRect.Left + halfPenWidth);
            guids.GuidelinesX.Add(frameRect.Right + halfPenWidth);
            guids.GuidelinesY.Add(frameRect.Top + halfPenWidth);
            guids.GuidelinesY.Add(frameRect.Bottom + halfPenWidth);
            // The guideline set stays pushed for the rest of this drawing context, so it covers
            // the geometry drawn below.
            drawingContext.PushGuidelineSet(guids);

            // The full canvas in drawn pixels, from (0,0) to the scaled canvas size.
            var restOfCanvas = new RectangleGeometry
            {
                Rect = new Rect(0, 0, CanvasWidth * ScaleX, CanvasHeight * ScaleY)
            };

            var frame = new RectangleGeometry
            {
                Rect = frameRect
            };

            // Exclude removes the frame from the canvas rectangle, leaving only the area around
            // it, which is filled with no pen.
            var difference = new CombinedGeometry(GeometryCombineMode.Exclude, restOfCanvas, frame);
            drawingContext.DrawGeometry(OuterAreaBrush, null, difference);
        }

        /// <summary>
        /// Arrow keys nudge the whole frame one unscaled unit and are always marked handled. Delete
        /// and Escape run DeactivateCommand and Return runs CropCommand, each handled only when the
        /// command is set. Other keys go to the base implementation.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Left:
                    AdornerActionShift(new Point(-1, 0));
                    e.Handled = true;
                    break;
                case Key.Right:
                    AdornerActionShift(new Point(1, 0));
                    e.Handled = true;
                    break;
                case Key.Up:
                    AdornerActionShift(new Point(0, -1));
                    e.Handled = true;
                    break;
                case Key.Down:
                    AdornerActionShift(new Point(0, 1));
                    e.Handled = true;
                    break;
                // Delete and Escape share one branch, so both keys deactivate.
                case Key.Delete:
                case Key.Escape:
                    if (DeactivateCommand != null)
                    {
                        DeactivateCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;
                case Key.Return:
                    if (CropCommand != null)
                    {
                        CropCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;
                default:
                    base.OnKeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// Moves both points by the offset in p, in unscaled units. If either corner would leave
        /// canvasRect, the move is dropped entirely instead of limited. Example: with CanvasWidth
        /// 100 and the frame's right edge at 100, a Right key press would put that corner at 101,
        /// so the frame stays where it is.
        /// </summary>
        private void AdornerActionShift(Point p)
        {
            var p1 = new Point(Point1.X + p.X, Point1.Y + p.Y);
            var p2 = new Point(Point2.X + p.X, Point2.Y + p.Y);

            // Contains includes the border, so the frame can be nudged until a corner sits exactly
            // on 0 or on the canvas size.
            if (canvasRect.Contains(p1) && canvasRect.Contains(p2))
            {
                Point1 = p1;
                Point2 = p2;
                UpdateLocation();
                MoveAdorners();
            }
        }
    }
}
