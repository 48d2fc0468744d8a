/*
 * Hosts one child without letting it widen the layout. Measuring reports zero width. The reported
 * height is the larger of the child's desired height and, when the decorator itself stretches
 * vertically, the finite available height. Arranging gives the child the full offered width and
 * places it by VerticalContentAlignment inside a height never below the child's desired height.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Basler.Pylon.Controls.WPF.Primitives
{
	[DesignTimeVisible(false)]
	public class AvoidToGrowDecorator : Decorator
	{
		public static readonly DependencyProperty VerticalContentAlignmentProperty =
			DependencyProperty.Register("VerticalContentAlignment",
										typeof(VerticalAlignment),
										typeof(AvoidToGrowDecorator),
										new FrameworkPropertyMetadata(VerticalAlignment.Stretch, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentArrange));

		public VerticalAlignment VerticalContentAlignment
		{
			get
			{
				return (VerticalAlignment)GetValue(VerticalContentAlignmentProperty);
			}
			set
			{
				SetValue(VerticalContentAlignmentProperty, value);
			}
		}

		protected override Size ArrangeOverride(Size arrangeSize)
		{
			var finalHeight = arrangeSize.Height;
			if (base.Child != null)
			{
				var height = this.Child.DesiredSize.Height;
				// Example: offered 100 and a child wanting 40, finalHeight stays 100. Stretch
				// gives the child all 100, Top places it at 0, Center at 30 and Bottom at 60, each
				// 40 high.
				finalHeight = Math.Max(finalHeight, height);
				switch (VerticalContentAlignment)
				{
					case VerticalAlignment.Stretch:
						Child.Arrange(new Rect(new Point(0, 0), new Size(arrangeSize.Width, finalHeight)));
						break;

					case VerticalAlignment.Top:
						Child.Arrange(new Rect(new Point(0, 0), new Size(arrangeSize.Width, height)));
						break;

					case VerticalAlignment.Bottom:
						Child.Arrange(new Rect(new Point(0, finalHeight - height), new Size(arrangeSize.Width, height)));
						break;

					case VerticalAlignment.Center:
						Child.Arrange(new Rect(new Point(0, (finalHeight - height) / 2), new Size(arrangeSize.Width, height)));
						break;
				}
			}

			return new Size(arrangeSize.Width, finalHeight);
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			// An infinite available height, as inside a scroll viewer, falls back to 0 so the
			// reported size stays finite.
			var maximumHeight = this.VerticalAlignment == VerticalAlignment.Stretch && !double.IsPositiveInfinity(availableSize.Height) ? availableSize.Height : 0;
			if (this.Child != null)
			{
				this.Child.Measure(availableSize);
				maximumHeight = Math.Max(maximumHeight, this.Child.DesiredSize.Height);
			}
			// A width of 0 means the child's preferred width never pushes the parent wider.
			return new Size(0, maximumHeight);
		}
	}
}
