/*
 * A slider that separates the position shown during interaction from the committed Value. Stepper
 * buttons, page clicks and thumb drags move CurrentValue, clamped to Minimum and Maximum. Value is
 * written only when an action finishes, rounded to ValueRounding digits when that is set.
 * OnApplyTemplate finds the track and two stepper RepeatButtons by part name and watches their
 * IsPressed, so a held stepper keeps moving CurrentValue and commits once on release.
 * OnValueChanged copies each new Value back into CurrentValue, so outside changes and rounded
 * commits both show.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using Basler.Pylon.Controls.WPF.Common;

namespace Basler.Pylon.Controls.WPF.Primitives
{
	[DesignTimeVisible(false)]
	public class LinearScaleSlider : Slider
	{
		/// <summary>
		/// CurrentValue leads Value during a drag or while a stepper is held.
		/// </summary>
		public double CurrentValue
		{
			get
			{
				return (double)GetValue(CurrentValueProperty);
			}
			set
			{
				SetValue(CurrentValueProperty, value);
			}
		}

		[Category("Common")]
		[Description("The number of fractional digits in the displayed numbers or null to use no rounding.")]
		public int? ValueRounding
		{
			get
			{
				return (int?)GetValue(ValueRoundingProperty);
			}
			set
			{
				SetValue(ValueRoundingProperty, value);
			}
		}

		[Category("Common")]
		public string NumberStringFormat
		{
			get
			{
				return (string)GetValue(NumberStringFormatProperty);
			}
			set
			{
				SetValue(NumberStringFormatProperty, value);
			}
		}

		public static readonly DependencyProperty CurrentValueProperty =
			DependencyProperty.Register("CurrentValue",
				typeof(double),
				typeof(LinearScaleSlider),
				new PropertyMetadata(0.0));

		public static readonly DependencyProperty ValueRoundingProperty =
			DependencyProperty.Register("ValueRounding",
				typeof(int?),
				typeof(LinearScaleSlider),
				new FrameworkPropertyMetadata(null),
				ValidateValueRounding);

		public static readonly DependencyProperty NumberStringFormatProperty =
			DependencyProperty.Register("NumberStringFormat",
				typeof(string),
				typeof(LinearScaleSlider),
				new PropertyMetadata(null));

		static LinearScaleSlider()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LinearScaleSlider), new FrameworkPropertyMetadata(typeof(LinearScaleSlider)));
		}

		private static bool ValidateValueRounding(object value)
		{
			// Null disables rounding; other values must lie from 0 to 15, the digit range
			// Math.Round accepts. With 2, a position of 3.14159 commits as 3.14.
			int? v = (int?)value;

			if (v == null)
				return true;

			return (v >= 0 && v <= 15);
		}

		public override void OnApplyTemplate()
		{
			// A template can be applied more than once; watchers on the old buttons are dropped
			// first so they stop changing the pressed flag.
			this.UnsubscribeFromButtonPressedChanged();

			base.OnApplyTemplate();

			// This is null when the template has no PART_Track; OnThumbDragDelta then ignores
			// drags.
			this.track = (Track)GetTemplateChild(PartTrack);

			this.CurrentValue = this.Value;
			var incrementButton = this.GetTemplateChild(PartStepperIncrementButton) as RepeatButton;
			var decrementButton = this.GetTemplateChild(PartStepperDecrementButton) as RepeatButton;
			// Either button may be missing from the template; its watcher then stays null.
			this.SubscribeToButtonPressedChanged(incrementButton, decrementButton);
		}

		protected override void OnValueChanged(double oldValue, double newValue)
		{
			base.OnValueChanged(oldValue, newValue);
			this.CurrentValue = newValue;
		}

		protected override void OnDecreaseLarge()
		{
			// Large steps start from the committed Value and commit at once, with no pressed-state
			// check.
			this.CurrentValue = Coerce(this.Value - this.LargeChange, this.Minimum, this.Maximum);

			if (this.ValueRounding != null)
				this.Value = Math.Round(CurrentValue, this.ValueRounding.Value);
			else
				this.Value = CurrentValue;
		}

		protected override void OnIncreaseLarge()
		{
			this.CurrentValue = Coerce(this.Value + this.LargeChange, this.Minimum, this.Maximum);

			if (this.ValueRounding != null)
				this.Value = Math.Round(CurrentValue, this.ValueRounding.Value);
			else
				this.Value = CurrentValue;
		}

		protected override void OnDecreaseSmall()
		{
			// Small steps start from CurrentValue so repeated ticks of a held stepper accumulate.
			// With SmallChange 1, three ticks from 5 bring CurrentValue to 2 while Value stays 5
			// until release.
			this.CurrentValue = Coerce(this.CurrentValue - this.SmallChange, this.Minimum, this.Maximum);
			// While a stepper is held, the commit waits for OnStepperButtonPressedChanged; a small
			// step with no stepper held commits immediately.
			if (!this.isStepperButtonPressed)
			{
				if (this.ValueRounding != null)
					this.Value = Math.Round(CurrentValue, this.ValueRounding.Value);
				else
					this.Value = CurrentValue;
			}
		}

		protected override void OnIncreaseSmall()
		{
			this.CurrentValue = Coerce(this.CurrentValue + this.SmallChange, this.Minimum, this.Maximum);
			if (!this.isStepperButtonPressed)
			{
				if (this.ValueRounding != null)
					this.Value = Math.Round(CurrentValue, this.ValueRounding.Value);
				else
					this.Value = CurrentValue;
			}
		}

		protected override void OnThumbDragDelta(DragDeltaEventArgs e)
		{
			// base.OnThumbDragDelta is not called, so Value does not follow the thumb.
			// CurrentValue instead accumulates the drag distance converted by the track, clamped
			// to the range.
			var orig = e.OriginalSource as Thumb;
			if (this.track != null && orig == this.track.Thumb)
			{
				// Value is not yet raised because the user-interaction is on-going
				double v = this.CurrentValue + this.track.ValueFromDistance(e.HorizontalChange, e.VerticalChange);
				this.CurrentValue = Coerce(v, this.Minimum, this.Maximum);
			}
		}

		protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
		{
			// When the drag ends, the accumulated position becomes Value.
			if (this.ValueRounding != null)
				this.Value = Math.Round(CurrentValue, this.ValueRounding.Value);
			else
				this.Value = CurrentValue;
		}

		private void SubscribeToButtonPressedChanged(RepeatButton smallIncrementButton, RepeatButton smallDecrementButton)
		{
			this.stepperIncrementButtonPressedWatcher = SubscribeToButtonPressedChanged(smallIncrementButton);
			this.stepperDecrementButtonPressedWatcher = SubscribeToButtonPressedChanged(smallDecrementButton);
		}

		private DependencyPropertyWatcher<bool> SubscribeToButtonPressedChanged(RepeatButton button)
		{
			if (button == null)
			{
				return null;
			}
			var watcher = new DependencyPropertyWatcher<bool>(button, ButtonBase.IsPressedProperty);
			watcher.ValueChanged += OnStepperButtonPressedChanged;
			return watcher;
		}

		private void UnsubscribeFromButtonPressedChanged()
		{
			UnsubscribeFromButtonPressedChanged(ref this.stepperDecrementButtonPressedWatcher);
			UnsubscribeFromButtonPressedChanged(ref this.stepperIncrementButtonPressedWatcher);
		}

		private void UnsubscribeFromButtonPressedChanged(ref DependencyPropertyWatcher<bool> watcher)
		{
			if (watcher != null)
			{
				watcher.ValueChanged -= OnStepperButtonPressedChanged;
				watcher.StopWatching();
				watcher = null;
			}
		}

		private void OnStepperButtonPressedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Commits only on a change to false after a recorded press, so a release with no press
			// seen here changes nothing.
			if (true.Equals(e.NewValue))
			{
				this.isStepperButtonPressed = true;
			}
			else if (false.Equals(e.NewValue) && this.isStepperButtonPressed)
			{
				this.isStepperButtonPressed = false;
				if (this.ValueRounding != null)
					this.Value = Math.Round(CurrentValue, this.ValueRounding.Value);
				else
					this.Value = CurrentValue;
			}
		}

		private double Coerce(double value, double min, double max)
		{
			// Clamps to the range: with 0 to 10, 12 becomes 10 and -3 becomes 0.
			if (value < min)
			{
				return min;
			}
			if (value > max)
			{
				return max;
			}
			return value;
		}

		/// <summary>
		/// OnApplyTemplate looks up these part names; a custom template must use them for dragging
		/// and the steppers to work.
		/// </summary>
		public const string PartTrack = "PART_Track";
		public const string PartStepperIncrementButton = "PART_StepperIncrementButton";
		public const string PartStepperDecrementButton = "PART_StepperDecrementButton";

		private Track track;
		private bool isStepperButtonPressed;
		private DependencyPropertyWatcher<bool> stepperIncrementButtonPressedWatcher;
		private DependencyPropertyWatcher<bool> stepperDecrementButtonPressedWatcher;
	}
}
