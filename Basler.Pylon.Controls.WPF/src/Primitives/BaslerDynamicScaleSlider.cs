/*
 * Implements a zoomable slider: the template places an inner slider in a scroll viewer inside a
 * popup, and a sizer element whose height grows with the square of ScaleFactor sets how far the
 * scale is stretched. The mouse wheel raises or lowers ScaleFactor, and a right click resets it
 * through ResetScaleInternalCommand. Opening the popup snapshots value, scale, scroll offset and
 * tick frequency. Closing restores that snapshot unless the close came from a left-button release
 * on the click area. Pivot holds the fraction of the viewport height where the value sits, so each
 * sizer resize scrolls the value back to that spot. TickFrequency comes from the range and
 * TickNumber, then is halved or doubled to keep about TickNumber ticks in view.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Basler.Pylon.Controls.WPF.Common;

namespace Basler.Pylon.Controls.WPF.Primitives
{
    /// <summary>
    /// OnApplyTemplate looks up these parts plus "PART_ToggleButton" and "PART_SliderClickArea",
    /// given there as literals; the sizer and click-area grid get handlers without a null check, so
    /// the template must supply both.
    /// </summary>
    [TemplatePart(Name = PART_Sizer, Type = typeof (FrameworkElement))]
    [TemplatePart(Name = PART_Slider, Type = typeof (Slider))]
    [TemplatePart(Name = PART_SliderScrollViewer, Type = typeof (ScrollViewer))]
    [TemplatePart(Name = PART_Popup, Type = typeof (Popup))]
    [TemplatePart(Name = PART_SliderMinusRepeatButton, Type = typeof (RepeatButton))]
    [TemplatePart(Name = PART_SliderPlusRepeatButton, Type = typeof (RepeatButton))]
    [DesignTimeVisible(false)]
    public class BaslerDynamicScaleSlider : Slider
    {
        /// <summary>
        /// Names must match the x:Name values in the control template, because OnApplyTemplate
        /// resolves the parts through GetTemplateChild with these strings.
        /// </summary>
        internal const string PART_Sizer = "PART_Sizer";
        internal const string PART_Slider = "PART_Slider";
        internal const string PART_SliderScrollViewer = "PART_SliderScrollViewer";
        internal const string PART_Popup = "PART_Popup";
        internal const string PART_SliderMinusRepeatButton = "PART_SliderMinusRepeatButton";
        internal const string PART_SliderPlusRepeatButton = "PART_SliderPlusRepeatButton";

       // The default number of ticks should be five
        private const int DefaultNumberOfTicks = 5;
        /// <summary>
        /// CoerceTickNumber clamps TickNumber into this inclusive range of 3 to 7.
        /// </summary>
        private const int MinNumberOfTicks = 3;
        private const int MaxNumberOfTicks = 7;

        // The scroll viewer should scroll to the center
        private const double ViewportCenter = 0.5;

        // The GUI Design demands for the default slider height of 205 -> only used if SliderHeighMode = Default
        private const int DefaultSliderHeight = 205;
        /// <summary>
        /// OnSliderHeightModeChanged picks PopupHeight from these three heights according to
        /// SliderPopupHeightMode.
        /// </summary>
        private const int MinSliderHeight = 121;
        private const int MaxSliderHeight = 409;

        // dependency properties
        public static readonly DependencyProperty IsAnimatedProperty = DependencyProperty.Register("IsAnimated",
                                                                                                   typeof (bool),
                                                                                                   typeof (
                                                                                                       BaslerDynamicScaleSlider
                                                                                                       ),
                                                                                                   new PropertyMetadata
                                                                                                       (
                                                                                                       true));

        public static readonly DependencyProperty SliderTypeProperty = DependencyProperty.Register("SliderType",
                                                                                                   typeof (SliderType),
                                                                                                   typeof (
                                                                                                       BaslerDynamicScaleSlider
                                                                                                       ),
                                                                                                   new PropertyMetadata
                                                                                                       (SliderType.
                                                                                                            Integer));

        /// <summary>
        /// Setting this to true snapshots the current state, and setting it to false restores that
        /// snapshot unless the close was marked as deliberate.
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register("IsPopupOpen",
                                                                                                    typeof (bool),
                                                                                                    typeof (
                                                                                                        BaslerDynamicScaleSlider
                                                                                                        ),
                                                                                                    new PropertyMetadata
                                                                                                        (false,
                                                                                                         IsPopupOpenChanged));

        /// <summary>
        /// Coerced to at least 1.0; each accepted change resizes the sizer to the scroll viewer
        /// height times the square of the factor.
        /// </summary>
        public static readonly DependencyProperty ScaleFactorProperty = DependencyProperty.Register("ScaleFactor",
                                                                                                    typeof (double),
                                                                                                    typeof (
                                                                                                        BaslerDynamicScaleSlider
                                                                                                        ),
                                                                                                    new PropertyMetadata
                                                                                                        (1d,
                                                                                                         ScaleFactorChanged,
                                                                                                         CoerceScaleFactor));

        public static readonly DependencyProperty ScaleClickModeProperty =
            DependencyProperty.Register("ScaleClickMode",
                                        typeof (ClickMode),
                                        typeof (BaslerDynamicScaleSlider),
                                        new PropertyMetadata(ClickMode.Press));

        /// <summary>
        /// Runs from 1.0 at Minimum to 0.0 at Maximum, as computed by
        /// GetNormalizedSliderPositionForValue; the default 0.5 marks the middle of the range.
        /// </summary>
        public static readonly DependencyProperty NormalizedSliderPositionProperty =
            DependencyProperty.Register("NormalizedSliderPosition",
                                        typeof (double),
                                        typeof (BaslerDynamicScaleSlider),
                                        new PropertyMetadata(0.5));

        public static readonly DependencyProperty NormalizedOpticalSliderPositionProperty =
            DependencyProperty.Register("NormalizedOpticalSliderPosition",
                                        typeof (double),
                                        typeof (BaslerDynamicScaleSlider));

        public static readonly DependencyProperty PopupWidthProperty =
            DependencyProperty.Register("PopupWidth", typeof (double), typeof (BaslerDynamicScaleSlider),
                                        new PropertyMetadata(76d));

        public static readonly DependencyProperty PopupHeightProperty =
            DependencyProperty.Register("PopupHeight", typeof (double), typeof (BaslerDynamicScaleSlider),
                                        new PropertyMetadata(216d));

        public static readonly DependencyProperty ScaleColumnWidthProperty =
            DependencyProperty.Register("ScaleColumnWidth",
                                        typeof (GridLength),
                                        typeof (BaslerDynamicScaleSlider),
                                        new PropertyMetadata(new GridLength(0.4, GridUnitType.Star)));

        public static readonly DependencyProperty DisplayPrecisionProperty =
            DependencyProperty.Register("DisplayPrecision",
                                        typeof (int),
                                        typeof (BaslerDynamicScaleSlider),
                                        new PropertyMetadata(0));

        /// <summary>
        /// Coerced into 3..7; a change recomputes TickFrequency as range / (TickNumber - 1).
        /// </summary>
        public static readonly DependencyProperty TickNumberProperty = DependencyProperty.Register("TickNumber",
                                                                                                   typeof (int),
                                                                                                   typeof (
                                                                                                       BaslerDynamicScaleSlider
                                                                                                       ),
                                                                                                   new PropertyMetadata
                                                                                                       (
                                                                                                       DefaultNumberOfTicks,
                                                                                                       OnTickNumberChanged,
                                                                                                       CoerceTickNumber));

        /// <summary>
        /// A change writes PopupHeight, so a value set on PopupHeight directly is replaced the next
        /// time the mode changes.
        /// </summary>
        public static readonly DependencyProperty SliderPopupHeightModeProperty =
            DependencyProperty.Register("SliderPopupHeightMode", typeof (SliderPopupHeightMode),
                                        typeof (BaslerDynamicScaleSlider),
                                        new PropertyMetadata(SliderPopupHeightMode.Default,
                                                             OnSliderHeightModeChanged));

        /// <summary>
        /// Handled through the class binding in the static constructor, which reads the parameter
        /// as "true" or "false" text.
        /// </summary>
        public static readonly ICommand ChangeSliderPopupStateCommand = new RoutedUICommand();

        /// <summary>
        /// Fraction of the viewport height, measured from the top, at which the value's position
        /// sits; 0.5 is the middle, and SizerOnSizeChanged scrolls so the value lands at this
        /// fraction again.
        /// </summary>
        private double pivot = ViewportCenter;

        private FrameworkElement sizer;
        private Slider slider;
        private ScrollViewer sliderScrollViewer;
        private Popup popup;
        private ToggleButton toggleButton;
        private Grid grid;

        /// <summary>
        /// Raised only for the span of a click-area close, so RestoreValueIfNeeded keeps the value
        /// the user just picked instead of rolling it back.
        /// </summary>
        private bool weClosePopup;
        /// <summary>
        /// Snapshot taken by RememberOldValue when the popup opens and written back by
        /// RestoreValueIfNeeded on a close that is not flagged.
        /// </summary>
        private double rememberValue;
        private double rememberScaleFactor;
        private double rememberOffset;
        private double rememberTickFrequency;

        /// <summary>
        /// The default instance in the metadata would be shared by every slider, so the constructor
        /// gives each slider its own command with itself as owner.
        /// </summary>
        public static DependencyProperty ResetScaleCommandProperty = DependencyProperty.Register("ResetScaleCommand",
                                                                                           typeof (ResetScaleInternalCommand),
                                                                                           typeof (BaslerDynamicScaleSlider),
                                                                                                 new PropertyMetadata
                                                                                               (new ResetScaleInternalCommand()));

        /// <summary>
        /// Overrides Value and Minimum metadata so this class gets its own change callbacks in
        /// addition to the base Slider behaviour.
        /// </summary>
        static BaslerDynamicScaleSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (BaslerDynamicScaleSlider),
                                                     new FrameworkPropertyMetadata(typeof (BaslerDynamicScaleSlider)));

            ValueProperty.OverrideMetadata(typeof (BaslerDynamicScaleSlider),
                                           new FrameworkPropertyMetadata(ValuePropertyChanged));
            MinimumProperty.OverrideMetadata(typeof (BaslerDynamicScaleSlider),
                                             new FrameworkPropertyMetadata(MinimumPropertyChanged));

            // The binding is registered on ParameterTreeControl, so the command is executed when
            // it routes through such a control; the handler then finds the slider through
            // OriginalSource.
            CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeControl), new CommandBinding(ChangeSliderPopupStateCommand, OnChangeSliderPopupStateCommand));
        }

        public BaslerDynamicScaleSlider()
        {
            // SetOwner must follow at once, because Execute and CanExecute dereference the owner.
            ResetScaleCommand = new ResetScaleInternalCommand();
            ResetScaleCommand.SetOwner(this);
        }

        public bool IsAnimated
        {
            get { return (bool) GetValue(IsAnimatedProperty); }
            set { SetValue(IsAnimatedProperty, value); }
        }

        public SliderType SliderType
        {
            get { return (SliderType) GetValue(SliderTypeProperty); }
            set { SetValue(SliderTypeProperty, value); }
        }

        public int DisplayPrecision
        {
            get { return (int) GetValue(DisplayPrecisionProperty); }
            set { SetValue(DisplayPrecisionProperty, value); }
        }

        public bool IsPopupOpen
        {
            get { return (bool) GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        public double ScaleFactor
        {
            get { return (double) GetValue(ScaleFactorProperty); }
            set { SetValue(ScaleFactorProperty, value); }
        }

        public ClickMode ScaleClickMode
        {
            get { return (ClickMode) GetValue(ScaleClickModeProperty); }
            set { SetValue(ScaleClickModeProperty, value); }
        }

        public double NormalizedSliderPosition
        {
            get { return (double) GetValue(NormalizedSliderPositionProperty); }
            set { SetValue(NormalizedSliderPositionProperty, value); }
        }

        /// <summary>
        /// A plain field rather than a dependency property, so changes to it raise no notifications
        /// and cannot be bound.
        /// </summary>
        public double Pivot
        {
            get { return pivot; }
            set { pivot = value; }
        }

        public double NormalizedOpticalSliderPosition
        {
            get { return (double) GetValue(NormalizedOpticalSliderPositionProperty); }
            set { SetValue(NormalizedOpticalSliderPositionProperty, value); }
        }

        public double PopupWidth
        {
            get { return (double) GetValue(PopupWidthProperty); }
            set { SetValue(PopupWidthProperty, value); }
        }

        public double PopupHeight
        {
            get { return (double) GetValue(PopupHeightProperty); }
            set { SetValue(PopupHeightProperty, value); }
        }

        public GridLength ScaleColumnWidth
        {
            get { return (GridLength) GetValue(ScaleColumnWidthProperty); }
            set { SetValue(ScaleColumnWidthProperty, value); }
        }

        public ResetScaleInternalCommand ResetScaleCommand
        {
            get { return (ResetScaleInternalCommand) GetValue(ResetScaleCommandProperty); }
            set { SetValue(ResetScaleCommandProperty, value); }
        }

        public int TickNumber
        {
            get { return (int) GetValue(TickNumberProperty); }
            set { base.SetValue(TickNumberProperty, value); }
        }

        public SliderPopupHeightMode SliderPopupHeightMode
        {
            get { return (SliderPopupHeightMode) GetValue(SliderPopupHeightModeProperty); }
            set { SetValue(SliderPopupHeightModeProperty, value); }
        }

        /// <summary>
        /// Template parts are resolved here, so handlers that use sizer, slider or
        /// sliderScrollViewer depend on the template having been applied first.
        /// </summary>
        public override void OnApplyTemplate()
        {
            sizer = GetTemplateChild(PART_Sizer) as FrameworkElement;
            slider = GetTemplateChild(PART_Slider) as Slider;
            sliderScrollViewer = GetTemplateChild(PART_SliderScrollViewer) as ScrollViewer;
            popup = GetTemplateChild(PART_Popup) as Popup;
            toggleButton = GetTemplateChild("PART_ToggleButton") as ToggleButton;
            grid = GetTemplateChild("PART_SliderClickArea") as Grid;

            MouseWheel += BaslerDynamicScaleSliderOnMouseWheel;
            grid.PreviewMouseLeftButtonUp += GridOnPreviewMouseLeftButtonUp;
            MouseRightButtonDown += BaslerDynamicScaleSliderOnMouseRightButtonDown;
            MouseRightButtonUp += BaslerDynamicScaleSliderMouseRightButtonUp;

            if (popup != null)
            {
                // WPF calls GetPopupPosition for each placement, which lets the popup open so the
                // current value lies under the mouse pointer.
                popup.CustomPopupPlacementCallback = GetPopupPosition;
            }

            sizer.SizeChanged += SizerOnSizeChanged;
        }

        /// <summary>
        /// Returns one placement relative to the target, with the popup centred horizontally and
        /// moved vertically to bring the value's spot under the mouse. The starting y works out to
        /// mouseY - popupHeight / 2: with target height 20, popup 216 and mouse at 10, y1 = -98 -
        /// (10 - 10) = -98. When Pivot is off centre, y1 moves up by viewport * (Pivot - 0.5); with
        /// viewport 200 and Pivot 0.75 that is 50 more, giving -148.
        /// </summary>
        public CustomPopupPlacement[] GetPopupPosition(Size popupSize, Size targetSize, Point offset)
        {
            double x = (targetSize.Width - popupSize.Width) / 2;

            double y1 = (targetSize.Height - popupSize.Height) / 2;
            double y2 = GetValuePosition(Value, sizer.ActualHeight);
            // Refreshes Pivot from the value's current position before it is used below.
            CalculateAndSetPivot(y2);
            Point myMousePosition = Mouse.GetPosition(toggleButton);
            y1 -= targetSize.Height / 2 - myMousePosition.Y;
            if (!Pivot.Equals(ViewportCenter))
            {
                y1 -= (sliderScrollViewer.ViewportHeight * (Pivot - 0.5));
                // Once the shift would exceed a full viewport height, placement falls back to the
                // value's unscrolled position, and a zoomed scale is reset so that position
                // matches again.
                if (Math.Abs(y1) > sliderScrollViewer.ViewportHeight)
                {
                    y1 = -GetNormalizedSliderPositionForValue(Value) * sliderScrollViewer.ViewportHeight;
                    if (ScaleFactor > 1.0)
                    {
                        ResetScaleCommand.Execute(null);
                    }
                }
            }
            var placement = new Point(x, y1);
            return new[]
                       {new CustomPopupPlacement(placement, PopupPrimaryAxis.Vertical)};
        }

        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);

            // Keeps the tick spacing at range / (TickNumber - 1) after the range changes.
            UpdateTickFrequency();
        }

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);

            // Runs in addition to MinimumPropertyChanged, which clamps Value and sets Pivot.
            UpdateTickFrequency();
        }

        private static void OnChangeSliderPopupStateCommand(object sender, ExecutedRoutedEventArgs args)
        {
            var slider = args.OriginalSource as BaslerDynamicScaleSlider;
            if (slider != null)
            {
                bool boolValue = false;
                // bool.TryParse ignores case and surrounding white space; any parameter text that
                // is not a boolean leaves IsPopupOpen unchanged.
                if (bool.TryParse(args.Parameter.ToString(), out boolValue))
                {
                    slider.IsPopupOpen = boolValue;
                }
            }             
        }


        private static void OnSliderHeightModeChanged(DependencyObject dependencyObject,
                                                      DependencyPropertyChangedEventArgs args)
        {
            var baslerSlider = dependencyObject as BaslerDynamicScaleSlider;
            if (baslerSlider != null)
            {
                var value = (SliderPopupHeightMode) args.NewValue;
                // An enum value outside these three cases leaves PopupHeight as it is.
                switch (value)
                {
                    case SliderPopupHeightMode.Default:
                        baslerSlider.PopupHeight = DefaultSliderHeight;
                        break;
                    case SliderPopupHeightMode.Min:
                        baslerSlider.PopupHeight = MinSliderHeight;
                        break;
                    case SliderPopupHeightMode.Max:
                        baslerSlider.PopupHeight = MaxSliderHeight;
                        break;
                }
            }
        }

        private static void ValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var baslerDynamicScaleSlider = (BaslerDynamicScaleSlider) d;

            // e.g. the TickbarPanel is not yet initialized
            if (baslerDynamicScaleSlider.Template == null)
            {
                return;
            }
            baslerDynamicScaleSlider.SliderValueChanged((double) e.OldValue, (double) e.NewValue);
        }

        private static void MinimumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var baslerDynamicScaleSlider = (BaslerDynamicScaleSlider) d;

            double newMinimum = (double) e.NewValue;
            // The value is raised to the new minimum when it falls below it.
            if (baslerDynamicScaleSlider.Value < newMinimum)
            {
                baslerDynamicScaleSlider.Value = newMinimum;
            }
            // A Pivot of 1 makes the next sizer resize scroll the value to the bottom edge of the
            // viewport, where a value at Minimum (normalized position 1.0) belongs.
            baslerDynamicScaleSlider.Pivot = 1;
        }

        private static void IsPopupOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var baslerDynamicScaleSlider = d as BaslerDynamicScaleSlider;
            if (baslerDynamicScaleSlider == null)
            {
                return;
            }

            if ((bool) e.NewValue)
            {
                // The snapshot is taken before AdjustTickCount, so a close that is not flagged
                // restores the tick frequency from before the adjustment.
                baslerDynamicScaleSlider.RememberOldValue();
                baslerDynamicScaleSlider.AdjustTickCount();
            }
            else
            {
                baslerDynamicScaleSlider.RestoreValueIfNeeded();
            }
        }

        private static object CoerceScaleFactor(DependencyObject d, object basevalue)
        {
            var value = (double) basevalue;
            // A value of 0.88 from a downward wheel step at factor 1.0 becomes 1.0, so the sizer
            // never shrinks below the scroll viewer height.
            if (value < 1.0)
            {
                return 1.0;
            }
            return value;
        }

        private static void ScaleFactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (BaslerDynamicScaleSlider) d;
            // The current Value goes along so the normalized position can be recomputed before the
            // sizer is resized.
            slider.ScaleFactorChanged((double) e.OldValue, (double) e.NewValue, slider.Value);
        }

        private static object CoerceTickNumber(DependencyObject dependencyObject, object basevalue)
        {
            // For example 9 becomes 7 and 1 becomes 3.
            var value = (int) basevalue;
            if (value > MaxNumberOfTicks)
            {
                value = MaxNumberOfTicks;
            }
            else if (value < MinNumberOfTicks)
            {
                value = MinNumberOfTicks;
            }
            return value;
        }

        private static void OnTickNumberChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            UpdateTickFrequency(dependencyObject);
        }

        private static void UpdateTickFrequency(DependencyObject dependencyObject)
        {
            var baslerDynamicScaleSlider = dependencyObject as BaslerDynamicScaleSlider;
            if (baslerDynamicScaleSlider != null)
            {
                baslerDynamicScaleSlider.UpdateTickFrequency();
            }
        }

        private void GridOnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The flag must be true while IsPopupOpen changes, because the change callback runs
            // synchronously and reads it inside RestoreValueIfNeeded.
            weClosePopup = true;
            IsPopupOpen = false;
            weClosePopup = false;
            // Marking the release handled keeps it from reaching further handlers once the popup
            // is closed.
            e.Handled = true;
        }

        private void BaslerDynamicScaleSliderOnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // One standard wheel notch reports a delta of 120, so each notch moves ScaleFactor by
            // 0.12; below 1.0 coercion holds it at 1.0.
            ScaleFactor += e.Delta * 0.001;
            e.Handled = true;
        }

        private void BaslerDynamicScaleSliderOnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a zoomed slider consumes the click, so at factor 1.0 the right-button press
            // keeps routing.
            if (ResetScaleCommand.CanExecute(null))
            {
                ResetScaleCommand.Execute(null);
                e.Handled = true;
            }
        }

        private void BaslerDynamicScaleSliderMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The release is always marked handled, so it does not continue up the element tree.
            e.Handled = true;
        }

        /// <summary>
        /// When the scale factor changes, we need to call AdjustTickCount before the size change of the sizer 
        /// element takes effect and the scroll position changes. Otherwise the slider would jump.
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="scaleFactor"></param>
        /// <param name="value"></param>
        private void ScaleFactorChanged(double oldValue, double scaleFactor, double value)
        {
            // The owner is set again here so the command points at the slider whose scale just
            // changed before CanExecute is re-evaluated.
            ResetScaleCommand.SetOwner(this);
            // Lets bound command sources re-query CanExecute, which depends on whether ScaleFactor
            // is still 1.0.
            ResetScaleCommand.RaiseCanExecuteChanged();

            if (scaleFactor < 1.0)
            {
                // Coercion already holds the property at 1.0 or more, so this guard only matters
                // for direct calls.
                scaleFactor = 1.0;
            }

            // The height grows with the square of the factor: a viewer 200 high at factor 1.5
            // gives a sizer 450 high.
            double newSizerHeight = sliderScrollViewer.ActualHeight * Math.Pow(scaleFactor, 2);

            // if someone changes the scale factor before we are visible, the size becomes simply NaN without notice so we have to work around it
            if (newSizerHeight >= 0)
            {
                AdjustTickCount();
                NormalizedSliderPosition = GetNormalizedSliderPositionForValue(value);
                // The sizer height is set last, because its SizeChanged scrolling relies on the
                // tick count and position worked out just above.
                sizer.Height = newSizerHeight;
            }
        }

        /// <summary>
        /// Scrolls so the value's new pixel position lands at the Pivot fraction of the viewport.
        /// With sizer height 450, normalized position 0.4 (180 px), viewport 200 and Pivot 0.5, the
        /// offset is 180 - 100 = 80; a NaN offset scrolls to the top instead.
        /// </summary>
        private void SizerOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            double valuePosition = GetValuePosition(Value, e.NewSize.Height);
            double newOffset = valuePosition - (sliderScrollViewer.ViewportHeight * Pivot);           
            sliderScrollViewer.ScrollToVerticalOffset(!double.IsNaN(newOffset) ? newOffset : 0);
        }

        private void SliderValueChanged(double oldValue, double newValue)
        {
            // The normalized position is updated even before the parts exist, and Pivot only once
            // the sizer is available.
            NormalizedSliderPosition = GetNormalizedSliderPositionForValue(newValue);
            if (sizer == null)
            {
                return;
            }
            double valuePosition = GetValuePosition(newValue, sizer.ActualHeight);
            CalculateAndSetPivot(valuePosition);
        }

        private void CalculateAndSetPivot(double valuePos)
        {
            // With the value at 180 px, offset 80 and viewport 200, Pivot is (180 - 80) / 200 =
            // 0.5. A zero viewport height yields an infinite or NaN Pivot.
            Pivot = (valuePos - sliderScrollViewer.VerticalOffset) / sliderScrollViewer.ViewportHeight;
        }

        private double GetValuePosition(double value, double height)
        {
            // Normalized positions count from the top, so multiplying by height gives the pixel
            // distance from the top of the sizer.
            double normalizedSliderPositionForValue = GetNormalizedSliderPositionForValue(value);
            double valuePosition = normalizedSliderPositionForValue * height;
            return valuePosition;
        }

        private void AdjustTickCount()
        {
            // This is the number of tick intervals over the whole range, scaled by the share of
            // the sizer that the viewport shows. With range 100 and frequency 25 there are 4
            // intervals; a viewport of 200 over a sizer of 450 shows 0.444 of them, about 1.78.
            double numberOfVisibleTicks = (Maximum - Minimum) / TickFrequency;
            double viewPortHeightPercent = sliderScrollViewer.ViewportHeight / sizer.ActualHeight;
            double numberOfTicksInViewPort = viewPortHeightPercent * numberOfVisibleTicks;

            // With TickNumber 5, 1.78 is at most 3, so the frequency halves to 12.5. The count is
            // not recomputed, so each call makes at most one step.
            if (numberOfTicksInViewPort <= TickNumber - 2)
            {
                TickFrequency *= 0.5;
            }
            {
                // When more ticks than TickNumber would be in view, the spacing doubles to thin
                // them out.
                if (numberOfTicksInViewPort > TickNumber)
                {
                    TickFrequency *= 2.0;
                }
            }
        }

        private void ResetTickFrequency()
        {
            // Returns to the frequency captured when the popup opened, undoing any AdjustTickCount
            // steps made while it was open.
            TickFrequency = rememberTickFrequency;
        }

        /// <summary>
        /// Inverted so that Minimum maps to 1.0 (bottom) and Maximum to 0.0 (top). With range
        /// 0..100 a value of 25 gives (100 - 25) / 100 = 0.75.
        /// </summary>
        private double GetNormalizedSliderPositionForValue(double value)
        {
            // The early return gives the same 1.0 the formula would, and it also covers an empty
            // range where Maximum equals Minimum, which would otherwise divide 0 by 0.
            if ((value - Minimum).Equals(0))
            {
                return 1.0;
            }
            double completeSliderSpan = Maximum - Minimum;
            double valueSpan = completeSliderSpan - (value - Minimum);
            double normalizedSliderPosition = valueSpan / completeSliderSpan;
            return normalizedSliderPosition;
        }

        private double GetValueAtNormalizedPosition(double normalizedPosition)
        {
            double completeSliderSpan = Maximum - Minimum;
            double value = -(normalizedPosition * completeSliderSpan + Minimum);
            return value;
        }

        private void RememberOldValue()
        {
            // These reads go through template parts, so opening the popup requires the template to
            // be applied.
            rememberValue = slider.Value;
            rememberScaleFactor = ScaleFactor;
            rememberOffset = sliderScrollViewer.VerticalOffset;
            rememberTickFrequency = slider.TickFrequency;
        }

        private void RestoreValueIfNeeded()
        {
            if (!weClosePopup)
            {
                // Value goes back first, then ticks, then ScaleFactor, whose change resizes the
                // sizer, and the saved scroll offset is applied last so it wins over the resize
                // scroll.
                slider.Value = rememberValue;
                ResetTickFrequency();
                ScaleFactor = rememberScaleFactor;
                sliderScrollViewer.ScrollToVerticalOffset(rememberOffset);
            }
        }

        private void UpdateTickFrequency()
        {
            // if one of the IncrementOperators is infinity, this approach does not work as infinity cannot represent a value and the following operation would fail
            if (double.MaxValue == Maximum || double.MinValue == Minimum)
            {
                TickFrequency = 10 * SmallChange;
                return;
            }

            // For range 0..100 with TickNumber 5 the spacing is 100 / 4 = 25, giving ticks at 0,
            // 25, 50, 75 and 100.
            TickFrequency = (Maximum - Minimum) / (TickNumber - 1);
        }

        /// <summary>
        /// Resets the owner's zoom. SetOwner must be called before Execute or CanExecute, since
        /// both read the owner's ScaleFactor.
        /// </summary>
        public class ResetScaleInternalCommand : ICommand
        {
            private BaslerDynamicScaleSlider slider;
            public void SetOwner(BaslerDynamicScaleSlider slider)
            {
                this.slider = slider;
            }


            #region Implementation of ICommand

            public void Execute(object parameter)
            {
                slider.ScaleFactor = 1.0;
                // After the reset the tick spacing is recomputed from the range, dropping any
                // halving or doubling made by AdjustTickCount.
                slider.UpdateTickFrequency();
            }

            public bool CanExecute(object parameter)
            {
                // The command can execute only while the owner is zoomed, meaning ScaleFactor is
                // not exactly 1.0.
                return slider.ScaleFactor != 1.0;
            }

            public event EventHandler CanExecuteChanged;

            /// <summary>
            /// Invoked from the owner's ScaleFactorChanged; a copy of the delegate is taken so the
            /// null check and the invocation see the same handler list.
            /// </summary>
            public void RaiseCanExecuteChanged()
            {
                var handler = CanExecuteChanged;
                if (handler != null)
                {
                    handler(this, new EventArgs());
                }
            }
            #endregion
                  
        }
    }
}
