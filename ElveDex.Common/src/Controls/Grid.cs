using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using ElveDex.Common.Enums;

namespace ElveDex.Common.Controls
{
    /// <summary>
    /// WPF 3.5 does not natively support customized grid backgrounds.
    /// Additionally this grid is robust against changes of the system DPI scaling setting.
    /// The DpiX and DpiY properties should not be changed manually, but are adjusted automatically when a change of the system DPI setting ocurres.
    /// </summary>
    public class Grid : FrameworkElement
    {
        /// <summary>
        /// This is the default color, which is used, if the user does not set any value.
        /// </summary>
        private static readonly Color DefaultColor = Color.FromArgb(0xFF, 0x00, 0x99, 0xFF);

        /// <summary>
        /// This is the pen, which will be used to draw the grid lines and the cross.
        /// </summary>
        private static readonly Pen GridPen;

        /// <summary>
        /// This is the pen, which will be used to draw the subdivisions.
        /// </summary>
        private static readonly Pen SubdivisionsPen;

        /// <summary>
        /// This dashed line style is used for dashed grid lines.
        /// </summary>
        private static readonly DashStyle CustomDashStyle;

        /// <summary>
        /// This is the DependencyProperty for the DpiX property.
        /// </summary>
        public static readonly DependencyProperty DpiXProperty = DependencyProperty.Register
        (
            "DpiX",
            typeof (double),
            typeof (Grid),
            new FrameworkPropertyMetadata
            (
                1.0,
                FrameworkPropertyMetadataOptions.AffectsRender
            )
        );

        /// <summary>
        /// This is the DependencyProperty for the DpiY property.
        /// </summary>
        public static readonly DependencyProperty DpiYProperty = DependencyProperty.Register
        (
            "DpiY",
            typeof(double),
            typeof(Grid),
            new FrameworkPropertyMetadata(
                1.0,
                FrameworkPropertyMetadataOptions.AffectsRender
            )
        );

        /// <summary>
        /// This is the DependencyProperty for the Scale property.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register
        (
            "Scale",
            typeof (double),
            typeof (Grid),
            new FrameworkPropertyMetadata
            (
                1.0,
                FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender
            )
        );

        /// <summary>
        /// This is the DependencyProperty for the Offset property.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register
        (
            "Offset",
            typeof (double),
            typeof (Grid),
            new FrameworkPropertyMetadata
            (
                0.0,
                FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender
            )
        );

        /// <summary>
        /// This is the DependencyProperty for the GridBrush property.
        /// </summary>
        public static readonly DependencyProperty GridBrushProperty = DependencyProperty.Register
        (
            "GridBrush",
            typeof (Color?),
            typeof (Grid),
            new FrameworkPropertyMetadata
            (
                DefaultColor,
                FrameworkPropertyMetadataOptions.AffectsRender,
                OnGridBrushChanged
            )
        );

        /// <summary>
        /// This is the DependencyProperty for the GridLineStyle property.
        /// </summary>
        public static readonly DependencyProperty GridLineStyleProperty = DependencyProperty.Register
        (
            "GridLineStyle",
            typeof (LineStyle),
            typeof (Grid),
            new FrameworkPropertyMetadata
            (
                LineStyle.Dot,
                OnGridLineStyleChanged
            )
        );

        /// <summary>
        /// This is the DependencyProperty for the GridUnit property.
        /// </summary>
        public static readonly DependencyProperty GridUnitProperty = DependencyProperty.Register
        (
            "GridUnit",
            typeof(Units),
            typeof(Grid),
            new FrameworkPropertyMetadata
            (
                Units.Pixels,
                FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender
            )
        );

        /// <summary>
        /// This is the DependencyProperty for the GridWidth property.
        /// </summary>
        public static readonly DependencyProperty GridWidthProperty = DependencyProperty.Register
        (
            "GridWidth",
            typeof (double),
            typeof (Grid),
            new FrameworkPropertyMetadata
            (
                0.0,
                FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender
            )
        );

        /// <summary>
        /// This is the DependencyProperty for the GridHeight property.
        /// </summary>
        public static readonly DependencyProperty GridHeightProperty = DependencyProperty.Register
        (
            "GridHeight",
            typeof (double),
            typeof (Grid),
            new FrameworkPropertyMetadata
            (
                0.0,
                FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender
            )
        );

        /// <summary>
        /// This is the DependencyProperty for the GridLineStep property.
        /// </summary>
        public static readonly DependencyProperty GridLineStepProperty = DependencyProperty.Register
        (
            "GridLineStep",
            typeof (double),
            typeof (Grid),
            new FrameworkPropertyMetadata
            (
                20.0,
                FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender
            )
        );

