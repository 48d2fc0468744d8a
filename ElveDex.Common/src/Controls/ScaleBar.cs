/*
 * Provides a WPF control that draws a scale bar: a caption of a rounded distance plus unit above a
 * horizontal line with an upright tick at each end. The dependency properties form chains of
 * derived values declared in CreateCalcHub: the Tickmarks series gives the ratio between
 * neighbouring ticks and a decimal base; the length restriction gives a minimum and maximum bar
 * length in dips; DipPerUnit converts that minimum into units; the label picks the first series
 * value at or above it; and ScaleBarLength turns the label back into dips. Every dependency
 * property change is reported through PropertyChanged, which the hub is built around. Rendering
 * and measuring read the resulting values; focus changes are pushed to an optional observable.
 */
namespace ElveDex.Common.Controls
{
    using ElveDex.Common.Exceptions;
    using ElveDex.Common.Extensions;
    using ElveDex.Common.Models;
    using ElveDex.Common.Reflection;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reactive.Subjects;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    [Obfuscation(Exclude = true)]
    public partial class ScaleBar : System.Windows.Controls.Control, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Largest ratio between two neighbouring Tickmarks values, set from the series. It links
        /// the minimum and maximum bar lengths in the length calculations.
        /// </summary>
        public static readonly DependencyProperty ScaleBarMinToMaxLengthRateProperty =
            DependencyProperty.Register("ScaleBarMinToMaxLengthRate",
            typeof(double),
            typeof(ScaleBar),
            new PropertyMetadata(PropertyChangedCallback));

        /// <summary>
        /// Power of ten above the last tick. It is both the logarithm base for choosing the label's
        /// scale and an extra candidate value for the label.
        /// </summary>
        public static readonly DependencyProperty MajorTickDecimalArrangeProperty =
            DependencyProperty.Register("MajorTickDecimalArrange",
            typeof(double),
            typeof(ScaleBar),
            new PropertyMetadata(PropertyChangedCallback));

        /// <summary>
        /// Strictly increasing nice numbers that the label is chosen from, scaled by a power of
        /// MajorTickDecimalArrange. ValidateTickmarksProperty rejects any series that is not
        /// increasing.
        /// </summary>
        public static readonly DependencyProperty TickmarksProperty =
            DependencyProperty.Register("Tickmarks",
            typeof(double[]),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(new double[] { 1, 2, 5 }, PropertyChangedCallback),
            ValidateTickmarksProperty);

        /// <summary>
        /// Length in dips that ScaleBarLengthRestrictionType marks as either the minimum or the
        /// maximum bar length. The validator rejects zero and negative values.
        /// </summary>
        public static readonly DependencyProperty ScaleBarLengthRestrictionProperty =
            DependencyProperty.Register("ScaleBarLengthRestriction",
            typeof(double),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(100.0, PropertyChangedCallback),
            (x) => (double)x > 0);

        public static readonly DependencyProperty ScaleBarLengthRestrictionTypeProperty =
            DependencyProperty.Register("ScaleBarLengthRestrictionType",
            typeof(LengthRestrictionType),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(LengthRestrictionType.Maximum, PropertyChangedCallback));

        public static readonly DependencyProperty ScaleBarMinLengthProperty =
            DependencyProperty.Register("ScaleBarMinLength",
            typeof(double),
            typeof(ScaleBar),
            new PropertyMetadata(1.0, PropertyChangedCallback),
            (x) => (double)x > 0);

        public static readonly DependencyProperty ScaleBarMaxLengthProperty =
            DependencyProperty.Register("ScaleBarMaxLength",
            typeof(double),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(10.0, PropertyChangedCallback),
            (x) => (double)x > 0.0D);

        public static readonly DependencyProperty MajorTickmarkProperty =
             DependencyProperty.Register("MajorTickmark",
             typeof(double),
             typeof(ScaleBar),
             new PropertyMetadata(PropertyChangedCallback));

        public static readonly DependencyProperty DipPerUnitProperty =
            DependencyProperty.Register("DipPerUnit",
            typeof(double),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(1.0, PropertyChangedCallback),
            (x) => (double)x > 0.0D);

        public static readonly DependencyProperty TickMarkLabelProperty =
            DependencyProperty.Register("TickMarkLabel",
            typeof(double),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(PropertyChangedCallback));

