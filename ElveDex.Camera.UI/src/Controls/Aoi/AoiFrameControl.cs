/*
 * Keeps a rectangular area of interest as two corner points in unscaled canvas units and lets the
 * user edit it in three ways: with nine draggable handles, with the arrow keys, or by writing the
 * LocationX, LocationY, LocationWidth and LocationHeight properties. Handle drags and key shifts
 * update Point1 and Point2. UpdateLocation then writes the bounding rectangle back into the four
 * Location properties, and MoveAdorners repositions the handles and requests a redraw. Property
 * writes go the other way: each change callback shifts the points and, when the result leaves
 * canvasRect, queues a corrected value on the current synchronization context. OnRender draws the
 * rectangle scaled by ScaleX and ScaleY with a shared striped pen and centres a localized hint
 * inside it.
 */
namespace ElveDex.Camera.UI.Controls.Aoi
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using Catel.IoC;
    using Catel.Services;
    using ElveDex.Common;
    using ElveDex.Common.Services;
    using ElveDex.Common.Tools;
    using Size = System.Windows.Size;

    /// <summary>
    /// AOI of camera matrix work mode control logic.
    /// </summary>
    public class AoiFrameControl : ContentControl, IDisposable
    {
        /// <summary>
        /// Black text brush for the hint; DrawPromptText sets its opacity to 0.8 on each render.
        /// </summary>
        private readonly Brush infoTextBrush = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// Supplies the point-order classification used by every Location callback, and the outline
        /// geometry of the centre handle.
        /// </summary>
        private readonly AdornerGeometryProvider adornerGeometryProvider = new AdornerGeometryProvider();
        private readonly ILanguageService languageService;
        /// <summary>
        /// Bounds the points may occupy, used by every containment check. Its origin stays at 0,0
        /// and only the CanvasWidth and CanvasHeight change callbacks resize it. The 1.0 defaults
        /// of those properties are never copied in, so it keeps zero size until they change from
        /// their current values.
        /// </summary>
        private Rect canvasRect;

        /// <summary>
        /// Shared by all instances; the static constructor replaces this initial empty brush with
        /// the striped tile built in InitializeBrush.
        /// </summary>
        private static DrawingBrush borderBrush = new DrawingBrush();

        public static readonly DependencyProperty LocationXProperty = DependencyProperty.Register(
            "LocationX",
            typeof(double),
            typeof(AoiFrameControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnLocationXChanged));

        /// <summary>
        /// Moves the whole region horizontally so that one of its points lands on the new X,
        /// keeping its width. The point matched depends on the order reported by
        /// GetModelCurrentPointsLocation: Point1.X for Var1 and Var2, Point2.X for Var3 and Var4.
        /// Any other result leaves shift at zero and returns.
        /// </summary>
        private static void OnLocationXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cfc = ((AoiFrameControl)d);
            var val = (double)e.NewValue;

            var p1 = cfc.Point1;
            var p2 = cfc.Point2;
            var shift = 0.0;
            var location = cfc.adornerGeometryProvider.GetModelCurrentPointsLocation(p1, p2);

            switch (location)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var2:
                    shift = val - p1.X;
                    break;
                case AdornerGeometryProvider.PointsLocation.Var4:
                case AdornerGeometryProvider.PointsLocation.Var3:
                    shift = val - p2.X;
                    break;
            }

            // A value that already agrees with the stored point gives a zero shift, so a matching
            // write-back from UpdateLocation stops here instead of moving the region again.
            if (MathHelper.ApproximateEqual(shift, 0.0))
            {
                return;
            }

            // p1 and p2 are copies of the Point structs, so the region stays unchanged unless both
            // land inside canvasRect and are assigned back below.
            p1.Offset(shift, 0);
            p2.Offset(shift, 0);

            // Rect.Contains includes the edges, so a region whose right point sits exactly at the
            // canvas width is accepted.
            if (cfc.canvasRect.Contains(p1) && cfc.canvasRect.Contains(p2))
            {
                cfc.Point1 = p1;
                cfc.Point2 = p2;
                cfc.MoveAdorners();
            }
            else
            {
                // Out of range, the move is dropped and a corrected X is computed instead: moving
                // right pins the region to the right edge, otherwise to 0. Example: canvas width
                // 100, region from 10 to 40, LocationX set to 80. The shift is 70 and Point2.X
                // would be 110, so the correction is 100 - 30 = 70, which on its next pass gives
                // points at 70 and 100.
                var correctedLocationX = 0.0;
                if (val > (double)e.OldValue)
                {
                    var width = Math.Abs(cfc.Point1.X - cfc.Point2.X);
                    correctedLocationX = cfc.CanvasWidth - width;
                }

                // The correction is queued on the calling thread's synchronization context rather
                // than set inside this callback, so it runs after the current property change has
                // finished. TaskScheduler.FromCurrentSynchronizationContext throws if the calling
                // thread has no context.
                Task.Factory.StartNew(() => cfc.LocationX = correctedLocationX, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public static readonly DependencyProperty LocationYProperty = DependencyProperty.Register(
            "LocationY",
            typeof(double),
            typeof(AoiFrameControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnLocationYChanged));

        /// <summary>
        /// Vertical counterpart of OnLocationXChanged with a different pairing: Point1.Y is matched
        /// for Var1 and Var3, Point2.Y for Var2 and Var4. An out-of-range move downward queues
        /// CanvasHeight minus the region height so the bottom meets the canvas edge; any other
        /// out-of-range move queues 0.
        /// </summary>
        private static void OnLocationYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cfc = ((AoiFrameControl)d);
            var val = (double)e.NewValue;

            var p1 = cfc.Point1;
            var p2 = cfc.Point2;
            var shift = 0.0;
            var location = cfc.adornerGeometryProvider.GetModelCurrentPointsLocation(p1, p2);

            switch (location)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var3:
                    shift = val - p1.Y;
                    break;
                case AdornerGeometryProvider.PointsLocation.Var4:
                case AdornerGeometryProvider.PointsLocation.Var2:
                    shift = val - p2.Y;
                    break;
            }

            if (MathHelper.ApproximateEqual(shift, 0.0))
            {
                return;
            }

            p1.Offset(0, shift);
            p2.Offset(0, shift);

            if (cfc.canvasRect.Contains(p1) && cfc.canvasRect.Contains(p2))
            {
                cfc.Point1 = p1;
                cfc.Point2 = p2;
                cfc.MoveAdorners();
            }
            else
            {
                var correctedLocationY = 0.0;
                if (val > (double)e.OldValue)
                {
                    var height = Math.Abs(cfc.Point1.Y - cfc.Point2.Y);
                    correctedLocationY = cfc.CanvasHeight - height;
                }

                Task.Factory.StartNew(() => cfc.LocationY = correctedLocationY, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public static readonly DependencyProperty LocationWidthProperty = DependencyProperty.Register(
            "LocationWidth",
            typeof(double),
            typeof(AoiFrameControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnLocationWidthChanged));

        /// <summary>
        /// Resizes horizontally by moving only one point, keeping the other edge fixed. For Var1
        /// and Var2, Point2.X moves by the new width minus p2.X - p1.X; for Var3 and Var4, Point1.X
        /// moves by the new width minus p1.X - p2.X. Example with Var1, Point1.X 10, Point2.X 40
        /// and new width 50: shift2 is 20, so Point2.X becomes 60.
        /// </summary>
        private static void OnLocationWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cfc = ((AoiFrameControl)d);
            var val = (double)e.NewValue;

            var p1 = cfc.Point1;
            var p2 = cfc.Point2;
            var shift1 = 0.0;
            var shift2 = 0.0;

            var location = cfc.adornerGeometryProvider.GetModelCurrentPointsLocation(p1, p2);

            switch (location)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var2:
                    shift2 = val - (p2.X - p1.X);
                    break;
                case AdornerGeometryProvider.PointsLocation.Var4:
                case AdornerGeometryProvider.PointsLocation.Var3:
                    shift1 = val - (p1.X - p2.X);
                    break;
            }

            // Both shifts near zero means the stored points already give this width, so nothing
            // moves.
            if (MathHelper.ApproximateEqual(shift1, 0.0) && MathHelper.ApproximateEqual(shift2, 0.0))
            {
                return;
            }

            p1.Offset(shift1, 0);
            p2.Offset(shift2, 0);

            if (cfc.canvasRect.Contains(p1) && cfc.canvasRect.Contains(p2))
            {
                cfc.Point1 = p1;
                cfc.Point2 = p2;
                cfc.MoveAdorners();
            }
            else
            {
                // Fallback when the resized region leaves the canvas. Growing gives the width
                // reaching from the left edge to CanvasWidth, so left 10 on a canvas of 100 gives
                // 90. Shrinking out of range falls back to 1; for example, width -20 with Var1 and
                // points at 10 and 40 gives shift2 -50 and Point2.X -10.
                var correctedLocationWidth = 1.0;
                if (val > (double)e.OldValue)
                {
                    var left = Math.Min(cfc.Point1.X, cfc.Point2.X);
                    correctedLocationWidth = cfc.CanvasWidth - left;
                }

                // Queued like the X correction; the corrected value passes through this callback
                // again and is checked afresh.
                Task.Factory.StartNew(() => cfc.LocationWidth = correctedLocationWidth, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public static readonly DependencyProperty LocationHeightProperty = DependencyProperty.Register(
            "LocationHeight",
            typeof(double),
            typeof(AoiFrameControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnLocationHeightChanged));

        /// <summary>
        /// Vertical counterpart of OnLocationWidthChanged: Point2.Y moves for Var1 and Var3,
        /// Point1.Y for Var2 and Var4. An out-of-range result queues CanvasHeight minus the top
        /// edge when growing, or 1 otherwise.
        /// </summary>
        private static void OnLocationHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cfc = ((AoiFrameControl)d);
            var val = (double)e.NewValue;

            var p1 = cfc.Point1;
            var p2 = cfc.Point2;
            var shift1 = 0.0;
            var shift2 = 0.0;

            var location = cfc.adornerGeometryProvider.GetModelCurrentPointsLocation(p1, p2);

            switch (location)
            {
                case AdornerGeometryProvider.PointsLocation.Var1:
                case AdornerGeometryProvider.PointsLocation.Var3:
                    shift2 = val - (p2.Y - p1.Y);
                    break;
                case AdornerGeometryProvider.PointsLocation.Var4:
                case AdornerGeometryProvider.PointsLocation.Var2:
                    shift1 = val - (p1.Y - p2.Y);
                    break;
            }

            if (MathHelper.ApproximateEqual(shift1, 0.0) && MathHelper.ApproximateEqual(shift2, 0.0))
            {
                return;
            }

            p1.Offset(0, shift1);
            p2.Offset(0, shift2);

            if (cfc.canvasRect.Contains(p1) && cfc.canvasRect.Contains(p2))
            {
                cfc.Point1 = p1;
                cfc.Point2 = p2;
                cfc.MoveAdorners();
            }
            else
            {
                var correctedLocationHeight = 1.0;
                if (val > (double)e.OldValue)
                {
                    var top = Math.Min(cfc.Point1.Y, cfc.Point2.Y);
                    correctedLocationHeight = cfc.CanvasHeight - top;
                }

                Task.Factory.StartNew(() => cfc.LocationHeight = correctedLocationHeight, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Opposite corners of the region in unscaled units, in no fixed order. OnRender and the
        /// centre handle multiply them by ScaleX and ScaleY. Both start at 0,0.
        /// </summary>
        private Point Point1 { get; set; }

        private Point Point2 { get; set; }

        public double LocationX
        {
            get { return (double)this.GetValue(LocationXProperty); }
            set { this.SetValue(LocationXProperty, value); }
        }

        public double LocationY
        {
            get { return (double)this.GetValue(LocationYProperty); }
            set { this.SetValue(LocationYProperty, value); }
        }

        public double LocationWidth
        {
            get { return (double)this.GetValue(LocationWidthProperty); }
            set { this.SetValue(LocationWidthProperty, value); }
        }

        public double LocationHeight
        {
            get { return (double)this.GetValue(LocationHeightProperty); }
            set { this.SetValue(LocationHeightProperty, value); }
        }

        /// <summary>
        /// Read-only access to the shared striped brush, which is also the brush of BorderPen.
        /// </summary>
        public static DrawingBrush BorderBrush2
        {
            get { return borderBrush; }
        }

        /// <summary>
        /// Set once by InitializeBrush in the static constructor, which runs before any instance is
        /// built, so CreateAdorners and OnRender read a pen that is already assigned.
        /// </summary>
        private static Pen borderPen;

        public static Pen BorderPen
        {
            get { return borderPen; }
        }

        public static readonly DependencyProperty CanvasWidthProperty = DependencyProperty.Register(
            "CanvasWidth",
            typeof(double),
            typeof(AoiFrameControl),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnCanvasWidthChanged));

        /// <summary>
        /// Mirrors the new width into canvasRect, the rectangle every bounds check uses.
        /// </summary>
        private static void OnCanvasWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AoiFrameControl)d).canvasRect.Width = (double)e.NewValue;
        }

        public double CanvasWidth
        {
            get { return (double)this.GetValue(CanvasWidthProperty); }
            set { this.SetValue(CanvasWidthProperty, value); }
        }

        public static readonly DependencyProperty CanvasHeightProperty = DependencyProperty.Register(
            "CanvasHeight",
            typeof(double),
            typeof(AoiFrameControl),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnCanvasHeightChanged));

        private static void OnCanvasHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AoiFrameControl)d).canvasRect.Height = (double)e.NewValue;
        }

        public double CanvasHeight
        {
            get { return (double)this.GetValue(CanvasHeightProperty); }
            set { this.SetValue(CanvasHeightProperty, value); }
        }

        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register(
            "ScaleX",
            typeof(double),
            typeof(AoiFrameControl),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnScaleXChanged));

        /// <summary>
        /// Scale changes move no points; they only reposition the handles and request a redraw.
        /// </summary>
        private static void OnScaleXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AoiFrameControl)d).MoveAdorners();
        }

        public double ScaleX
        {
            get { return (double)this.GetValue(ScaleXProperty); }
            set { this.SetValue(ScaleXProperty, value); }
        }

        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register(
            "ScaleY",
            typeof(double),
            typeof(AoiFrameControl),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnScaleYChanged));

        private static void OnScaleYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AoiFrameControl)d).MoveAdorners();
        }

        public double ScaleY
        {
            get { return (double)this.GetValue(ScaleYProperty); }
            set { this.SetValue(ScaleYProperty, value); }
        }

        /// <summary>
        /// All nine handles in creation order, set once by CreateAdorners. The Canvas draws its
        /// children in this order, so the edge and corner handles sit above the centre handle.
        /// </summary>
        private ReadOnlyCollection<Adorner> adorners;

        /// <summary>
        /// Construction order matters: CreateAdorners must fill adorners before AddContent iterates
        /// it. The language service is resolved through Catel's ServiceLocator and read on every
        /// render for the hint text, and the font settings feed the hint's typeface.
        /// </summary>
        public AoiFrameControl()
        {
            this.languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
            this.FontFamily = new FontFamily("Verdana");
            this.FontWeight = FontWeights.Normal;
            this.FontSize = 12;
            this.CreateAdorners();
            this.AddContent();
        }

        /// <summary>
        /// Builds the shared brush and pen once for the type, before any instance uses them.
        /// </summary>
        static AoiFrameControl()
        {
            InitializeBrush();
        }

        /// <summary>
        /// Executed with the argument true when Return is pressed.
        /// </summary>
        public static readonly DependencyProperty ToggleAoiCommandProperty = DependencyProperty.Register(
            "ToggleAoiCommand",
            typeof(ICommand),
            typeof(AoiFrameControl),
            new PropertyMetadata(null));

        public ICommand ToggleAoiCommand
        {
            get { return (ICommand)this.GetValue(ToggleAoiCommandProperty); }
            set { this.SetValue(ToggleAoiCommandProperty, value); }
        }

        private bool disposed = false;

        /// <summary>
        /// Only sets the disposed flag and suppresses finalization; the handles, bindings and
        /// service reference are left as they are.
        /// </summary>
        public void Dispose()
        {
            try
            {
                disposed = true;
            }
            finally
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Builds the nine handles. Each takes a function returning its current position from
        /// Point1 and Point2, plus an ActionMove that receives the dragged point. ActionMove passes
        /// the point through a MathHelper helper against canvasRect and updates one or both points.
        /// It then calls UpdateLocation and MoveAdorners, so the Location properties, the handles
        /// and the drawing follow.
        /// </summary>
        private void CreateAdorners()
        {
            // Computed once, from the points as they are while the constructor runs, so the
            // diagonal cursors chosen from it below do not change when the points later swap
            // order.
            var location = this.adornerGeometryProvider.GetModelCurrentPointsLocation(this.Point1, this.Point2);

            var fillColor = Colors.WhiteSmoke;
            var borderColor = Colors.Gray;
            var size = new Size(7, 7);
            // Centre handle: it sits at the midpoint and drags the whole region through
            // AdornerCenterActionMove. Its outline comes from GetGeometryAndGuilines, which gets
            // the region's pixel height and width as truncated products of the point differences
            // with ScaleY and ScaleX.
            var moveAdorner = new Adorner(() => new Point((this.Point1.X + this.Point2.X) / 2, (this.Point1.Y + this.Point2.Y) / 2))
            {
                FillColor = Colors.Transparent,
                BorderPen = borderPen,
                ActionMove = this.AdornerCenterActionMove,
                GetGeometry = (p, halfPenWidth) => this.adornerGeometryProvider.GetGeometryAndGuilines(
                    this.Point1,
                    this.Point2,
                    (int)Math.Abs((this.Point1.Y - this.Point2.Y) * this.ScaleY),
                    (int)Math.Abs((this.Point1.X - this.Point2.X) * this.ScaleX),
                    adornerCenterPoint: p,
                    halfPenWidth: halfPenWidth,
                    adornerLocation: AdornerGeometryProvider.AdornerLocation.Inner)
            };

            // Edge handle on Point1's vertical side: it moves only horizontally and changes
            // Point1.X alone, so the opposite side stays fixed and the dragged Y is discarded.
            var heightDecresserUp = new Adorner(() => new Point(this.Point1.X, (this.Point1.Y + this.Point2.Y) / 2))
            {
                FillColor = fillColor,
                BorderColor = borderColor,
                Width2 = size.Width,
                Height2 = size.Height,
                MoveDirections = Adorner.MoveDirection.Horizontal,
                Cursor = Cursors.SizeWE,
                ActionMove = p =>
                {
                    p.X = MathHelper.GetInnerX(this.canvasRect, p.X);
                    this.Point1 = new Point(p.X, this.Point1.Y);
                    this.UpdateLocation();
                    this.MoveAdorners();
                }
            };

            // Edge handle on Point1's horizontal side: it moves only vertically and changes
            // Point1.Y alone.
            var widthDecresserUp = new Adorner(() => new Point((this.Point1.X + this.Point2.X) / 2, this.Point1.Y))
            {
                FillColor = fillColor,
                BorderColor = borderColor,
                Width2 = size.Width,
                Height2 = size.Height,
                MoveDirections = Adorner.MoveDirection.Vertical,
                Cursor = Cursors.SizeNS,
                ActionMove = p =>
                {
                    p.Y = MathHelper.GetInnerY(this.canvasRect, p.Y);
                    this.Point1 = new Point(this.Point1.X, p.Y);
                    this.UpdateLocation();
                    this.MoveAdorners();
                }
            };

            // Edge handle on Point2's vertical side, changing Point2.X alone.
            var heightDecresserDown = new Adorner(() => new Point(this.Point2.X, (this.Point1.Y + this.Point2.Y) / 2))
            {
                FillColor = fillColor,
                BorderColor = borderColor,
                Width2 = size.Width,
                Height2 = size.Height,
                MoveDirections = Adorner.MoveDirection.Horizontal,
                Cursor = Cursors.SizeWE,
                ActionMove = p =>
                {
                    p.X = MathHelper.GetInnerX(this.canvasRect, p.X);
                    this.Point2 = new Point(p.X, this.Point2.Y);
                    this.UpdateLocation();
                    this.MoveAdorners();
                }
            };

            // Edge handle on Point2's horizontal side, changing Point2.Y alone.
            var widthDecresserDown = new Adorner(() => new Point((this.Point1.X + this.Point2.X) / 2, this.Point2.Y))
            {
                FillColor = fillColor,
                BorderColor = borderColor,
                Width2 = size.Width,
                Height2 = size.Height,
                MoveDirections = Adorner.MoveDirection.Vertical,
                Cursor = Cursors.SizeNS,
                ActionMove = p =>
                {
                    p.Y = MathHelper.GetInnerY(this.canvasRect, p.Y);
                    this.Point2 = new Point(this.Point2.X, p.Y);
                    this.UpdateLocation();
                    this.MoveAdorners();
                }
            };

            // Corner handle at Point1; the constrained dragged point replaces Point1 entirely.
            var cornerUpLeft = new Adorner(() => this.Point1)
            {
                FillColor = fillColor,
                BorderColor = borderColor,
                Width2 = size.Width,
                Height2 = size.Height,
                Cursor = location == AdornerGeometryProvider.PointsLocation.Var1 || location == AdornerGeometryProvider.PointsLocation.Var4 ? Cursors.SizeNWSE : Cursors.SizeNESW,
                ActionMove = p =>
                {
                    p = MathHelper.GetInnerPoint(this.canvasRect, p);
                    this.Point1 = p;
                    this.UpdateLocation();
                    this.MoveAdorners();
                }
            };

            // Mixed corner built from Point2.X and Point1.Y, so a drag writes its Y into Point1
            // and its X into Point2.
            var cornerUpRight = new Adorner(() => new Point(this.Point2.X, this.Point1.Y))
            {
                FillColor = fillColor,
                BorderColor = borderColor,
                Width2 = size.Width,
                Height2 = size.Height,
                Cursor = location == AdornerGeometryProvider.PointsLocation.Var1 || location == AdornerGeometryProvider.PointsLocation.Var4 ? Cursors.SizeNESW : Cursors.SizeNWSE,
                ActionMove = p =>
                {
                    p = MathHelper.GetInnerPoint(this.canvasRect, p);
                    this.Point1 = new Point(this.Point1.X, p.Y);
                    this.Point2 = new Point(p.X, this.Point2.Y);
                    this.UpdateLocation();
                    this.MoveAdorners();
                }
            };

            var cornerDownRight = new Adorner(() => this.Point2)
            {
                FillColor = fillColor,
                BorderColor = borderColor,
                Width2 = size.Width,
                Height2 = size.Height,
                Cursor = location == AdornerGeometryProvider.PointsLocation.Var1 || location == AdornerGeometryProvider.PointsLocation.Var4 ? Cursors.SizeNWSE : Cursors.SizeNESW,
                ActionMove = p =>
                {
                    p = MathHelper.GetInnerPoint(this.canvasRect, p);
                    this.Point2 = p;
                    this.UpdateLocation();
                    this.MoveAdorners();
                }
            };

            // Mixed corner built from Point1.X and Point2.Y, the mirror of the previous one: a
            // drag writes its X into Point1 and its Y into Point2.
            var cornerDownLeft = new Adorner(() => new Point(this.Point1.X, this.Point2.Y))
            {
                FillColor = fillColor,
                BorderColor = borderColor,
                Width2 = size.Width,
                Height2 = size.Height,
                Cursor = location == AdornerGeometryProvider.PointsLocation.Var1 || location == AdornerGeometryProvider.PointsLocation.Var4 ? Cursors.SizeNESW : Cursors.SizeNWSE,
                ActionMove = p =>
                {
                    p = MathHelper.GetInnerPoint(this.canvasRect, p);
                    this.Point1 = new Point(p.X, this.Point1.Y);
                    this.Point2 = new Point(this.Point2.X, p.Y);
                    this.UpdateLocation();
                    this.MoveAdorners();
                }
            };

            this.adorners = new List<Adorner>
                {
                    moveAdorner, heightDecresserUp, widthDecresserUp,
                    heightDecresserDown, widthDecresserDown, cornerUpLeft,
                    cornerUpRight, cornerDownRight, cornerDownLeft
                }.AsReadOnly();
        }

        /// <summary>
        /// Hosts every handle on a Canvas used as the control's content. Each handle's ScaleX and
        /// ScaleY are bound one way to this control, so scale changes reach the handles without
        /// further code.
        /// </summary>
        private void AddContent()
        {
            var canvas = new Canvas();
            this.Content = canvas;

            foreach (var adorner in this.adorners)
            {
                canvas.Children.Add(adorner);
                adorner.SetBinding(Adorner.ScaleXProperty, new Binding("ScaleX") { Source = this, Mode = BindingMode.OneWay });
                adorner.SetBinding(Adorner.ScaleYProperty, new Binding("ScaleY") { Source = this, Mode = BindingMode.OneWay });
            }
        }

        /// <summary>
        /// Writes the normalized bounds back into the Location properties. new Rect(Point1, Point2)
        /// orders the corners, so width and height are never negative: points (40,30) and (10,10)
        /// give X 10, Y 10, width 30 and height 20. Each assignment raises its change callback,
        /// which may adjust the points before the next property is written.
        /// </summary>
        private void UpdateLocation()
        {
            var r = new Rect(this.Point1, this.Point2);
            this.LocationX = r.X;
            this.LocationY = r.Y;
            this.LocationWidth = r.Width;
            this.LocationHeight = r.Height;
        }

        /// <summary>
        /// Recomputes every handle's position from the current points and invalidates the visual so
        /// OnRender runs again. The null check covers calls made before CreateAdorners has stored
        /// the list.
        /// </summary>
        private void MoveAdorners()
        {
            if (this.adorners != null)
            {
                foreach (var adorner in this.adorners)
                {
                    adorner.Move();
                }
            }

            this.InvalidateVisual();
        }

        /// <summary>
        /// Moves the region so its centre follows p while keeping its size. Width and height are
        /// signed, taken as Point2 minus Point1, so the points keep their relative order.
        /// </summary>
        private void AdornerCenterActionMove(Point p)
        {
            var width = this.Point2.X - this.Point1.X;
            var height = this.Point2.Y - this.Point1.Y;

            // Point1 is placed from the centre and passed through GetInnerPoint first; Point2 is
            // then derived from it.
            var innerPoint1 = new Point(p.X - (width * 0.5), p.Y - (height * 0.5));
            innerPoint1 = MathHelper.GetInnerPoint(this.canvasRect, innerPoint1);

            var innerPoint2 = new Point(innerPoint1.X + width, innerPoint1.Y + height);

            // If Point2 would fall outside, it goes through GetInnerPoint instead and Point1 is
            // rebuilt from it, so the size is kept. Example: canvas 100x100, points (10,10) and
            // (40,30), centre dragged to (95,50) give Point1 (80,40) and Point2 (110,60). With a
            // helper result of (100,60), Point1 becomes (70,40).
            if (!this.canvasRect.Contains(innerPoint2))
            {
                innerPoint2 = MathHelper.GetInnerPoint(this.canvasRect, innerPoint2);
                innerPoint1 = new Point(innerPoint2.X - width, innerPoint2.Y - height);
            }

            this.Point1 = innerPoint1;
            this.Point2 = innerPoint2;
            this.UpdateLocation();
            this.MoveAdorners();
        }

        /// <summary>
        /// Builds the striped tile: a gray square with yellow diagonal bands. The drawing is laid
        /// out in 100-unit coordinates, stretched into each absolute 10x10 viewport, then tiled
        /// across the pen's area.
        /// </summary>
        private static void InitializeBrush()
        {
            borderBrush = new DrawingBrush
            {
                Viewport = new Rect(0, 0, 10, 10),
                ViewportUnits = BrushMappingMode.Absolute,
                TileMode = TileMode.Tile,
                Drawing = new DrawingGroup
                {
                    Children = new DrawingCollection
                    {
                        new GeometryDrawing
                        {
                            Brush = Brushes.Gray,
                            Geometry = new GeometryGroup
                            {
                                FillRule = FillRule.Nonzero,
                                Children = new GeometryCollection
                                {
                                    new PathGeometry
                                    {
                                        Figures = new PathFigureCollection
                                        {
                                            new PathFigure
                                            {
                                                StartPoint = new Point(0, 0),
                                                Segments = new PathSegmentCollection(new[]
                                                    {
                                                        new LineSegment { Point = new Point(100, 0) },
                                                        new LineSegment { Point = new Point(100, 100) },
                                                        new LineSegment { Point = new Point(0, 100) }
                                                    })
                                            }
                                        },
                                    }
                                }
                            },
                        },
                        new GeometryDrawing
                        {
                            Brush = Brushes.Yellow,
                            Geometry = new GeometryGroup
                            {
                                FillRule = FillRule.Nonzero,
                                Children = new GeometryCollection
                                {
                                    new PathGeometry
                                    {
                                        // The main band runs from the top-left to the bottom-right
                                        // corner. The two corner triangles below continue the
                                        // bands of neighbouring tiles, so the stripes stay
                                        // unbroken across tile edges.
                                        Figures = new PathFigureCollection
                                        {
                                            new PathFigure
                                            {
                                                StartPoint = new Point(0, 0),
                                                Segments = new PathSegmentCollection(new[]
                                                    {
                                                        new LineSegment { Point = new Point(40, 0) },
                                                        new LineSegment { Point = new Point(100, 60) },
                                                        new LineSegment { Point = new Point(100, 100) },
                                                        new LineSegment { Point = new Point(60, 100) },
                                                        new LineSegment { Point = new Point(0, 40) },
                                                        new LineSegment { Point = new Point(0, 0) }
                                                    })
                                            },
                                            new PathFigure
                                            {
                                                StartPoint = new Point(60, 0),
                                                Segments = new PathSegmentCollection(new[]
                                                    {
                                                        new LineSegment { Point = new Point(100, 40) },
                                                        new LineSegment { Point = new Point(100, 0) }
                                                    })
                                            },
                                            new PathFigure
                                            {
                                                StartPoint = new Point(0, 60),
                                                Segments = new PathSegmentCollection(new[]
                                                    {
                                                        new LineSegment { Point = new Point(40, 100) },
                                                        new LineSegment { Point = new Point(0, 100) }
                                                    })
                                            }
                                        },
                                    }
                                }
                            }
                        }
                    }
                }
            };

            // One-unit pen painted with the striped brush; both OnRender and the centre handle use
            // it for the region border.
            borderPen = new Pen(BorderBrush2, 1.0);
        }

        /// <summary>
        /// Отрисовка
        /// </summary>
        /// <param name="drawingContext">Контекст для отрисовки</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Points are scaled into pixels and truncated to whole numbers so the border starts on
            // integer coordinates.
            var p1 = new Point((int)(this.Point1.X * this.ScaleX), (int)(this.Point1.Y * this.ScaleY));
            var p2 = new Point((int)(this.Point2.X * this.ScaleX), (int)(this.Point2.Y * this.ScaleY));
            var rect = new Rect(p1, p2);

            // Display problem: if AOI rect is located near camera area border, AOI borders from right and bottom are not visible.
            if (MathHelper.ApproximateEqual(rect.Right, this.CanvasWidth) && rect.Width > 1)
            {
                rect = new Rect(rect.Left, rect.Top, rect.Width - 1, rect.Height);
            }

            if (MathHelper.ApproximateEqual(rect.Bottom, this.CanvasHeight) && rect.Height > 1)
            {
                rect = new Rect(rect.Left, rect.Top, rect.Width, rect.Height - 1);
            }

            // Guidelines half a pen width past each edge snap the one-unit border to device
            // pixels, so it is not blurred across two pixel rows.
            var halfPenWidth = borderPen.Thickness / 2;
            var guideline = new GuidelineSet();
            guideline.GuidelinesX.Add(rect.Left + halfPenWidth);
            guideline.GuidelinesX.Add(rect.Right + halfPenWidth);

            guideline.GuidelinesY.Add(rect.Top + halfPenWidth);
            guideline.GuidelinesY.Add(rect.Bottom + halfPenWidth);
            drawingContext.PushGuidelineSet(guideline);

            // A Transparent fill, unlike a null brush, makes the rectangle's interior
            // hit-testable. The hint is then centred in the same adjusted rectangle.
            drawingContext.DrawRectangle(Brushes.Transparent, borderPen, rect);

            this.DrawPromptText(drawingContext, rect);
        }

        /// <summary>
        /// Рисование текста для пояснения
        /// </summary>
        /// <param name="drawingContext">Контекст для отрисовки</param>
        /// <param name="rect">Прямоугольник элемента</param>
        private void DrawPromptText(DrawingContext drawingContext, Rect rect)
        {
            // The hint text is looked up through the language service on every call, so a language
            // change shows on the next render.
            this.infoTextBrush.Opacity = 0.8;

            var tooltipPadding = new Thickness(3, 3, 3, 3);
            var formattedText = new FormattedText(
                            this.languageService.GetAssemblyResourcesString("AOIInfoText"),
                            CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            new Typeface(this.FontFamily, FontStyles.Normal, this.FontWeight, FontStretches.Normal),
                            this.FontSize,
                            infoTextBrush);

            // The text must fit inside 3 units of padding on each side. A rect 7 wide leaves 1 and
            // still draws; a rect 6 wide leaves 0 and the text is skipped.
            double textMaxWidth = rect.Width - tooltipPadding.Left - tooltipPadding.Right;
            double textMaxHeight = rect.Height - tooltipPadding.Top - tooltipPadding.Bottom;
            if (textMaxHeight < 1 || textMaxWidth < 1)
            {
                return;
            }

            formattedText.MaxTextWidth = textMaxWidth;
            formattedText.MaxTextHeight = textMaxHeight;
            formattedText.Trimming = TextTrimming.None;
            formattedText.TextAlignment = TextAlignment.Left;

            // Centres the text block in rect; the maximum width and height set above keep it
            // within the padding.
            var textPoint = new Point(rect.TopLeft.X + ((rect.Width - formattedText.WidthIncludingTrailingWhitespace) * 0.5), rect.TopLeft.Y + ((rect.Height - formattedText.Height) * 0.5));

            drawingContext.DrawText(formattedText, textPoint);
        }

        /// <summary>
        /// Arrow keys shift the AOI by one pixel, Return toggles the AOI.
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Each arrow moves the region by one unscaled unit, and the event is marked handled so
            // it stops routing.
            if (e.Key == Key.Left)
            {
                this.AdornerActionShift(new Point(-1, 0));
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                this.AdornerActionShift(new Point(1, 0));
                e.Handled = true;
            }
            else if (e.Key == Key.Up)
            {
                this.AdornerActionShift(new Point(0, -1));
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                this.AdornerActionShift(new Point(0, 1));
                e.Handled = true;
            }
            else if (e.Key == Key.Delete)
            {
                // Don't change AOI size. In AoiControl user can only reset AOI to default.
            }
            else if (e.Key == Key.Return)
            {
                // Passes true as the command parameter.
                this.ToggleAoiCommand.Execute(true);
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Shifts both points by p only if both stay inside canvasRect. Otherwise the key press is
        /// ignored, with no partial move toward the edge.
        /// </summary>
        private void AdornerActionShift(Point p)
        {
            var innerPoint1 = new Point(this.Point1.X + p.X, this.Point1.Y + p.Y);
            var innerPoint2 = new Point(this.Point2.X + p.X, this.Point2.Y + p.Y);

            if (this.canvasRect.Contains(innerPoint1) && this.canvasRect.Contains(innerPoint2))
            {
                this.Point1 = innerPoint1;
                this.Point2 = innerPoint2;
                this.UpdateLocation();
                this.MoveAdorners();
            }
        }
    }
}