        /// <summary>
        /// This is the DependencyProperty for the GridSubdivisions property.
        /// </summary>
        public static readonly DependencyProperty GridSubdivisionsProperty = DependencyProperty.Register
        (
            "GridSubdivisions",
            typeof (int),
            typeof (Grid),
            new FrameworkPropertyMetadata
            (
                1,
                FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender
            )
        );

        /// <summary>
        /// The windows message for a changed DPI setting.
        /// </summary>
        private const int WM_DPICHANGED = 0x02E0;

        /// <summary>
        /// This private field stores the window handle source for this control.
        /// </summary>
        private HwndSource hwndSource;

        /// <summary>
        /// The pens and dash style are static, so every Grid instance shares them; a colour or line
        /// style set on one grid changes how all grids draw.
        /// </summary>
        static Grid()
        {
            // Both pens start with the default colour and a thickness of 1, which OnRender halves
            // to place the guidelines on pixel boundaries.
            GridPen = new Pen(new SolidColorBrush(DefaultColor), 1);
            SubdivisionsPen = new Pen(new SolidColorBrush(DefaultColor), 1);
            // A dash pattern of 1 unit on and 2 units off, scaled by the pen thickness, so with
            // the 1-wide pen each dash is 1 wide and each gap 2.
            CustomDashStyle = new DashStyle(new List<double> {1, 2}, 0);

            DefaultStyleKeyProperty.OverrideMetadata(typeof (Grid), new FrameworkPropertyMetadata(typeof (Grid)));
        }

