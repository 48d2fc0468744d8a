/*
 * Draws a closed five-sided flag outline, filled with Background and stroked by a one-unit
 * BorderBrush pen, sized from the decorator's actual size on each render while the base Decorator
 * hosts the child.
 */
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls;


namespace Basler.Pylon.Controls.WPF.Primitives
{
	/// <summary>
	/// Draws a flag shape pointing to the right behind the decorated element.
	/// </summary>
	[DesignTimeVisible(false)]
	public class TickFlagDecorator : Decorator
	{
        /// <summary>
        /// An unset outline is black and an unset fill is white.
        /// </summary>
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(TickFlagDecorator), new PropertyMetadata(Brushes.Black));
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(TickFlagDecorator), new PropertyMetadata(Brushes.White));

        /// <summary>
        /// Rebuilds the geometry on every call from ActualWidth and ActualHeight, so it matches the
        /// size layout assigned.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            PathGeometry geometry = new PathGeometry();
            PathFigure figure = new PathFigure();
            // Closing the figure adds the last edge, from the lower shoulder back to the tip.
            figure.IsClosed = true;
            // The tip sits at the right edge, halfway down, and each slanted edge runs half the
            // height leftward. For width 100 and height 20, the tip is at (100,10) and both
            // shoulders are at x 90.
            figure.StartPoint = new Point(ActualWidth, ActualHeight / 2);
            figure.Segments.Add(new LineSegment(new Point(ActualWidth - ActualHeight / 2, 0), true));
            figure.Segments.Add(new LineSegment(new Point(0, 0), true));
            figure.Segments.Add(new LineSegment(new Point(0, ActualHeight), true));
            figure.Segments.Add(new LineSegment(new Point(ActualWidth - ActualHeight / 2, ActualHeight), true));
            geometry.Figures.Add(figure);
            drawingContext.DrawGeometry(Background, new Pen(BorderBrush, 1), geometry);
        }

        public Brush BorderBrush
        {
            get { return (Brush)GetValue(BorderBrushProperty); }
            set { SetValue(BorderBrushProperty, value); }
        }

        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }
    }
}
