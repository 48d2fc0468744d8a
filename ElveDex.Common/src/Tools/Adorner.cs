/*
 * Draws a small handle at a point and lets the user drag it with the mouse, reporting each new
 * position through a callback. The constructor reads the start position from GetPoint, and Move
 * rereads it later. Point holds that position in unscaled units, and OnRender multiplies it by
 * ScaleX and ScaleY to place either a custom geometry from GetGeometry or a square of Width2 by
 * Height2 centred on it. Mouse down captures the mouse and records the grab offset. Each move
 * while captured updates Point on the allowed axes and calls ActionMove, and mouse up releases
 * capture and calls ActionMove once more.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ElveDex.Common.Tools
{
    public class Adorner : FrameworkElement
    {
        /// <summary>
        /// Both equals Vertical | Horizontal (1 | 2 = 3), so HasFlag on Both is true for either
        /// axis.
        /// </summary>
        [Flags]
        public enum MoveDirection { None, Vertical, Horizontal, Both };

        public static readonly DependencyProperty PointProperty =
            DependencyProperty.Register("Point", typeof(Point), 
            typeof(Adorner), new FrameworkPropertyMetadata(new Point(0,0), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ScaleXProperty =
            DependencyProperty.Register("ScaleX", typeof(double),
            typeof(Adorner), new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ScaleYProperty =
            DependencyProperty.Register("ScaleY",typeof(double),
            typeof(Adorner), new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Width2 and Height2 size the default square in rendered units, since OnRender does not
        /// scale them; the constructor sets both to 8.
        /// </summary>
        public static readonly DependencyProperty Width2Property =
            DependencyProperty.Register("Width2", typeof(double),
            typeof(Adorner), new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty Height2Property =
            DependencyProperty.Register("Height2", typeof(double),
            typeof(Adorner), new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender));

        public Func<Point> GetPoint { get; set; } //Возвращает точку с абсолютными координатами
        protected string actionName;

        #region Actions
        public Action<Point> ActionMove { get; set; }
        #endregion
        
        /// <summary>
        /// Takes the scaled point and half the pen thickness, and returns the shape to draw with
        /// its pixel-snapping guidelines; when it is null, OnRender draws the default square.
        /// </summary>
        public Func<Point, double, Tuple<Geometry, GuidelineSet>> GetGeometry { get; set; }
        public MoveDirection MoveDirections { get; set; }

        public Point Point
        {
            get {return (Point)GetValue(PointProperty);}
            set {SetValue(PointProperty, value);}
        }

        public double ScaleX
        {
            get { return (double)GetValue(ScaleXProperty); }
            set { SetValue(ScaleXProperty, value); }
        }

        public double ScaleY
        {
            get { return (double)GetValue(ScaleYProperty); }
            set { SetValue(ScaleYProperty, value); }
        }

        public double Width2
        {
            get { return (double)GetValue(Width2Property); }
            set { SetValue(Width2Property, value); }
        }

        public double Height2
        {
            get { return (double)GetValue(Height2Property); }
            set { SetValue(Height2Property, value); }
        }

        private Color borderColor = Colors.Black;
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                BorderPen = new Pen(new SolidColorBrush(borderColor), 1);
            }
        }

        private Color fillColor = Colors.Black;
        public Color FillColor
        {
            get { return fillColor; }
            set
            {
                fillColor = value;
                FillBrush = new SolidColorBrush(fillColor);
            }
        }

        private Point startPoint;

        private Pen borderPen = new Pen(Brushes.Black, 1);
        public Pen BorderPen
        {
            get { return borderPen; }
            set { borderPen = value; }
        }

        private Brush fillBrush = Brushes.Black;
        public Brush FillBrush
        {
            get { return fillBrush; }
            set { fillBrush = value; }
        }

        /// <summary>
        /// Difference between Point and the pointer at mouse down, in unscaled units, so the handle
        /// keeps its grab offset while dragging.
        /// </summary>
        private Point centerOffset = new Point(0, 0);

        public Adorner( Func<Point> getPoint )
        {
            Cursor = Cursors.SizeAll;
            // GetPoint must be set before Move, because Move calls it to read the start position.
            GetPoint = getPoint;
            Move();
            MoveDirections = MoveDirection.Both;
            Width2 = Height2 = 8;
            Focusable = true;
        }

        public void Move()
        {
            Point = GetPoint();
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Half the pen width shifts the guidelines so a 1-unit line lands on whole device
            // pixels.
            double offset = borderPen.Thickness / 2;
            if (GetGeometry != null)
            {
                var tuple = GetGeometry(new Point(Point.X * ScaleX, Point.Y * ScaleY), offset);
                drawingContext.PushGuidelineSet(tuple.Item2);
                drawingContext.DrawGeometry(null, borderPen, tuple.Item1);
                // A second pass with a transparent fill makes the inside of the shape
                // hit-testable, so clicks anywhere in it reach the mouse handlers.
                drawingContext.DrawGeometry(Brushes.Transparent, null, tuple.Item1);
            }
            else
            {
                // The square is centred on the scaled point: Point (10, 5) with both scales at 2
                // and size 8 gives a rect from (16, 6) to (24, 14).
                var rect = new Rect(ScaleX * Point.X - Width2 / 2, ScaleY * Point.Y - Height2 / 2, Width2, Height2);
                GuidelineSet guidelines = new GuidelineSet();

                double halfPenWidth = offset;

                guidelines.GuidelinesX.Add(rect.Left + halfPenWidth);
                guidelines.GuidelinesX.Add(rect.Right + halfPenWidth);
                guidelines.GuidelinesY.Add(rect.Top + halfPenWidth);
                guidelines.GuidelinesY.Add(rect.Bottom + halfPenWidth);

                drawingContext.PushGuidelineSet(guidelines);

                drawingContext.DrawRectangle(null, borderPen, rect);
                drawingContext.DrawRectangle(Brushes.Transparent, null, rect);
            }
        }

        protected override void OnMouseDown( MouseButtonEventArgs e )
        {
            Focus();
            startPoint = GetPoint();
            // Capturing keeps mouse moves routed here even when the pointer leaves the small
            // handle, and it marks the drag for OnMouseMove.
            Mouse.Capture(this);
            var adornerPoint = e.GetPosition(this);
            var actualPoint = new Point(adornerPoint.X / ScaleX, adornerPoint.Y / ScaleY);
            // Example: Point (10, 10), both scales 2 and the pointer at (22, 18) give an actual
            // point of (11, 9) and an offset of (-1, 1).
            centerOffset.X = Point.X - actualPoint.X;
            centerOffset.Y = Point.Y - actualPoint.Y;
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            if (Mouse.Captured == this)
            {
                var adornerPoint = e.GetPosition(this);


                // Axes not allowed by MoveDirections keep their current value; with the offset
                // above, moving the pointer to (30, 18) gives Point (14, 10).
                Point = new Point(MoveDirections.HasFlag(MoveDirection.Horizontal) ? adornerPoint.X / ScaleX + centerOffset.X : Point.X,
                     MoveDirections.HasFlag(MoveDirection.Vertical) ? adornerPoint.Y / ScaleY + centerOffset.Y : Point.Y);

                InvalidateVisual();
                ActionMove(Point);
                
            }
        }

        protected override async void OnMouseUp(MouseButtonEventArgs e)
        {
            centerOffset = new Point(0, 0);
            Mouse.Capture(null);
            // Point is boxed as the task state, so the value passed is the one at release; the
            // callback is queued to the captured synchronization context and runs after this
            // handler yields.
            await Task.Factory.StartNew(RaiseActionMove, Point, CancellationToken.None, TaskCreationOptions.None,
                TaskScheduler.FromCurrentSynchronizationContext());

        }

        private void RaiseActionMove(object x)
        {
            ActionMove((Point) x);
        }
    }
}