        /// <summary>
        /// Drawn length of the bar in dips, equal to TickMarkLabel times DipPerUnit. AffectsRender
        /// makes WPF redraw the control when it changes.
        /// </summary>
        public static readonly DependencyProperty ScaleBarLengthProperty =
            DependencyProperty.Register("ScaleBarLength",
            typeof(double),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, PropertyChangedCallback));


        public static readonly DependencyProperty TickWidthProperty =
            DependencyProperty.Register("TickWidth",
            typeof(float),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(1.0f, FrameworkPropertyMetadataOptions.AffectsMeasure, PropertyChangedCallback),
            (value) => (float)value > 0.0f);

        public static readonly DependencyProperty TickHeightProperty =
            DependencyProperty.Register("TickHeight",
            typeof(float),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(5.0f, FrameworkPropertyMetadataOptions.AffectsMeasure, PropertyChangedCallback),
            (value) => (float)value > 0.0f);

        /// <summary>
        /// Width of the outline drawn around the ticks in Background colour. Zero is allowed and
        /// turns the outline off in OnRender.
        /// </summary>
        public static readonly DependencyProperty TickBorderWidthProperty =
            DependencyProperty.Register("TickBorderWidth",
            typeof(float),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(1.0f, FrameworkPropertyMetadataOptions.AffectsMeasure, PropertyChangedCallback),
            (value) => (float)value >= 0.0f);

        public static readonly DependencyProperty LabelColorProperty =
            DependencyProperty.Register("LabelColor",
            typeof(Color),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.AffectsRender, PropertyChangedCallback));

        /// <summary>
        /// Registered without metadata, so setting it raises no change callback; HandleIsFocused
        /// reads it when focus is reported.
        /// </summary>
        public static readonly DependencyProperty IsFocusedObservableProperty =
            DependencyProperty.Register("IsFocusedObservable",
            typeof(IObservable<bool>),
            typeof(ScaleBar));

        public static readonly DependencyProperty MeasurementUnitProperty =
            DependencyProperty.Register("MeasurementUnit",
            typeof(LengthUnit),
            typeof(ScaleBar),
            new FrameworkPropertyMetadata(LengthUnit.Pixel, FrameworkPropertyMetadataOptions.AffectsRender, PropertyChangedCallback));

        private const string PropertyCategoryMeasurements = "Measurements";
        private const string PropertyCategoryAppearance = "Appearance";

        /// <summary>
        /// Set once Dispose has run, so later calls return early.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Holds the derived-value registrations built by CreateCalcHub. Dispose releases it and
        /// sets it to null.
        /// </summary>
        private CalcHub<ScaleBar> calcHub;

        public ScaleBar()
        {
            Focusable = true;
            // The hub is created before the Tickmarks notification below, so that notification has
            // registrations to reach.
            this.calcHub = this.CreateCalcHub();
            // Raises PropertyChanged for Tickmarks, the root of the registered chains, so the
            // values derived from the default {1, 2, 5} series are computed without any property
            // being set.
            OnPropertyChanged((x) => x.Tickmarks);
            // Computes the first label directly, outside the hub, so TickMarkLabel has a value
            // from the start.
            this.TickMarkLabel = this.CalcTickMarkLabel();
            // A null focus visual style removes the dashed focus rectangle that WPF draws for
            // keyboard focus.
            this.FocusVisualStyle = null;
        }

        static ScaleBar()
        {
            // Points the default style key at ScaleBar, so the theme style keyed by this type is
            // applied to the control.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ScaleBar),
                new FrameworkPropertyMetadata(typeof(ScaleBar)));
        }

        [Category(PropertyCategoryMeasurements)]
        public double ScaleBarMinToMaxLengthRate
        {
            get { return (double)GetValue(ScaleBarMinToMaxLengthRateProperty); }
            set { SetValue(ScaleBarMinToMaxLengthRateProperty, value); }
        }

        [Category(PropertyCategoryMeasurements)]
        public double MajorTickDecimalArrange
        {
            get { return (double)GetValue(MajorTickDecimalArrangeProperty); }
            set { SetValue(MajorTickDecimalArrangeProperty, value); }
        }

        [Category(PropertyCategoryMeasurements)]
        public double[] Tickmarks
        {
            get { return (double[])GetValue(TickmarksProperty); }
            set { SetValue(TickmarksProperty, value); }
        }

        [Category(PropertyCategoryMeasurements)]
        public double ScaleBarLengthRestriction
        {
            get { return (double)GetValue(ScaleBarLengthRestrictionProperty); }
            set { SetValue(ScaleBarLengthRestrictionProperty, value); }
        }

        [Category(PropertyCategoryMeasurements)]
        public LengthRestrictionType ScaleBarLengthRestrictionType
        {
            get { return (LengthRestrictionType)GetValue(ScaleBarLengthRestrictionTypeProperty); }
            set { SetValue(ScaleBarLengthRestrictionTypeProperty, value); }
        }

        [Category(PropertyCategoryMeasurements)]
        public double ScaleBarMinLength
        {
            get { return (double)GetValue(ScaleBarMinLengthProperty); }
            set { SetValue(ScaleBarMinLengthProperty, value); }
        }

        [Category(PropertyCategoryMeasurements)]
        public double ScaleBarMaxLength
        {
            get { return (double)GetValue(ScaleBarMaxLengthProperty); }
            set { SetValue(ScaleBarMaxLengthProperty, value); }
        }

        [Category(PropertyCategoryMeasurements)]
        public double MajorTickmark
        {
            get { return (double)GetValue(MajorTickmarkProperty); }
            set { SetValue(MajorTickmarkProperty, value); }
        }

        [Category(PropertyCategoryMeasurements)]
        public double DipPerUnit
        {
            get { return (double)GetValue(DipPerUnitProperty); }
            set { SetValue(DipPerUnitProperty, value); }
        }


        [Category(PropertyCategoryMeasurements)]
        public double TickMarkLabel
        {
            get { return (double)GetValue(TickMarkLabelProperty); }
            set { SetValue(TickMarkLabelProperty, value); }
        }

        [Category(PropertyCategoryMeasurements)]
        public double ScaleBarLength
        {
            get { return (double)GetValue(ScaleBarLengthProperty); }
            set { SetValue(ScaleBarLengthProperty, value); }
        }


        [Category(PropertyCategoryAppearance)]
        public float TickWidth
        {
            get { return (float)GetValue(TickWidthProperty); }
            set { SetValue(TickWidthProperty, value); }
        }

        [Category(PropertyCategoryAppearance)]
        public float TickHeight
        {
            get { return (float)GetValue(TickHeightProperty); }
            set { SetValue(TickHeightProperty, value); }
        }

        [Category(PropertyCategoryAppearance)]
        public float TickBorderWidth
        {
            get { return (float)GetValue(TickBorderWidthProperty); }
            set { SetValue(TickBorderWidthProperty, value); }
        }

        [Category(PropertyCategoryAppearance)]
        public Color LabelColor
        {
            get { return (Color)GetValue(LabelColorProperty); }
            set { SetValue(LabelColorProperty, value); }
        }

        public IObservable<bool> IsFocusedObservable
        {
            get { return (IObservable<bool>)GetValue(IsFocusedObservableProperty); }
            set { SetValue(IsFocusedObservableProperty, value); }
        }

        public LengthUnit MeasurementUnit
        {
            get { return (LengthUnit)GetValue(MeasurementUnitProperty); }
            set { SetValue(MeasurementUnitProperty, value); }
        }

        /// <summary>
        /// Raises PropertyChanged for a property given as a lambda, such as x =&gt; x.Tickmarks,
        /// using the name returned for that expression. With no subscribers it returns before
        /// resolving the name.
        /// </summary>
        public void OnPropertyChanged<T>(Expression<Func<ScaleBar, T>> memberExpression)
        {
            if (PropertyChanged == null)
            {
                return;
            }
            var propertName = Type<ScaleBar>.GetPropertyName(memberExpression);
            PropertyChanged(this, new PropertyChangedEventArgs(propertName));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Without ticks there is no series to draw from, so nothing is rendered beyond the
            // base control.
            if (Tickmarks == null || Tickmarks.Length == 0)
            {
                return;
            }

            // The ruler size here is based on the current ScaleBarLength. CalcOwnSize uses
            // ScaleBarMaxLength instead, so the measured area can be wider than the bar that is
            // drawn.
            var rulerSize = this.CalcRulerSize(ScaleBarLength);
            var formattedLabel = this.GetFormattedLabel();

            // Centres the caption horizontally over the ruler at the top edge; the ruler sits
            // directly below it.
            var labelPoint = new Point((rulerSize.Width - formattedLabel.Width) / 2, 0);
            drawingContext.DrawText(formattedLabel, labelPoint);

            // Puts the line centre below the caption, half a pen width plus the border further
            // down. Rounding and adding 0.5 places it on a half-pixel, so an odd pen width fills
            // whole pixel rows at 96 DPI. Example: caption height 16, TickWidth 1, border 1 gives
            // Round(17.5) + 0.5 = 18.5.
            var tickCenter = new Point(rulerSize.Width / 2, Math.Round(formattedLabel.Height + TickWidth / 2 + TickBorderWidth) + 0.5);

            // With a positive border, the ruler is first stroked in the Background brush with a
            // wider pen. The foreground stroke on top then leaves a halo of TickBorderWidth on
            // each side.
            if (TickBorderWidth > 0)
            {
                var borderPen = new Pen(Background, TickWidth + TickBorderWidth * 2)
                {
                    StartLineCap = PenLineCap.Round,
                    EndLineCap = PenLineCap.Round
                };
                this.DrawRuler(drawingContext, tickCenter, borderPen);
            }

            // The foreground pen is drawn last so it covers the middle of the border stroke; the
            // round caps match the border pen so the halo also wraps the ends.
            var foregroundPen = new Pen(Foreground, TickWidth)
            {
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round
            };
            this.DrawRuler(drawingContext, tickCenter, foregroundPen);
        }

        /// <summary>
        /// Measures at the size needed for the longest bar. If that is wider than the space
        /// offered, it shrinks the maximum length by the overflow and measures again. Example:
        /// measured width 103 with ScaleBarMaxLength 100 and an available width of 80 gives an
        /// overflow of 23, so ScaleBarLengthRestriction becomes 77 with type Maximum.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var ownSize = this.CalcOwnSize();
            // Math.Max keeps the overflow at zero or above, so an infinite or sufficient width
            // returns the natural size at once.
            var widthError = Math.Max(ownSize.Width - constraint.Width, 0);
            if (widthError <= 0)
            {
                return ownSize;
            }

            var newMaxLength = this.ScaleBarMaxLength - widthError;
            // ScaleBarLengthRestriction only accepts positive values, so a non-positive result
            // keeps the oversized measurement instead of being assigned.
            if (newMaxLength <= 0)
            {
                return ownSize;
            }
            this.ScaleBarLengthRestriction = newMaxLength;
            this.ScaleBarLengthRestrictionType = LengthRestrictionType.Maximum;
            ownSize = this.CalcOwnSize();
            return ownSize;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Runs for every dependency property, inherited ones included such as Foreground,
            // FontSize and IsFocused. This is how the hub's registrations on those properties are
            // reached through PropertyChanged.
            PropertyChangedCallback(this, e);
            base.OnPropertyChanged(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {   
            // When already focused, clicking does not change IsFocused, so the current state is
            // pushed to the observable directly. Otherwise Focus() changes IsFocused, which
            // reaches HandleIsFocused through the hub registration.
            if (this.IsFocused)
            {
                this.HandleIsFocused();
            }
            else
            {
                this.Focus();   
            }
            base.OnMouseDown(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Escape first moves logical focus to the nearest focusable ancestor, then clears
            // keyboard focus, so this control stops being focused.
            if (e.Key == Key.Escape)
            {
                this.ClearFocus();
                Keyboard.ClearFocus();
            }
            base.OnPreviewKeyDown(e);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private static Point MovePoint(Point origin, Vector move)
        {
            return new Point(origin.X + move.X, origin.Y + move.Y);
        }

        /// <summary>
        /// Accepts null or a strictly increasing series by checking each neighbouring pair. {1, 2,
        /// 5} passes; {1, 1} or {2, 1} fail and SetValue throws. A single element gives no pairs
        /// and passes. An empty array makes Enumerable.Range get a count of -1, which throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static bool ValidateTickmarksProperty(object value)
        {
            var tickmarks = (double[])value;
            if (tickmarks == null)
            {
                return true;
            }
            return Enumerable.Range(0, tickmarks.Length - 1)
                .Select((i) => tickmarks[i] < tickmarks[i + 1])
                .All((y) => y);
        }

        /// <summary>
        /// Shared metadata callback that turns a dependency property change into a PropertyChanged
        /// event carrying the property's registered name.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var scaleBar = (ScaleBar)dependencyObject;
            if (scaleBar.PropertyChanged != null)
            {
                scaleBar.PropertyChanged(scaleBar, new PropertyChangedEventArgs(dependencyPropertyChangedEventArgs.Property.Name));
            }
        }

        /// <summary>
        /// Clear parent UI element control focus.
        /// </summary>
        private void ClearFocus()
        {
            // The walk starts at the logical Parent and then follows visual parents. It focuses
            // only the first focusable UIElement it finds and stops there.
            for (DependencyObject parent = this.Parent; parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                var element = parent as UIElement;
                if (element != null && element.Focusable)
                {
                    element.Focus();
                    break;
                }
            }
        }

        /// <summary>
        /// Adds a pen width and two border widths to both dimensions, because the round caps and
        /// outline reach beyond the line ends. Example: length 50.7, TickWidth 1, border 1 gives 50
        /// + 1 + 2 = 53 wide and 5 + 1 + 2 = 8 high. A NaN length, such as from a NaN label, gives
        /// Size.Empty.
        /// </summary>
        private Size CalcRulerSize(double scaleBarLength)
        {
            if (double.IsNaN(scaleBarLength))
            {
                return Size.Empty;
            }
            return new Size((int)scaleBarLength + TickWidth + TickBorderWidth * 2,
                TickHeight + TickWidth + TickBorderWidth * 2);
        }

        private FormattedText GetFormattedLabel()
        {
            // Joins the label number and the unit's short description with a space. string.Format
            // formats the number in the current culture; a NaN label prints as NaN.
            var label = string.Format("{0} {1}", this.TickMarkLabel, this.MeasurementUnit.ToLocalizedShortDescription());
            var typeface = new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);
            var labelBrush = new SolidColorBrush(this.LabelColor);

            return new FormattedText(label,
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                typeface,
                this.FontSize,
                labelBrush);
        }

        private Size CalcOwnSize()
        {
            // Sized for ScaleBarMaxLength rather than the current length, so the control's size
            // does not change each time the chosen label changes.
            var rulerSize = this.CalcRulerSize(this.ScaleBarMaxLength);

            var labelFormattedText = this.GetFormattedLabel();

            // Width is the wider of the ruler and the caption. Height repeats the tick-centre
            // formula from OnRender and adds half the ruler height. Example: caption height 16 and
            // an 8-dip ruler give 18.5 + 4 = 22.5.
            return new Size(Math.Max(rulerSize.Width, labelFormattedText.Width),
                Math.Round(labelFormattedText.Height + TickWidth / 2 + TickBorderWidth) + 0.5 +
                rulerSize.Height / 2);
        }

        private void DrawRuler(DrawingContext drawingContext, Point center, Pen pen)
        {
            // The cast binds before the division, so the length is truncated first: 50.7 becomes
            // 50, giving a half length of 25. This matches the truncation in CalcRulerSize.
            var halflen = (int)this.ScaleBarLength / 2.0;
            var halfTickHeight = TickHeight / 2.0;

            var mleft = new Vector(-halflen, -halfTickHeight);
            var cleft = new Vector(-halflen, 0);
            var bleft = new Vector(-halflen, halfTickHeight);
            var mr = new Vector(halflen, -halfTickHeight);
            var cr = new Vector(halflen, 0);
            var br = new Vector(halflen, halfTickHeight);

            var mleftPoint = MovePoint(center, mleft);
            var cleftPoint = MovePoint(center, cleft);
            var bleftPoint = MovePoint(center, bleft);
            var mrPoint = MovePoint(center, mr);
            var crPoint = MovePoint(center, cr);
            var brPoint = MovePoint(center, br);

            // One horizontal line through the centre, then a vertical tick of TickHeight at each
            // end, centred on the line.
            drawingContext.DrawLine(pen, cleftPoint, crPoint);
            drawingContext.DrawLine(pen, mleftPoint, bleftPoint);
            drawingContext.DrawLine(pen, mrPoint, brPoint);
        }

    }

    public partial class ScaleBar
    {

        /// <summary>
        /// Declares the derived values. Each registration names a source property and either a
        /// target property with its calculation or an action. Tickmarks feeds the ratio, the
        /// decimal base and both lengths. The restriction and its type feed both lengths and the
        /// label. DipPerUnit and the label feed ScaleBarLength. Geometry, colour and font
        /// properties lead to remeasure or redraw, and IsFocused leads to HandleIsFocused. The
        /// ratio is listed before the length calculations that multiply or divide by it.
        /// </summary>
        private CalcHub<ScaleBar> CreateCalcHub()
        {
            return new CalcHub<ScaleBar>(this)
                .RegisterHandler((x) => x.Tickmarks, (x) => x.ScaleBarMinToMaxLengthRate,
                    this.CalcScaleBarMinToMaxLengthRateOnTickmarks)
                .RegisterHandler((x) => x.Tickmarks, (x) => x.MajorTickDecimalArrange,
                    this.CalcMajorTickDecimalArrangeOnTickmarks)
                .RegisterHandler((x) => x.ScaleBarLengthRestriction, (x) => x.ScaleBarMaxLength,
                    this.CalcScaleBarMaxLength)
                .RegisterHandler((x) => x.ScaleBarLengthRestriction, (x) => x.ScaleBarMinLength,
                    this.CalcScaleBarMinLength)
                .RegisterHandler((x) => x.ScaleBarLengthRestrictionType, (x) => x.ScaleBarMaxLength,
                    this.CalcScaleBarMaxLength)
                .RegisterHandler((x) => x.ScaleBarLengthRestrictionType, (x) => x.ScaleBarMinLength,
                    this.CalcScaleBarMinLength)
                .RegisterHandler((x) => x.Tickmarks, (x) => x.ScaleBarMaxLength,
                    this.CalcScaleBarMaxLength)
                .RegisterHandler((x) => x.Tickmarks, (x) => x.ScaleBarMinLength,
                    this.CalcScaleBarMinLength)
                .RegisterHandler((x) => x.ScaleBarLengthRestriction, (x) => x.TickMarkLabel,
                    this.CalcTickMarkLabel)
                .RegisterHandler((x) => x.ScaleBarLengthRestrictionType, (x) => x.TickMarkLabel,
                    this.CalcTickMarkLabel)
                .RegisterHandler((x) => x.DipPerUnit, (x) => x.TickMarkLabel,
                    this.CalcTickMarkLabel)
                .RegisterHandler((x) => x.DipPerUnit, (x) => x.ScaleBarLength,
                    this.CalcScaleBarLength)
                .RegisterHandler((x) => x.TickMarkLabel, (x) => x.ScaleBarLength,
                    this.CalcScaleBarLength)
                .RegisterHandler((x) => x.ScaleBarLength, () => this.InvalidateMeasure())
                .RegisterHandler((x) => x.TickWidth, () => this.InvalidateMeasure())
                .RegisterHandler((x) => x.TickBorderWidth, () => this.InvalidateMeasure())
                .RegisterHandler((x) => x.TickHeight, () => this.InvalidateMeasure())
                .RegisterHandler((x) => x.ScaleBarLength, () => this.InvalidateVisual())
                .RegisterHandler((x) => x.TickWidth, () => this.InvalidateVisual())
                .RegisterHandler((x) => x.TickBorderWidth, () => this.InvalidateVisual())
                .RegisterHandler((x) => x.TickHeight, () => this.InvalidateVisual())
                .RegisterHandler((x) => x.Foreground, () => this.InvalidateVisual())
                .RegisterHandler((x) => x.Background, () => this.InvalidateVisual())
                .RegisterHandler((x) => x.LabelColor, () => this.InvalidateVisual())
                .RegisterHandler((x) => x.FontSize, () => this.InvalidateVisual())
                .RegisterHandler((x) => x.IsFocused, this.HandleIsFocused);
        }

        /// <summary>
        /// Pushes the current IsFocused value to IsFocusedObservable. The stored observable must be
        /// a Subject&lt;bool&gt;, otherwise the cast throws InvalidCastException.
        /// </summary>
        private void HandleIsFocused()
        {
            if (this.IsFocusedObservable != null)
            {
                var subject = (Subject<bool>)this.IsFocusedObservable;
                subject.OnNext(this.IsFocused);
            }
        }

        /// <summary>
        /// Largest quotient of neighbouring ticks. For {1, 2, 5} the quotients are 2 and 2.5,
        /// giving 2.5. A single tick gives no pairs, and DefaultIfEmpty makes the result 1.
        /// </summary>
        private double CalcScaleBarMinToMaxLengthRateOnTickmarks()
        {
            if (this.Tickmarks != null)
            {
                return Enumerable.Range(0, this.Tickmarks.Length - 1)
                .Select((i) => this.Tickmarks[i + 1] / this.Tickmarks[i])
                .DefaultIfEmpty(1)
                .Max();
            }
            return 1;
        }

        /// <summary>
        /// Smallest power of ten not below the last tick: 5 gives 10^Ceiling(0.699) = 10, 10 gives
        /// 10, and 20 gives 100.
        /// </summary>
        private double CalcMajorTickDecimalArrangeOnTickmarks()
        {
            if (Tickmarks == null)
            {
                return 10.0;
            }
            var majorTick = Tickmarks[Tickmarks.Length - 1];
            return Math.Pow(10, Math.Ceiling(Math.Log10(majorTick)));
        }

        /// <summary>
        /// With type Maximum the restriction is the maximum; with type Minimum the maximum is the
        /// restriction times the ratio. Example: restriction 100 and ratio 2.5 give 100 as Maximum
        /// or 250 as Minimum. Any other enum value throws NotImplementedException.
        /// </summary>
        private double CalcScaleBarMaxLength()
        {
            switch (this.ScaleBarLengthRestrictionType)
            {
                case LengthRestrictionType.Minimum:
                    return this.ScaleBarLengthRestriction * this.ScaleBarMinToMaxLengthRate;
                case LengthRestrictionType.Maximum:
                    return this.ScaleBarLengthRestriction;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Mirror of CalcScaleBarMaxLength: with ratio 2.5, a Maximum restriction of 100 gives a
        /// minimum of 40, and a Minimum restriction of 100 stays 100. The ratio of maximum to
        /// minimum is therefore always the tick ratio.
        /// </summary>
        private double CalcScaleBarMinLength()
        {
            switch (this.ScaleBarLengthRestrictionType)
            {
                case LengthRestrictionType.Minimum:
                    return this.ScaleBarLengthRestriction;
                case LengthRestrictionType.Maximum:
                    return this.ScaleBarLengthRestriction / this.ScaleBarMinToMaxLengthRate;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Converts the minimum length into units, scales the series by the largest power of the
        /// base not above it, and takes the first scaled value at or above the minimum. Example:
        /// minimum 40 dips, DipPerUnit 1, base 10 gives Floor(log10 40) = 1 and a scale of 10. {1,
        /// 2, 5, 10} times 10 is {10, 20, 50, 100}, so the label is 50. Union keeps the series
        /// order, with the base appended last unless already present. If no value qualifies the
        /// result is NaN.
        /// </summary>
        private double CalcTickMarkLabel()
        {
            var minUnits = this.CalcUnitsCount(this.ScaleBarMinLength);

            var mantissaCount = Math.Floor(Math.Log(minUnits, this.MajorTickDecimalArrange));

            var baseDecimalScale = Math.Pow(this.MajorTickDecimalArrange, mantissaCount);

            var roundedTickmarksValues = (this.Tickmarks ?? new double[0])
                .Union(new[] { this.MajorTickDecimalArrange })
                .Select((x) => x * baseDecimalScale)
                .Where((x) => x >= minUnits)
                .ToArray();

            return roundedTickmarksValues.Length == 0 ?
                double.NaN : roundedTickmarksValues[0];
        }

        /// <summary>
        /// The bar length is the label converted back to dips, so the drawn bar matches exactly the
        /// distance it names.
        /// </summary>
        private double CalcScaleBarLength()
        {
            return this.CalcLevelBarLength(this.TickMarkLabel);
        }

        /// <summary>
        /// Units to dips: 50 units at DipPerUnit 2 give 100 dips.
        /// </summary>
        private double CalcLevelBarLength(double unitsCount)
        {
            return unitsCount * this.DipPerUnit;
        }

        /// <summary>
        /// Dips to units, the inverse of CalcLevelBarLength: 40 dips at DipPerUnit 2 give 20 units.
        /// DipPerUnit is validated to be positive, so the division is always defined.
        /// </summary>
        private double CalcUnitsCount(double levelBarLength)
        {
            return levelBarLength / this.DipPerUnit;
        }
    }

    /// <summary>
    /// Disposable module.
    /// </summary>
    public partial class ScaleBar
    {
        /// <summary>
        /// Releases the hub and suppresses finalization, so the finalizer does not run Dispose a
        /// second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so the hub is disposed only once and not touched again
            // after it has been set to null.
            if (disposed)
            {
                return;
            }

            this.calcHub.Dispose();
            this.calcHub = null;

            this.disposed = true;
        }

        ~ScaleBar()
        {
            // Finalizer path for an instance that was never disposed explicitly; it goes through
            // the same guarded Dispose(bool).
            Dispose(false);
        }
    }

}
