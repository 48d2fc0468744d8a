/*
 * Draws a vertical, labelled tick scale into the template's PART_TickContainer canvas. Template
 * application, initialization and changes to TickFrequency, VerticalOffset, SliderHeight, Value or
 * TickNumber call UpdateTicks, which clears the canvas and rebuilds each DynamicTick; other
 * properties such as Minimum, Maximum and the brushes take effect at the next rebuild. Ticks run
 * from Minimum in TickFrequency steps, measured upward from the bottom of SliderHeight; a step
 * equal to Value gets value-tick styling, and if none does, an extra value tick is placed at
 * Value's proportional height.
 */
namespace Basler.Pylon.Controls.WPF.Primitives
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using Basler.Pylon.Controls.Common.Helpers;
	using Basler.Pylon.Controls.WPF.Common;

	/// <summary>
	/// TickBar draws ticks and label.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public class DynamicTickBar : Control
	{
		/// <summary>
		/// Decimal places for tick labels: passed to NumberPrefixFormatter for ordinary ticks and
		/// used as the F-format precision for the value tick when SliderType is Float.
		/// </summary>
		public static readonly DependencyProperty DisplayPrecisionProperty = DependencyProperty.Register(
			"DisplayPrecision",
			typeof(int),
			typeof(DynamicTickBar),
			new PropertyMetadata(0));

		public static readonly DependencyProperty RightOffsetProperty = DependencyProperty.Register(
			"RightOffset",
			typeof(double),
			typeof(DynamicTickBar),
			new PropertyMetadata(0.0));

		/// <summary>
		/// Dash length for ordinary ticks; the tick equal to Value uses ValueTickDashLength
		/// instead.
		/// </summary>
		public static readonly DependencyProperty DashLengthProperty = DependencyProperty.Register(
			"DashLength",
			typeof(double),
			typeof(DynamicTickBar),
			new PropertyMetadata(0.0));

		public static readonly DependencyProperty ValueTickDashLengthProperty = DependencyProperty.Register(
			"ValueTickDashLength",
			typeof(double),
			typeof(DynamicTickBar),
			new PropertyMetadata(0.0));

		public static readonly DependencyProperty DashBrushProperty = DependencyProperty.Register(
			"DashBrush",
			typeof(Brush),
			typeof(DynamicTickBar),
			new PropertyMetadata(Brushes.Black));

		public static readonly DependencyProperty ValueTickDashBrushProperty = DependencyProperty.Register(
			"ValueTickDashBrush",
			typeof(Brush),
			typeof(DynamicTickBar),
			new PropertyMetadata(Brushes.Black));	

		public static readonly DependencyProperty TickBrushProperty = DependencyProperty.Register(
			"TickBrush",
			typeof(Brush),
			typeof(DynamicTickBar),
			new PropertyMetadata(Brushes.White));

		public static readonly DependencyProperty ValueTickBrushProperty = DependencyProperty.Register(
			"ValueTickBrush",
			typeof(Brush),
			typeof(DynamicTickBar),
			new PropertyMetadata(null));

		/// <summary>
		/// Maximum and Minimum define the range mapped onto SliderHeight; their difference is a
		/// divisor in UpdateTicks, so Maximum must exceed Minimum for tick positions to be
		/// computed.
		/// </summary>
		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
			"Maximum",
			typeof(double),
			typeof(DynamicTickBar),
			new PropertyMetadata(0.0));

		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
			"Minimum",
			typeof(double),
			typeof(DynamicTickBar),
			new PropertyMetadata(0.0));

		public static readonly DependencyProperty CurrentValueProperty = DependencyProperty.Register(
			"CurrentValue",
			typeof(double),
			typeof(DynamicTickBar),
			new PropertyMetadata(0.0));

		/// <summary>
		/// Step between tick values. UpdateTicks divides by it, so it must be positive for a tick
		/// layout.
		/// </summary>
		public static readonly DependencyProperty TickFrequencyProperty = DependencyProperty.Register(
			"TickFrequency", 
			typeof(double), 
			typeof(DynamicTickBar),
			new PropertyMetadata(0.0, OnTickFrequencyChanged));
		 
		/// <summary>
		/// Pixels by which every tick is shifted upward from its computed position.
		/// </summary>
		public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register(
			"VerticalOffset", 
			typeof(double), 
			typeof(DynamicTickBar),
			new PropertyMetadata(0.0, OnVerticalOffsetChanged));

		 
		/// <summary>
		/// Pixel height onto which the Minimum-to-Maximum range is mapped; Minimum sits at this
		/// height, measured down from the canvas top.
		/// </summary>
		public static readonly DependencyProperty SliderHeightProperty = DependencyProperty.Register(
			"SliderHeight", 
			typeof(double), 
			typeof(DynamicTickBar),
			new PropertyMetadata(0.0, OnSliderHeightChanged));

		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
			"Value",
			typeof(double),
			typeof(DynamicTickBar),
			new PropertyMetadata(0.0, OnValueChanged));

		public static readonly DependencyProperty TickTextForegroundProperty = DependencyProperty.Register(
			"TickTextForeground", 
			typeof(Brush), 
			typeof(DynamicTickBar),
			new PropertyMetadata(Brushes.Black));

		public static readonly DependencyProperty ValueTickTextForegroundProperty = DependencyProperty.Register(
			"ValueTickTextForeground", 
			typeof(Brush), 
			typeof(DynamicTickBar),
			new PropertyMetadata(Brushes.Black));

		/// <summary>
		/// Float formats the value tick with DisplayPrecision decimals; any other type rounds it to
		/// a whole number with the "0" format.
		/// </summary>
		public static readonly DependencyProperty SliderTypeProperty = DependencyProperty.Register(
			"SliderType",
			typeof(SliderType),
			typeof(DynamicTickBar),
			new PropertyMetadata(SliderType.Integer));

		public static readonly DependencyProperty TickNumberProperty = DependencyProperty.Register(
			"TickNumber",
			typeof(int),
			typeof(DynamicTickBar),
			new PropertyMetadata(0, OnTickNumberChanged));

		private Canvas tickContainer;

		static DynamicTickBar()
		{
			// Makes WPF look up the default style keyed by this type.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DynamicTickBar), new FrameworkPropertyMetadata(typeof(DynamicTickBar)));
		}

		/// <summary>
		/// Gets or sets the displayed precision of the tick bar.
		/// </summary>
		public int DisplayPrecision
		{
			get { return (int)this.GetValue(DisplayPrecisionProperty); }
			set { this.SetValue(DisplayPrecisionProperty, value); }
		}

		public SliderType SliderType
		{
			get { return (SliderType)this.GetValue(SliderTypeProperty); }
			set { this.SetValue(SliderTypeProperty, value); }
		}

		public double RightOffset
		{
			get { return (double)this.GetValue(RightOffsetProperty); }
			set { this.SetValue(RightOffsetProperty, value); }
		}

		public double DashLength
		{
			get { return (double)this.GetValue(DashLengthProperty); }
			set { this.SetValue(DashLengthProperty, value);	}
		}

		public double ValueTickDashLength
		{
			get { return (double)this.GetValue(ValueTickDashLengthProperty); }
			set { this.SetValue(ValueTickDashLengthProperty, value); }
		}

		public Brush DashBrush
		{
			get { return (Brush)this.GetValue(DashBrushProperty); }
			set { this.SetValue(DashBrushProperty, value); }
		}

		public Brush ValueTickDashBrush
		{
			get { return (Brush)this.GetValue(ValueTickDashBrushProperty); }
			set { this.SetValue(ValueTickDashBrushProperty, value); }
		}

		public Brush TickBrush
		{
			get { return (Brush)this.GetValue(TickBrushProperty); }
			set { this.SetValue(TickBrushProperty, value); }
		}

		public Brush ValueTickBrush
		{
			get { return (Brush)this.GetValue(ValueTickBrushProperty); }
			set { this.SetValue(ValueTickBrushProperty, value); }
		}

		public double Maximum
		{
			get { return (double)this.GetValue(MaximumProperty); }
			set { this.SetValue(MaximumProperty, value); }
		}

		public double Minimum
		{
			get { return (double)this.GetValue(MinimumProperty); }
			set { this.SetValue(MinimumProperty, value); }
		}
		
		public double CurrentValue
		{
			get { return (double)this.GetValue(CurrentValueProperty); }
			set { this.SetValue(CurrentValueProperty, value); }
		}

		public double TickFrequency
		{
			get { return (double)this.GetValue(TickFrequencyProperty); }
			set 
			{ 
				this.SetValue(TickFrequencyProperty, value); 
			}
		}

		public int TickNumber
		{
			get { return (int)this.GetValue(TickNumberProperty); }
			set { this.SetValue(TickNumberProperty, value); }
		}

		/// <summary>
		/// Resolves PART_TickContainer from the applied template on first access and caches it;
		/// returns null while no template is set or the part is not a Canvas, which makes
		/// UpdateTicks do nothing.
		/// </summary>
		public Canvas TickContainer
		{
			get
			{
				if (this.tickContainer == null && this.Template != null)
				{
					this.tickContainer = this.Template.FindName("PART_TickContainer", this) as Canvas;
				}

				return this.tickContainer;
			}
		}

		public double VerticalOffset
		{
			get { return (double)this.GetValue(VerticalOffsetProperty); }
			set { this.SetValue(VerticalOffsetProperty, value); }
		}

		public double SliderHeight
		{
			get { return (double)this.GetValue(SliderHeightProperty); }
			set { this.SetValue(SliderHeightProperty, value); }
		}

		public double Value
		{
			get { return (double)this.GetValue(ValueProperty); }
			set { this.SetValue(ValueProperty, value); }
		}

		public Brush TickTextForeground
		{
			get { return (Brush)this.GetValue(TickTextForegroundProperty); }
			set { this.SetValue(TickTextForegroundProperty, value); }
		}

		public Brush ValueTickTextForeground
		{
			get { return (Brush)this.GetValue(ValueTickTextForegroundProperty); }
			set { this.SetValue(ValueTickTextForegroundProperty, value); }
		}

		/// <summary>
		/// Redraws once the template exists, since earlier calls found no container and returned.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			this.UpdateTicks(this);
		}

		/// <summary>
		/// May run before a template is applied, in which case TickContainer is null and
		/// UpdateTicks returns at once.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			this.UpdateTicks(this);
		}

		private static void OnTickFrequencyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			UpdateTicks(d);
		}

		private static void UpdateTicks(DependencyObject sender)
		{
			DynamicTickBar tickBar = sender as DynamicTickBar;
			if (tickBar != null)
			{
				tickBar.UpdateTicks(tickBar);
			}
		}
		 
		private static void OnVerticalOffsetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			UpdateTicks(sender);
		}
		 
		private static void OnSliderHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			UpdateTicks(sender);
		}

		private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			UpdateTicks(sender); 
		}

		private static void OnTickNumberChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			UpdateTicks(sender); 
		}

		/// <summary>
		/// Every shown caller passes this instance, so tickBar and this are the same control here.
		/// </summary>
		private void UpdateTicks(DynamicTickBar tickBar)
		{
			Canvas element = tickBar.TickContainer;

			if (element == null)
			{
				return;
			}

			// Removing all children first keeps ticks from earlier layouts from piling up, since
			// each call builds the full set anew.
			element.Children.Clear();

			double sliderHeight = this.SliderHeight;
			double step = this.TickFrequency;

			Size desiredSize = new Size(this.ActualWidth, sliderHeight);
			// One step per TickFrequency from Minimum plus one past Maximum, dropped when the
			// range divides evenly. For Minimum 0, Maximum 10, step 3: (int)3.33 + 2 = 5 steps (0,
			// 3, 6, 9, 12, the last clamped to 10); with step 2: 5 + 2 − 1 = 6 steps.
			int numberOfSteps = (int)((this.Maximum - this.Minimum) / step) + 2;
			if ((this.Maximum - this.Minimum) % this.TickFrequency == 0)
			{
				numberOfSteps--;
			}

			// Pixels per step: SliderHeight 200, step 2 and range 10 give 40.
			double verticalDistance = desiredSize.Height * step / (this.Maximum - this.Minimum);

			// Experimental value
			int tickMarkHeight = 8;

			// Set when a drawn step equals Value, so the extra value tick after the loop is
			// skipped.
			bool currentValueTickAlreadyDrawn = false;

			for (int index = 0; index < numberOfSteps; ++index)
			{
				double stepValue = this.Minimum + step * index;

				// Canvas Top grows downward, so positions are subtracted from SliderHeight; a step
				// past Maximum is put at the full height. With SliderHeight 200, VerticalOffset 0,
				// distance 40 and index 3: 200 − 0 − 8 − 120 = 72.
				double topPosition = sliderHeight - this.VerticalOffset - tickMarkHeight - (stepValue > this.Maximum ? desiredSize.Height : verticalDistance * index);

				// Only ticks whose mark lies within the canvas height, with one pixel and one mark
				// height of slack, are created.
				if ((topPosition + tickMarkHeight < this.ActualHeight + 1) && (topPosition + 1 >= -tickMarkHeight))
				{
					if (stepValue > this.Maximum)
					{
						stepValue = this.Maximum;
					}

					if (topPosition < -tickMarkHeight)
					{
						topPosition = -tickMarkHeight;
					}

					DynamicTick tick = new DynamicTick()
					{
						RightOffset = tickBar.RightOffset,
						TickBrush = tickBar.TickBrush
					};

					// Exact floating-point equality: only a step that equals Value exactly, such
					// as Maximum after clamping, gets the value styling.
					if (stepValue == this.Value)
					{
						tick.DashBrush = tickBar.ValueTickDashBrush;
						tick.DashLength = tickBar.ValueTickDashLength;
						tick.TickBrush = tickBar.ValueTickBrush;
						tick.TickTextForeground = tickBar.ValueTickTextForeground;
						currentValueTickAlreadyDrawn = true;
						// Value tick label: with SliderType Float and DisplayPrecision 2, 2.5
						// shows as "2.50"; otherwise the "0" format rounds it to a whole number.
						tick.TickText = this.SliderType == SliderType.Float ? stepValue.ToString(string.Format("F{0}", this.DisplayPrecision)) : stepValue.ToString("0");
					}
					else
					{
						tick.DashBrush = tickBar.DashBrush;
						tick.DashLength = tickBar.DashLength;
						tick.TickTextForeground = tickBar.TickTextForeground;
						tick.TickText = NumberPrefixFormatter.GetFormattedAmount(stepValue, this.DisplayPrecision);
					}

					tick.TickValue = stepValue;
					tick.SetValue(Canvas.RightProperty, 0.0);
					tick.SetValue(Canvas.TopProperty, topPosition);

					element.Children.Add(tick);
				}
			}

			// Reached when Value falls between steps or its step was outside the visible band;
			// this tick skips the visibility check and clamping.
			if (!currentValueTickAlreadyDrawn)
			{
				DynamicTick tick = new DynamicTick()
				{
					RightOffset = tickBar.RightOffset,
					TickBrush = tickBar.TickBrush
				};
				tick.TickText = this.SliderType == SliderType.Float ? this.Value.ToString(string.Format("F{0}", this.DisplayPrecision)) : this.Value.ToString("0");
				tick.TickBrush = tickBar.ValueTickBrush;
				tick.DashBrush = tickBar.ValueTickDashBrush;
				tick.DashLength = tickBar.ValueTickDashLength;
				tick.TickTextForeground = tickBar.ValueTickTextForeground;
				tick.TickValue = this.Value;
				tick.SetValue(Canvas.RightProperty, 0.0);
				// Places Value proportionally: Value 5, Minimum 0, step 2, distance 40,
				// SliderHeight 200 and no offset give 200 − 40 × 2.5 − 0 − 8 = 92.
				double topPosition = sliderHeight - verticalDistance * (this.Value - this.Minimum) / step - this.VerticalOffset - tickMarkHeight;
				tick.SetValue(Canvas.TopProperty, topPosition);
				element.Children.Add(tick);
			}
		}
	}
}
