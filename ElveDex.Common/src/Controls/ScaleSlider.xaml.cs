/*
 * Code-behind for a zoom slider whose Scale dependency property is clamped to 0.125–8 and shown as
 * a whole percentage in _displayedScale. The zoom buttons multiply or divide Scale by the square
 * root of two. Every change passes through CoerceScale and then OnScaleChanged, which refreshes
 * the text. On load the text is set once, and a round style is applied to the slider when
 * IsUseRoundStyle is true.
 */
namespace ElveDex.Common.Controls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	public partial class ScaleSlider
	{
		/// <summary>
		/// The square root of two means two steps double or halve the scale, and six steps from 1.0
		/// reach exactly the 8.0 or 0.125 clamp.
		/// </summary>
		public static readonly double ScaleFactor = Math.Sqrt(2);
		public static readonly DependencyProperty ScaleProperty =
			DependencyProperty.Register("Scale", typeof(double), typeof(ScaleSlider), new FrameworkPropertyMetadata(1.0, OnScaleChanged, CoerceScale));

		/// <summary>
		/// CoerceValue clamps to fixed literals and does not read MaxZoom or MinZoom.
		/// </summary>
		private static readonly DependencyProperty MaxZoomProperty =
			DependencyProperty.Register("MaxZoom", typeof(double), typeof(ScaleSlider), new FrameworkPropertyMetadata(8.0));

		private static readonly DependencyProperty MinZoomProperty =
			DependencyProperty.Register("MinZoom", typeof(double), typeof(ScaleSlider), new FrameworkPropertyMetadata(0.125));

		private static readonly DependencyProperty CustomColorProperty =
			DependencyProperty.Register("CustomColor", typeof(Brush), typeof(ScaleSlider), new FrameworkPropertyMetadata(Brushes.Gray));

		private static readonly DependencyProperty IsUseRoundStyleProperty =
			DependencyProperty.Register("IsUseRoundStyle", typeof(bool), typeof(ScaleSlider), new FrameworkPropertyMetadata(false));

		#region Constructors

		public ScaleSlider()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Properties

		public double Scale
		{
			get
			{
				return (double)this.GetValue(ScaleProperty);
			}

			set
			{
				this.SetValue(ScaleProperty, value);
			}
		}

		public double MaxZoom
		{
			get
			{
				return (double)this.GetValue(MaxZoomProperty);
			}

			set
			{
				this.SetValue(MaxZoomProperty, value);
			}
		}

		public double MinZoom
		{
			get
			{
				return (double)this.GetValue(MinZoomProperty);
			}

			set
			{
				this.SetValue(MinZoomProperty, value);
			}
		}

		public Brush CustomColor
		{
			get
			{
				return (Brush)this.GetValue(CustomColorProperty);
			}

			set
			{
				this.SetValue(CustomColorProperty, value);
			}
		}

		public bool IsUseRoundStyle
		{
			get
			{
				return (bool)this.GetValue(IsUseRoundStyleProperty);
			}

			set
			{
				this.SetValue(IsUseRoundStyleProperty, value);
			}
		}

		#endregion

		#region Methods

		private void OnZoomOut(object sender, RoutedEventArgs e)
		{
			// The result is coerced, so dividing 0.125 gives about 0.088, which is returned to
			// 0.125.
			this.Scale /= ScaleFactor;
		}

		private void OnZoomIn(object sender, RoutedEventArgs e)
		{
			this.Scale *= ScaleFactor;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// It acts only when the sender is a Slider, and any other sender is ignored.
			var slider = sender as Slider;
			if (slider != null)
			{
				// Shows the current scale, which may have been set before the control loaded.
				this._displayedScale.Text = string.Format("{0:P0}", this.Scale);

				if (this.IsUseRoundStyle)
				{
					// FindResource throws if no resource with this key exists along the lookup
					// chain.
					slider.Style = (Style)this.FindResource("SliderStyle");
				}
			}
		}

		private static object CoerceScale(DependencyObject d, object basevalue)
		{
			return ((ScaleSlider)d).CoerceValue(basevalue);
		}

		private object CoerceValue(object basevalue)
		{
			double scale = (double)basevalue;

			// For example, 10 becomes 8.0, 0.05 becomes 0.125, and 1.5 is returned unchanged.
			if (scale < 0.125)
			{
				return 0.125;
			}

			if (scale > 8)
			{
				return 8.0;
			}

			return scale;
		}

		private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ScaleSlider)d).OnScaleChanged(e);
		}

		private void OnScaleChanged(DependencyPropertyChangedEventArgs e)
		{
			// The text element can still be null if Scale changes before the control's content is
			// built; OnLoaded fills in the text later.
			if (this._displayedScale != null)
			{
				var scale = this.Scale;

				// P0 multiplies by 100 and rounds to a whole number, so a scale of 1.414 shows as
				// about 141 percent.
				this._displayedScale.Text = string.Format("{0:P0}", scale);
			}
		}
		#endregion
	}
}
