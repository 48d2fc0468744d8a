/*
 * Implements a range control whose thumb position is a relative offset rather than a value:
 * DynamicScaleSliderFormula maps an offset to a value using the committed Value, SmallChange,
 * Minimum and Maximum. A drag or small step changes the offset or the value, and the result is
 * rounded, clamped and held in CurrentValue until it is committed to Value. A drag commits on
 * DragCompleted, stepper-button steps commit when the button is released, and the other commands
 * commit at once. Every commit and every change of Minimum or Maximum resets the thumb, recomputes
 * the three tick values and resyncs CurrentValue. The stepper buttons are found again, and their
 * IsPressed watched anew, each time a template is applied.
 */
namespace Basler.Pylon.Controls.WPF.Primitives
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Basler.Pylon.Controls.Common.Internal;
    using Basler.Pylon.Controls.WPF.Common;


    /// <summary>
    /// OnApplyTemplate looks these parts up by name. A missing part leaves the matching field null,
    /// and the feature that needs it does nothing.
    /// </summary>
    [TemplatePart(Name = PartTrack, Type = typeof(Track))]
    [TemplatePart(Name = PartStepperIncrementButton, Type = typeof(RepeatButton))]
    [TemplatePart(Name = PartStepperDecrementButton, Type = typeof(RepeatButton))]
    [DefaultEvent(nameof(ValueChanged)), DefaultProperty(nameof(Value))]
    [DesignTimeVisible(false), Localizability(LocalizationCategory.Ignore)]
    public class DynamicScaleSlider : RangeBase
    {
        #region Constatns

        public const string PartTrack = "PART_Track";
        public const string PartStepperIncrementButton = "PART_StepperIncrementButton";
        public const string PartStepperDecrementButton = "PART_StepperDecrementButton";

        #endregion

        #region DependencyProperties

        /// <summary>
        /// These are the public identifiers of the read-only properties. They are assigned in the
        /// static constructor from the private keys below, so outside code can read and bind to
        /// them, but only this class can set them.
        /// </summary>
        public static readonly DependencyProperty CurrentThumbPositionProperty;
        public static readonly DependencyProperty CurrentValueProperty;
        public static readonly DependencyProperty NegativeTickProperty;
        public static readonly DependencyProperty ZeroTickProperty;
        public static readonly DependencyProperty PositiveTickProperty;
        public static readonly DependencyProperty ButtonsVisibleProperty = DependencyProperty.Register(
            nameof(ButtonsVisible), typeof(bool), typeof(DynamicScaleSlider),
            new PropertyMetadata(true));
        /// <summary>
        /// ValidateValueRounding accepts only null or 0 to 15. Setting any other value throws
        /// ArgumentException, and the old value stays.
        /// </summary>
        public static readonly DependencyProperty ValueRoundingProperty = DependencyProperty.Register(
            nameof(ValueRounding), typeof(int?), typeof(DynamicScaleSlider), new FrameworkPropertyMetadata(null),
            ValidateValueRounding);
        public static readonly DependencyProperty ThumbNumberStringFormatProperty = DependencyProperty.Register(
            nameof(ThumbNumberStringFormat), typeof(string), typeof(DynamicScaleSlider),
            new PropertyMetadata(null));
        public static readonly DependencyProperty NumberStringFormatProperty = DependencyProperty.Register(
            nameof(NumberStringFormat), typeof(string), typeof(DynamicScaleSlider),
            new PropertyMetadata(null));
        /// <summary>
        /// Delay and Interval reuse the RepeatButton properties. Their defaults are computed once,
        /// when the type is initialized, from the system keyboard settings, so later changes to
        /// those settings do not alter the defaults.
        /// </summary>
        public static readonly DependencyProperty DelayProperty = RepeatButton.DelayProperty.AddOwner(
            typeof(DynamicScaleSlider), new FrameworkPropertyMetadata(GetKeyboardDelay()));
        public static readonly DependencyProperty IntervalProperty = RepeatButton.IntervalProperty.AddOwner(
            typeof(DynamicScaleSlider), new FrameworkPropertyMetadata(GetKeyboardSpeed()));
        private static readonly DependencyPropertyKey CurrentThumbPositionPropertyKey;
        private static readonly DependencyPropertyKey CurrentValuePropertyKey;
        private static readonly DependencyPropertyKey NegativeTickPropertyKey;
        private static readonly DependencyPropertyKey ZeroTickPropertyKey;
        private static readonly DependencyPropertyKey PositiveTickPropertyKey;

        #endregion

        /// <summary>
        /// Stays null until a template is applied, or when the template has no Track part. While it
        /// is null, thumb drags do not change the value.
        /// </summary>
        private Track track;
        /// <summary>
        /// These watch IsPressed on the stepper buttons. Each is null when the template lacks that
        /// button, and both are replaced on every template application.
        /// </summary>
        private DependencyPropertyWatcher<bool> stepperIncrementButtonPressedWatcher;
        private DependencyPropertyWatcher<bool> stepperDecrementButtonPressedWatcher;
        /// <summary>
        /// True from a stepper-button press until a release. While it is set, small-step commands
        /// move CurrentValue and the thumb but leave Value unchanged.
        /// </summary>
        private bool isStepperButtonPressed;

        #region SCtors

        /// <summary>
        /// Runs once per type and sets up the class-wide behaviour: the default style key, Value
        /// metadata, the thumb drag handlers, the read-only properties and the slider commands with
        /// their bindings.
        /// </summary>
        static DynamicScaleSlider()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(DynamicScaleSlider),
                new FrameworkPropertyMetadata(typeof(DynamicScaleSlider)));
            // Value keeps its default of 0 but now invalidates measure on every change, so layout
            // is redone after each commit.
            ValueProperty.OverrideMetadata(
                typeof(DynamicScaleSlider),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

            // Class handlers receive the bubbling DragDelta and DragCompleted events from any
            // Thumb inside the control. The delta handler filters to the Track's thumb, but the
            // completed handler checks no source.
            EventManager.RegisterClassHandler(
                typeof(DynamicScaleSlider),
                Thumb.DragDeltaEvent,
                new DragDeltaEventHandler(OnThumbDragDelta));
            EventManager.RegisterClassHandler(
                typeof(DynamicScaleSlider),
                Thumb.DragCompletedEvent,
                new DragCompletedEventHandler(OnThumbDragCompleted));

            // Register read only dependency properties.
            CurrentThumbPositionPropertyKey = DependencyProperty.RegisterReadOnly(
                nameof(CurrentThumbPosition), 
                typeof(double), 
                typeof(DynamicScaleSlider),
                new FrameworkPropertyMetadata(0.0));
            CurrentValuePropertyKey = DependencyProperty.RegisterReadOnly(
                nameof(CurrentValue),
                typeof(double),
                typeof(DynamicScaleSlider),
                new FrameworkPropertyMetadata(0.0));
            // The three ticks start as NaN and get real values only on Loaded, or when Value,
            // Minimum or Maximum changes.
            NegativeTickPropertyKey = DependencyProperty.RegisterReadOnly(
                nameof(NegativeTick),
                typeof(double),
                typeof(DynamicScaleSlider),
                new FrameworkPropertyMetadata(double.NaN));
            ZeroTickPropertyKey = DependencyProperty.RegisterReadOnly(
                nameof(ZeroTick),
                typeof(double),
                typeof(DynamicScaleSlider),
                new FrameworkPropertyMetadata(double.NaN));
            PositiveTickPropertyKey = DependencyProperty.RegisterReadOnly(
                nameof(PositiveTick),
                typeof(double),
                typeof(DynamicScaleSlider),
                new FrameworkPropertyMetadata(double.NaN));

            // Set public properties
            CurrentThumbPositionProperty = CurrentThumbPositionPropertyKey.DependencyProperty;
            CurrentValueProperty = CurrentValuePropertyKey.DependencyProperty;
            NegativeTickProperty = NegativeTickPropertyKey.DependencyProperty;
            ZeroTickProperty = ZeroTickPropertyKey.DependencyProperty;
            PositiveTickProperty = PositiveTickPropertyKey.DependencyProperty;

            // Slider Command Specification

            // Routed commands
            IncreaseSmall = new RoutedCommand(
                nameof(IncreaseSmall), typeof(DynamicScaleSlider));
            DecreaseSmall = new RoutedCommand(
                nameof(DecreaseSmall), typeof(DynamicScaleSlider));
            IncreaseLarge = new RoutedCommand(
                nameof(IncreaseLarge), typeof(DynamicScaleSlider));
            DecreaseLarge = new RoutedCommand(
                nameof(DecreaseLarge), typeof(DynamicScaleSlider));
            MinimizeValue = new RoutedCommand(
                nameof(MinimizeValue), typeof(DynamicScaleSlider));
            MaximizeValue = new RoutedCommand(
                nameof(MaximizeValue), typeof(DynamicScaleSlider));

            // Command bindings
            CommandManager.RegisterClassCommandBinding(typeof(DynamicScaleSlider), new CommandBinding(
                IncreaseSmall, OnIncreaseSmallExecuted));
            CommandManager.RegisterClassCommandBinding(typeof(DynamicScaleSlider), new CommandBinding(
                DecreaseSmall, OnDecreaseSmallExecuted));
            CommandManager.RegisterClassCommandBinding(typeof(DynamicScaleSlider), new CommandBinding(
                IncreaseLarge, OnIncreaseLargeExecuted));
            CommandManager.RegisterClassCommandBinding(typeof(DynamicScaleSlider), new CommandBinding(
                DecreaseLarge, OnDecreaseLargeExecuted));
            CommandManager.RegisterClassCommandBinding(typeof(DynamicScaleSlider), new CommandBinding(
                MaximizeValue, OnMaximizeValueExecuted));
            CommandManager.RegisterClassCommandBinding(typeof(DynamicScaleSlider), new CommandBinding(
                MinimizeValue, OnMinimizeValueExecuted));
        }

        #endregion

        /// <summary>
        /// Ticks, thumb and CurrentValue are initialized on Loaded because the change overrides do
        /// not run while the properties still hold their default values.
        /// </summary>
        public DynamicScaleSlider()
        {
            this.Loaded += this.OnLoaded;
        }

        #region Slider Commands

        /// <summary> Provides a command to decrease the Value of a Slider by its SmallChange property value.  </summary>
        [ReadOnly(true), Browsable(false)]
        public static ICommand DecreaseSmall { get; private set; }
        /// <summary>Provides a command to increase the Value of a Slider by its SmallChange property value.</summary>
        [ReadOnly(true), Browsable(false)]
        public static ICommand IncreaseSmall { get; private set; }
        /// <summary>
        ///   Provides a command to decrease the Value of a Slider by its LargeChange property value.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public static ICommand DecreaseLarge { get; private set; }

        /// <summary>Provides a command to increase the Value of a Slider by its LargeChange property value.</summary>
        [ReadOnly(true), Browsable(false)]
        public static ICommand IncreaseLarge { get; private set; }

        /// <summary>Provides a command to set the Slider.Value property to its minimum.</summary>
        [ReadOnly(true), Browsable(false)]
        public static ICommand MinimizeValue { get; private set; }

        /// <summary>Provides a command to set the Value property to its maximum.</summary>
        [ReadOnly(true), Browsable(false)]
        public static ICommand MaximizeValue { get; private set; }

        #endregion

        #region Properties

        [Category("Common")]
        public string ThumbNumberStringFormat
        {
            get { return (string)GetValue(ThumbNumberStringFormatProperty); }

            set { SetValue(ThumbNumberStringFormatProperty, value); }
        }
        [Category("Common")]
        public string NumberStringFormat
        {
            get => (string)GetValue(NumberStringFormatProperty);

            set => SetValue(NumberStringFormatProperty, value);
        }

        /// <summary>
        ///   Gets or sets a value that indicates whether the displayed numbers are rounded. If it is null then no rounding is performed, otherwise the number value specifies how many decimal places the value is rounded to.
        /// </summary>
        [Category("Common"), Description("The number of fractional digits in the displayed numbers or null to use no rounding.")]
        public int? ValueRounding
        {
            get { return (int?)GetValue(ValueRoundingProperty); }

            set { SetValue(ValueRoundingProperty, value); }
        }

        /// <summary>
        ///   Gets or sets a value that indicates whether the increment and decrement buttons of this DynamicScaleSlider are visible.
        /// </summary>
        [Category("Common"), Description("Indicates whether increment and decrement buttons are visible.")]
        public bool ButtonsVisible
        {
            get => (bool)GetValue(ButtonsVisibleProperty);

            set => SetValue(ButtonsVisibleProperty, value);
        }

        [Description("The amount of time in milliseconds that a RepeatButton waits, while it is pressed, before a command to move the Thumb executes.")]
        public int Delay
        {
            get { return (int)GetValue(DelayProperty); }
            set { SetValue(DelayProperty, value); }
        }

        [Description("The amount of time in milliseconds between increase or decrease commands when a user clicks the RepeatButton of a Slider.")]
        public int Interval
        {
            get { return (int)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        /// <summary>
        ///   Gets the current thumb position.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public double CurrentThumbPosition
        {
            // Holds an offset, not a value. ResetThumb sets it to 1 at Maximum and -1 at Minimum,
            // drags add to it, and small steps set it from ValueToOffset.
            get { return (double)GetValue(CurrentThumbPositionProperty); }

            private set { SetValue(CurrentThumbPositionPropertyKey, value); }
        }

        /// <summary>
        ///   Gets the current value
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public double CurrentValue
        {
            // Holds the uncommitted value during a drag or while a stepper button is held. Every
            // commit sets it back to Value.
            get => (double)GetValue(CurrentValueProperty);

            private set => SetValue(CurrentValuePropertyKey, value);
        }

        /// <summary>
        ///   Gets the negative tick position.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public double NegativeTick
        {
            // Like ZeroTick and PositiveTick, this holds a value rather than an offset: the
            // rounded, clamped result of CoercedFunction at its offset.
            get => (double)GetValue(NegativeTickProperty);

            private set => SetValue(NegativeTickPropertyKey, value);
        }

        /// <summary>
        ///   Gets the zero tick position.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public double ZeroTick
        {
            get => (double)GetValue(ZeroTickProperty);

            private set => SetValue(ZeroTickPropertyKey, value);
        }

        /// <summary>
        ///   Gets the positive tick position.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public double PositiveTick
        {
            get => (double)GetValue(PositiveTickProperty);

            private set => SetValue(PositiveTickPropertyKey, value);
        }

        #endregion

        #region Overrides of FrameworkElement

        /// <summary>
        /// Can run more than once. Watchers on the previous template's buttons are released first
        /// so they stop feeding press changes into this control.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Unsubscribe from the button pressed changed events.
            this.UnsubscribeFromButtonPressedChanged();

            base.OnApplyTemplate();

            // This is a hard cast: a PART_Track of another type throws InvalidCastException, while
            // a missing part gives null.
            this.track = (Track)this.GetTemplateChild(PartTrack);

            // Get the small increment and decrement buttons
            var incrementButton = this.GetTemplateChild(PartStepperIncrementButton) as RepeatButton;
            var decrementButton = this.GetTemplateChild(PartStepperDecrementButton) as RepeatButton;
            // Subscribe to press changed events.
            this.SubscribeToButtonPressedChanged(incrementButton, decrementButton);
        }

        #endregion

        #region Overrides of RangeBase

        /// <summary>
        /// Each commit restarts the relative scale: the thumb goes back to its rest offset, the
        /// ticks are recomputed around the new Value, and CurrentValue drops any uncommitted
        /// change.
        /// </summary>
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            this.ResetThumb();
            this.UpdateTicks();
            this.CurrentValue = this.Value;
        }
        /// <summary>
        /// Minimum and Maximum bound every computed value and are passed to the formula, so a
        /// change to either gets the same reset as a commit.
        /// </summary>
        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);
            this.ResetThumb();
            this.UpdateTicks();
            this.CurrentValue = this.Value;
        }
        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);
            this.ResetThumb();
            this.UpdateTicks();
            this.CurrentValue = this.Value;
        }

        /// <summary>
        ///   Validates the value of the <see cref="DynamicScaleSlider.ValueRounding"/> dependency property.
        /// </summary>
        /// <param name="value">The value to be validated.</param>
        /// <returns>Returns true if the <paramref name="value"/> is valid, otherwise returns false.</returns>
        private static bool ValidateValueRounding(object value)
        {
            var x = (int?)value;
            const int maxDecimalPlaces = 15; // largest precision possible with a double
            // Example: null and 2 pass, while -1 and 16 fail. The range 0 to 15 is also what
            // Math.Round accepts for its digits argument, so the cast in CoercedFunction cannot be
            // out of range.
            return x.HasValue ?  x >= 0 && x <= maxDecimalPlaces : true;
        }

        #endregion

        #region Event handlers

        #region Command handlers

        /// <summary>
        ///   The command handler for the Maximum Value command.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private static void OnMaximizeValueExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Class command handlers are static, and the sender is the slider the command reached.
            // The cast forwards to the instance method of the same name; this pattern repeats for
            // every command and thumb handler below.
            var vs = (DynamicScaleSlider)sender;
            vs.OnMaximizeValueExecuted(e);
        }

        /// <summary>
        ///   The command handler for the Minimum Value command.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private static void OnMinimizeValueExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var vs = (DynamicScaleSlider)sender;
            vs.OnMinimizeValueExecuted(e);
        }

        /// <summary>
        ///   The command handler for the IncreaseSmall command.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private static void OnIncreaseSmallExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var vs = (DynamicScaleSlider)sender;
            vs.OnIncreaseSmallExecuted(e);
        }

        /// <summary>
        ///   The command handler for the DecreaseSmall command.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private static void OnDecreaseSmallExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var vs = (DynamicScaleSlider)sender;
            vs.OnDecreaseSmallExecuted(e);
        }

        /// <summary>
        ///   The command handler for the IncreaseLarge command.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private static void OnIncreaseLargeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var vs = (DynamicScaleSlider)sender;
            vs.OnIncreaseLargeExecuted(e);
        }

        /// <summary>
        ///   The command handler for the DecreaseLarge command.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private static void OnDecreaseLargeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var vs = (DynamicScaleSlider)sender;
            vs.OnDecreaseLargeExecuted(e);
        }

        #endregion Command handlers

        #region Dependency Property event handlers.

        /// <summary>
        ///   Common event for the dragging of the thumb
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private static void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            var vs = (DynamicScaleSlider)sender;
            vs.OnThumbDragDelta(e);
        }

        /// <summary>
        ///   Common event for the end of the dragging of the thumb
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private static void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            var vs = (DynamicScaleSlider)sender;
            vs.OnThumbDragCompleted(e);
        }

        #endregion Dependency Property event handlers.

        #endregion Event handlers

        /// <summary>
        /// Maps the system repeat speed to a RepeatButton interval in milliseconds: 400 at speed 0
        /// down to 33 at speed 31, with out-of-range speeds treated as 31. Example: speed 15 gives
        /// 16 * 367 / 31 = 189 in integer division, plus 33, so 222 ms.
        /// </summary>
        private static int GetKeyboardSpeed()
        {
            int speed = SystemParameters.KeyboardSpeed;
            if (speed < 0 || speed > 31)
            {
                speed = 31; // Set to maximum speed
            }

            // KeyboardSpeed goes from 0 (long interval) to 31 (short interval).
            return (31 - speed) * 367 / 31 + 33;
        }
        /// <summary>
        /// Maps the system delay setting 0 to 3 to 250, 500, 750 or 1000 ms. Any other setting is
        /// treated as 0 and gives 250.
        /// </summary>
        private static int GetKeyboardDelay()
        {
            int delay = SystemParameters.KeyboardDelay;
            if (delay < 0 || delay > 3)
            {
                delay = 0; // Set to minimum delay
            }
            return (delay + 1) * 250;
        }

        /// <summary>
        /// Either button may be null, in which case its watcher field becomes null.
        /// </summary>
        private void SubscribeToButtonPressedChanged(RepeatButton smallIncrementButton, RepeatButton smallDecrementButton)
        {
            this.stepperIncrementButtonPressedWatcher = this.SubscribeToButtonPressedChanged(smallIncrementButton);
            this.stepperDecrementButtonPressedWatcher = this.SubscribeToButtonPressedChanged(smallDecrementButton);
        }
        private DependencyPropertyWatcher<bool> SubscribeToButtonPressedChanged(RepeatButton button)
        {
            if (button == null) return null;

            // OnStepperButtonPressedChanged handles this watcher's ValueChanged and reads the new
            // IsPressed state from e.NewValue.
            var watcher = new DependencyPropertyWatcher<bool>(button, System.Windows.Controls.Primitives.ButtonBase.IsPressedProperty);
            watcher.ValueChanged += this.OnStepperButtonPressedChanged;
            return watcher;
        }
        private void UnsubscribeFromButtonPressedChanged()
        {
            this.UnsubscribeFromButtonPressedChanged(ref this.stepperDecrementButtonPressedWatcher);
            this.UnsubscribeFromButtonPressedChanged(ref this.stepperIncrementButtonPressedWatcher);
        }
        /// <summary>
        /// Takes the field by ref so it can be set to null after the handler is detached. A field
        /// that is already null is skipped, so repeated calls do nothing more.
        /// </summary>
        private void UnsubscribeFromButtonPressedChanged(ref DependencyPropertyWatcher<bool> watcher)
        {
            if (watcher != null)
            {
                watcher.ValueChanged -= this.OnStepperButtonPressedChanged;
                watcher.StopWatching();
                watcher = null;
            }
        }
        /// <summary>
        /// A press sets the flag. A release commits only if a press was recorded, so a second
        /// release notification, for example from the other button, changes nothing. The commit
        /// runs OnValueChanged, which resets the thumb and the ticks.
        /// </summary>
        private void OnStepperButtonPressedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            const bool pressedValue = true;
            if (pressedValue.Equals(e.NewValue))
            {
                isStepperButtonPressed = true;
            }
            else if (false.Equals(e.NewValue) && isStepperButtonPressed)
            {
                // Set the final coerced value to the base value to avoid glitches in the stepper buttons.
                Value = CurrentValue;
                isStepperButtonPressed = false;
            }
        }

        /// <summary>
        /// CurrentValue is set directly so it is correct even when Value already equals Maximum,
        /// because then no change notification fires. The same holds for the Minimum command.
        /// </summary>
        private void OnMaximizeValueExecuted(ExecutedRoutedEventArgs e)
        {
            CurrentValue = this.Maximum;
            this.Value = CurrentValue;
        }
        private void OnMinimizeValueExecuted(ExecutedRoutedEventArgs e)
        {
            CurrentValue = this.Minimum;
            this.Value = CurrentValue;
        }
        /// <summary>
        /// Steps from CurrentValue, not Value, so steps taken while a stepper button is held
        /// accumulate. Example: with Value 10, SmallChange 1 and Maximum 12, three steps give 11,
        /// 12 and 12, while Value stays 10 until release. The thumb offset is recomputed from the
        /// uncommitted value measured against the committed one.
        /// </summary>
        private void OnIncreaseSmallExecuted(ExecutedRoutedEventArgs e)
        {
            CurrentValue = this.Coerce(CurrentValue + this.SmallChange, this.Minimum, this.Maximum);
            CurrentThumbPosition = DynamicScaleSliderFormula.ValueToOffset(CurrentValue, this.Value, this.SmallChange, this.Minimum, this.Maximum);
            if (!isStepperButtonPressed)
            {
                // Only commit the change if we are not executing from a stepper button.
                // Otherwise, that is taken care of when the button is released.
                // This is necessary to avoid glitches in the positions of the stepper buttons.
                this.Value = CurrentValue;
            }
        }
        /// <summary>
        /// Mirrors OnIncreaseSmallExecuted, stepping down and clamping at Minimum.
        /// </summary>
        private void OnDecreaseSmallExecuted(ExecutedRoutedEventArgs e)
        {
            CurrentValue = this.Coerce(CurrentValue - this.SmallChange, this.Minimum, this.Maximum);
            CurrentThumbPosition = DynamicScaleSliderFormula.ValueToOffset(CurrentValue, this.Value, this.SmallChange, this.Minimum, this.Maximum);
            if (!isStepperButtonPressed)
            {
                // Only commit the change if we are not executing from a stepper button.
                // Otherwise, that is taken care of when the button is released.
                // This is necessary to avoid glitches in the positions of the stepper buttons.
                this.Value = CurrentValue;
            }
        }
        /// <summary>
        /// Large steps start from the committed Value and commit at once, dropping any uncommitted
        /// small steps. Example: with Value 10, CurrentValue 12, LargeChange 5 and Maximum 14, the
        /// result is 15 clamped to 14.
        /// </summary>
        private void OnIncreaseLargeExecuted(ExecutedRoutedEventArgs e)
        {
            this.CurrentValue = this.Coerce(this.Value + this.LargeChange, this.Minimum, this.Maximum);
            this.Value = CurrentValue;
        }
        private void OnDecreaseLargeExecuted(ExecutedRoutedEventArgs e)
        {
            this.CurrentValue = this.Coerce(this.Value - this.LargeChange, this.Minimum, this.Maximum);
            this.Value = CurrentValue;
        }

        /// <summary>
        /// Ticks come first here, while the change overrides reset the thumb first; neither step
        /// reads the other's result, so the order does not matter.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.UpdateTicks();
            this.ResetThumb();
            this.CurrentValue = this.Value;
        }
        /// <summary>
        /// Converts the pixel movement into track units and adds it to the running offset, so the
        /// offset accumulates across the drag. The value derived from it is rounded and clamped,
        /// but the offset itself is not bounded here. Drags of any other Thumb are ignored.
        /// </summary>
        private void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            var thumb = e.OriginalSource as Thumb;
            if (this.track != null && thumb == this.track.Thumb)
            {
                double newThumbPosition = this.CurrentThumbPosition + this.track.ValueFromDistance(e.HorizontalChange, e.VerticalChange);
                this.CurrentThumbPosition = newThumbPosition;
                this.CurrentValue = this.Coerce(this.CoercedFunction(newThumbPosition), this.Minimum, this.Maximum);
            }
        }
        /// <summary>
        /// Commits the value the drag reached. The commit runs OnValueChanged, which resets the
        /// thumb offset for the next drag.
        /// </summary>
        private void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
            this.Value = this.CurrentValue;
        }

        /// <summary>
        ///   Resets the thumb to its default position.
        /// </summary>
        private void ResetThumb()
        {
            // At either limit the thumb is pinned to the matching end offset, 1 or -1. Otherwise
            // clearing the local value lets a lower-precedence source, such as a style or the
            // default of 0, supply the position. The comparisons need exact equality.
            if (this.Value == this.Maximum)
                this.CurrentThumbPosition = 1;
            else if (this.Value == this.Minimum)
                this.CurrentThumbPosition = -1;
            else // Clear the value to bind it to the view model again
                ClearValue(CurrentThumbPositionPropertyKey);
        }
        /// <summary>
        ///   Coerced function for cast offset position to value.
        /// </summary>
        /// <param name="offset"> The offset. </param>
        /// <returns>
        ///   The cast value.
        /// </returns>
        private double CoercedFunction(double offset)
        {
            // The mapping receives the committed Value along with SmallChange and the limits, so
            // it is recomputed against the latest commit each time.
            double coercedFunction = DynamicScaleSliderFormula.OffsetToValue(offset, this.Value, this.SmallChange, this.Minimum, this.Maximum);

            // Rounding comes before clamping, so a limit with more decimals than ValueRounding is
            // still reached exactly. Example: with Maximum 1.005 and 2 digits, 1.0049 rounds to
            // 1.0 and stays, while 1.2 rounds to 1.2 and clamps to 1.005.
            if (ValueRounding != null)
                coercedFunction = Math.Round(coercedFunction, (int)ValueRounding);
            
            return Coerce(coercedFunction, this.Minimum, this.Maximum);
        }
        /// <summary>
        /// Min is tested first, so if min exceeds max the result is min. A NaN value comes back
        /// unchanged because both comparisons are false.
        /// </summary>
        private double Coerce(double value, double min, double max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        /// <summary>
        /// The ticks mark the values at offsets -0.5, 0 and +0.5 under the current Value, range and
        /// rounding. Because they are clamped, a tick equals Minimum or Maximum when its offset
        /// maps past that limit.
        /// </summary>
        private void UpdateTicks()
        {
            this.NegativeTick = CoercedFunction(-0.5);
            this.ZeroTick = CoercedFunction(0);
            this.PositiveTick = CoercedFunction(+0.5);
        }
    }
}