        public Grid()
        {
            // Runs before any value is set from XAML, so this reads the default Dot style and
            // selects Solid; a later change arrives through OnGridLineStyleChanged.
            GridPen.DashStyle = GridLineStyle == LineStyle.Dashes ? CustomDashStyle : DashStyles.Solid;
            GridPen.StartLineCap = PenLineCap.Flat;
            GridPen.EndLineCap = PenLineCap.Flat;
            GridPen.DashCap = PenLineCap.Flat;
            // Reapplies the current colour to the shared pens, so a newly created grid resets them
            // to its own value, the default colour if none is set.
            if (GridBrush.HasValue)
            {
                GridPen.Brush = new SolidColorBrush(GridBrush.Value);
                SubdivisionsPen.Brush = new SolidColorBrush(GridBrush.Value);
            }
            // Subdivision lines are always dotted; GridLineStyle only affects the main grid pen.
            SubdivisionsPen.DashStyle = DashStyles.Dot;
            // The window handle is only available once the element is part of a presentation
            // source, so the DPI hook is attached on Loaded and released on Unloaded.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// This property holds the horizontal device scaling factor of the current screen.
        /// </summary>
        public double DpiX
        {
            get { return (double) GetValue(DpiXProperty); }
            set { SetValue(DpiXProperty, value); }
        }

        /// <summary>
        /// This property holds the vertical device scaling factor of the current screen.
        /// </summary>
        public double DpiY
        {
            get { return (double) GetValue(DpiYProperty); }
            set { SetValue(DpiYProperty, value); }
        }

        /// <summary>
        /// This property holds the zoomscale of the grid.
        /// </summary>
        public double Scale
        {
            get { return (double) GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        /// <summary>
        /// This property holds the Pan property of the Grid.
        /// </summary>
        public double Offset
        {
            get { return (double) GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        /// <summary>
        /// This property holds the Color property of the grid.
        /// </summary>
        public Color? GridBrush
        {
            get { return (Color?) GetValue(GridBrushProperty); }
            set { SetValue(GridBrushProperty, value); }
        }

        /// <summary>
        /// This property indicates wether the grid lines should be dashed or solid.
        /// </summary>
        public LineStyle GridLineStyle
        {
            get { return (LineStyle) GetValue(GridLineStyleProperty); }
            set { SetValue(GridLineStyleProperty, value); }
        }

        /// <summary>
        /// This property holds the unit of the Grid.
        /// </summary>
        public Units GridUnit
        {
            get { return (Units) GetValue(GridUnitProperty); }
            set { SetValue(GridUnitProperty, value); }
        }

        /// <summary>
        /// This property holds the Width of the Grid.
        /// </summary>
        public double GridWidth
        {
            get { return (double) GetValue(GridWidthProperty); }
            set { SetValue(GridWidthProperty, value); }
        }

        /// <summary>
        /// This property holds the Height of the Grid.
        /// </summary>
        public double GridHeight
        {
            get { return (double) GetValue(GridHeightProperty); }
            set { SetValue(GridHeightProperty, value); }
        }

        /// <summary>
        /// This property holds the Grid Line Step
        /// </summary>
        public double GridLineStep
        {
            get { return (double) GetValue(GridLineStepProperty); }
            set { SetValue(GridLineStepProperty, value); }
        }

        /// <summary>
        /// This property holds the number of subdivisions.
        /// </summary>
        public int GridSubdivisions
        {
            get { return (int) GetValue(GridSubdivisionsProperty); }
            set { SetValue(GridSubdivisionsProperty, value); }
        }

        /// <summary>
        /// This private property handles the lifecycle of the message hook.
        /// </summary>
        private HwndSource HwndSource
        {
            get { return hwndSource; }
            // Moves the message hook from the old source to the new one so that only one hook is
            // active, then rereads the DPI factors; setting null removes the hook and resets both
            // factors to 1.
            set
            {
                if (hwndSource != null)
                {
                    hwndSource.RemoveHook(ProcessWindowsMessage);
                }

                hwndSource = value;

                if (hwndSource != null)
                {
                    hwndSource.AddHook(ProcessWindowsMessage);
                }

                Refresh();
            }
        }

        /// <summary>
        /// Draws vertical lines across GridWidth and horizontal lines across GridHeight at
        /// GridLineStep intervals, all multiplied by Scale, with dotted subdivisions between them
        /// and closing lines at the far right and bottom edges.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Minimum spacing in device-independent units between two drawn lines; denser lines
            // are thinned out so the grid does not turn into a solid fill.
            var halfColorSize = 3.0;

            // Width and Height are the explicitly set sizes, which default to NaN, so a grid
            // without both set does not fail this test and goes on to draw; only an explicit size
            // close to 0 skips drawing.
            if (Math.Abs(Width) < 0.01 || Math.Abs(Height) < 0.01)
            {
                base.OnRender(drawingContext);
                return;
            }

            var guidelines = new GuidelineSet();
            double halfPenWidth = GridPen.Thickness/2;

            // A zero or negative size or step would give no lines or an endless loop, so nothing
            // is drawn.
            if(GridWidth <= 0 || GridHeight <= 0 || GridLineStep <= 0)
                return;

            guidelines.GuidelinesY.Add(ActualWidth + halfPenWidth);
            guidelines.GuidelinesX.Add(ActualHeight + halfPenWidth);

            // A step below 3 is raised to 3.
            var gridStep = (GridLineStep > halfColorSize ? GridLineStep : halfColorSize);

            // Keeps the scaled spacing at 3 or more; for example a step of 20 at Scale 0.1 gives
            // 2, so the step becomes 3 / 0.1 = 30.
            if (gridStep*Scale < halfColorSize)
                gridStep = halfColorSize/Scale;

            // Fractional counts round up through the loop test; GridWidth 100 with step 30 gives
            // 3.33 and draws lines at 0, 30, 60 and 90 before Scale is applied.
            double numberOfLines = GridWidth/gridStep;

            for (double i = 0; i < numberOfLines; i++)
            {
                double lineIdx = i*gridStep*Scale;

                DrawVerticalLine(drawingContext, lineIdx, ActualHeight, guidelines, halfPenWidth, GridPen);
                
                // Subdivisions use GridLineStep itself, not the widened gridStep, so when the main
                // step has been widened the dots still follow the unwidened step.
                if (GridSubdivisions > 1 &&
                    GridLineStep/GridSubdivisions >= halfColorSize)
                {
                    double subStep = GridLineStep/GridSubdivisions;

                    // Subdivisions that would be closer than 3 units once scaled are left out
                    // entirely instead of being thinned.
                    if (subStep*Scale >= halfColorSize)
                    {
                        double subIdx = subStep;

                        while (subIdx < GridLineStep)
                        {
                            double subLineIdx = lineIdx + subIdx * Scale;

                            // Stops subdivision lines from running past the right edge of the grid
                            // when the last main cell is only partly inside it.
                            if (subLineIdx >= GridWidth*Scale)
                                break;

                            DrawVerticalLine(drawingContext, subLineIdx, ActualHeight, guidelines, halfPenWidth,
                                SubdivisionsPen);

                            subIdx += subStep;
                        }
                    }
                }
            }

            // Guidelines keep growing across both loops because the same set is pushed for every
            // line, so each line snaps to every guideline added so far.
            guidelines.GuidelinesX.Add(ActualWidth + halfPenWidth);
            numberOfLines = GridHeight/gridStep;

            for (double i = 0; i < numberOfLines; i++)
            {
                double lineIdx = i*gridStep*Scale;

                DrawHorizontalLine(drawingContext, ActualWidth, lineIdx, guidelines, halfPenWidth, GridPen);

                if (GridSubdivisions > 1 &&
                    GridLineStep/GridSubdivisions >= halfColorSize)
                {
                    double subStep = GridLineStep/GridSubdivisions;

                    if (subStep*Scale >= halfColorSize)
                    {
                        double subIdx = subStep;

                        while (subIdx < GridLineStep)
                        {
                            double subLineIdx = lineIdx + subIdx*Scale;

                            if (subLineIdx >= GridHeight*Scale)
                                break;

                            DrawHorizontalLine(drawingContext, ActualWidth, subLineIdx, guidelines, halfPenWidth,
                                SubdivisionsPen);

                            subIdx += subStep;
                        }
                    }
                }
            }

            // The closing right and bottom lines are always drawn at the exact scaled size, even
            // when it is not a whole number of steps.
            DrawVerticalLine(drawingContext, GridWidth*Scale, GridHeight*Scale, guidelines, halfPenWidth, GridPen);
            DrawHorizontalLine(drawingContext, GridWidth*Scale, GridHeight*Scale, guidelines, halfPenWidth, GridPen);

            base.OnRender(drawingContext);
        }

        /// <summary>
        /// This method draws a horizontal line of the grid.
        /// </summary>
        /// <param name="drawingContext">The drawing context object.</param>
        /// <param name="x">The line end point.</param>
        /// <param name="y">The line starting point.</param>
        /// <param name="guidelines">The guidelines used for crisp drawing.</param>
        /// <param name="halfPenWidth">The pen width divided by 2.</param>
        /// <param name="pen">The pen to use.</param>
        private static void DrawHorizontalLine(DrawingContext drawingContext, double x, double y, GuidelineSet guidelines,
            double halfPenWidth, Pen pen)
        {
            // Adding half the pen width puts the guideline on the centre of the 1-unit line, so it
            // snaps to a single device pixel and is not blurred across two.
            guidelines.GuidelinesY.Add(y + halfPenWidth);
            drawingContext.PushGuidelineSet(guidelines);
            drawingContext.DrawLine(pen, new Point(0, y), new Point(x, y));
            drawingContext.Pop();
        }

        /// <summary>
        /// This method draws a vertical line of the grid.
        /// </summary>
        /// <param name="drawingContext">The drawing context object.</param>
        /// <param name="x">The line starting point.</param>
        /// <param name="y">The line end point.</param>
        /// <param name="guidelines">The guidelines used for crisp drawing.</param>
        /// <param name="halfPenWidth">The pen width divided by 2.</param>
        /// <param name="pen">The pen to use.</param>
        private static void DrawVerticalLine(DrawingContext drawingContext, double x, double y, GuidelineSet guidelines,
            double halfPenWidth, Pen pen)
        {
            guidelines.GuidelinesX.Add(x + halfPenWidth);
            drawingContext.PushGuidelineSet(guidelines);
            drawingContext.DrawLine(pen, new Point(x, 0), new Point(x, y));
            drawingContext.Pop();
        }

        /// <summary>
        /// Processes the given windows messages
        /// </summary>
        /// <param name="hwnd">The window handle of the window.</param>
        /// <param name="msg">The message identifier.</param>
        /// <param name="wparam">Additional message information.</param>
        /// <param name="lparam">Additional message information.</param>
        /// <param name="handled">Indicates wether the message was handled or not.</param>
        /// <returns></returns>
        private IntPtr ProcessWindowsMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            // Only the DPI change message is acted on; handled stays false so other hooks and the
            // window still receive it.
            if (msg == WM_DPICHANGED)
                Refresh();
            return IntPtr.Zero;
        }

        /// <summary>
        /// This method registers the Hwnd source on loaded.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            HwndSource = PresentationSource.FromVisual(this) as HwndSource;
        }

        /// <summary>
        /// This method releases the Hwnd source on unloaded.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            HwndSource = null;
        }

        /// <summary>
        /// This method loads the current DpiX and DpiY values from the Hwnd source.
        /// </summary>
        private void Refresh()
        {
            if (HwndSource != null && HwndSource.CompositionTarget != null)
            {
                // M11 and M22 are the device-to-logical scale factors, for example 1/1.5, about
                // 0.667, at 150 percent scaling.
                DpiX = HwndSource.CompositionTarget.TransformFromDevice.M11;
                DpiY = HwndSource.CompositionTarget.TransformFromDevice.M22;
                return;
            }

            // Without a window source the grid assumes unscaled 96 DPI.
            DpiX = 1.0;
            DpiY = 1.0;
        }

        private static void OnGridBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Setting null leaves the shared pens unchanged rather than clearing the colour.
            if (e.NewValue != null)
            {
                GridPen.Brush = new SolidColorBrush((Color) e.NewValue);
                SubdivisionsPen.Brush = new SolidColorBrush((Color) e.NewValue);
            }
        }

        private static void OnGridLineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Grid).OnGridLineStyleChanged(e);
        }

        private void OnGridLineStyleChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                // Changes the shared pen and then invalidates only this grid; other grids using
                // the same pen show the new style when they next render.
                GridPen.DashStyle = (LineStyle) e.NewValue == LineStyle.Dashes ? CustomDashStyle : DashStyles.Solid;
                InvalidateVisual();
            }
        }
    }
}
