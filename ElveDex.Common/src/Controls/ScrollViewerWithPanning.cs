/*
 * A scroll viewer that lets the user drag its content with the left mouse button while
 * IsPanningEnabled is true. A left press over the control records the pointer position and the
 * current offsets, sets the read-only IsPanningInProgress flag and captures the mouse. Each later
 * move scrolls to the start offsets minus the pointer's travel. The left release clears the flag
 * and releases capture, so panning state lives only in the start and scrollStartOffset fields
 * between press and release.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElveDex.Common.Controls
{
    public class ScrollViewerWithPanning : ScrollViewer
    {
        public static readonly DependencyProperty IsPanningEnabledProperty =
            DependencyProperty.Register("IsPanningEnabled", typeof(bool), typeof(ScrollViewerWithPanning), new PropertyMetadata(false));

        public static readonly DependencyProperty IsPanningInProgressProperty;
        /// <summary>
        /// Only this class and its subclasses hold the key, so outside code can read
        /// IsPanningInProgress but cannot set it.
        /// </summary>
        protected static readonly DependencyPropertyKey IsPanningInProgressPropertyKey = DependencyProperty.RegisterReadOnly(
            "IsPanningInProgress", typeof(bool), typeof(ScrollViewerWithPanning), new PropertyMetadata(false));

        private Point scrollStartOffset;
        private Point start;

        static ScrollViewerWithPanning()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollViewerWithPanning),
                 new FrameworkPropertyMetadata(typeof(ScrollViewerWithPanning)));

            // Static field initialisers run before the static constructor body, so the key already
            // exists when its public property is taken here.
            IsPanningInProgressProperty = IsPanningInProgressPropertyKey.DependencyProperty;
        }

        #region Public properties

        public bool IsPanningEnabled
        {
            get { return (bool)GetValue(IsPanningEnabledProperty); }
            set { SetValue(IsPanningEnabledProperty, value); }
        }

        public bool IsPanningInProgress
        {
            get { return (bool)GetValue(IsPanningInProgressProperty); }
            protected set { this.SetValue(IsPanningInProgressPropertyKey, value); }
        }

        #endregion

        #region Private methods

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsPanningInProgress)
            {
                var p = e.GetPosition(this);

                // Both branches give start minus current, which is the pointer's travel negated.
                // Dragging from X=100 to X=130 gives -30, which lowers the offset so the content
                // follows the pointer.
                Point vector = new Point(p.X > start.X ? -(p.X - start.X) : (start.X - p.X),
                    p.Y > start.Y ? -(p.Y - start.Y) : (start.Y - p.Y));

                ScrollToHorizontalOffset(scrollStartOffset.X + vector.X);
                ScrollToVerticalOffset(scrollStartOffset.Y + vector.Y);
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (IsPanningEnabled)
            {
                if (!IsPanningInProgress)
                {
                    this.start = e.GetPosition(this);

                    // Panning starts only when the pointer is over the control; otherwise just
                    // start is updated.
                    if (IsMouseOver)
                    {
                        start = e.GetPosition(this);
                        this.scrollStartOffset.X = HorizontalOffset;
                        this.scrollStartOffset.Y = VerticalOffset;
                        IsPanningInProgress = true;
                        // Capture keeps move and button-up events coming here even if the pointer
                        // leaves the control mid-drag.
                        CaptureMouse();
                    }
                }
            }

            // The base handler still runs, so panning does not swallow the press.
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (IsPanningInProgress)
            {
                // Capture is released before the flag is cleared; a release with no drag in
                // progress does nothing here.
                ReleaseMouseCapture();
                IsPanningInProgress = false;
            }

            base.OnMouseLeftButtonUp(e);
        }

        #endregion
    }
}
