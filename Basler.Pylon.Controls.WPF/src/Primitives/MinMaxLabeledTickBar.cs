/*
 * Replaces a tick bar's drawing with two labels: Minimum at the left edge and Maximum
 * right-aligned at the far edge. Both are formatted by NumberPrefixFormatter and drawn in an
 * 8-unit message font. Rendering records each label's rectangle and loads a tooltip with the
 * unformatted value. Entering the bar over one of those rectangles shows the matching tooltip.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using Basler.Pylon.Controls.Common.Helpers;
using System.Globalization;

namespace Basler.Pylon.Controls.WPF.Primitives
{
	[DesignTimeVisible(false)]
	public class MinMaxLabeledTickBar : TickBar
	{
		/// <summary>
		/// base.OnRender is not called, so no tick marks are drawn.
		/// </summary>
		protected override void OnRender(DrawingContext dc)
		{
			var renderSize = new Size(ActualWidth, ActualHeight);

			// The second argument is 2 for values below 1000 and 0 otherwise.
			var minimumText = NumberPrefixFormatter.GetFormattedAmount(Minimum, Minimum < 1000 ? 2 : 0);
			var minimumFormattedText = BuildFormattedText(minimumText);
			var minimumPosition = new Point(0, 0);
			this.minTextRect = new Rect(minimumPosition, new Size(minimumFormattedText.Width, minimumFormattedText.Height));
			this.minValueTooltip.Content = Minimum.ToString();
			var maximumText = NumberPrefixFormatter.GetFormattedAmount(Maximum, Maximum < 1000 ? 2 : 0);
			var maximumFormattedText = BuildFormattedText(maximumText);
			// Right-aligned: x is the bar's width less the text width.
			var pos2 = new Point(renderSize.Width - (maximumFormattedText.Width), 0);
			this.maxTextRect = new Rect(pos2, new Size(maximumFormattedText.Width, maximumFormattedText.Height));
			this.maxValueTooltip.Content = Maximum.ToString();

			dc.DrawText(minimumFormattedText, minimumPosition);
			dc.DrawText(maximumFormattedText, pos2);
		}

		protected override void OnMouseEnter(MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			var mousePoint = e.GetPosition(this);
			// Only the point of entry is checked; entering outside both rectangles leaves ToolTip
			// as it was.
			if (this.minTextRect.Contains(mousePoint))
			{
				ToolTip = this.minValueTooltip;
			}
			else if (this.maxTextRect.Contains(mousePoint))
			{
				ToolTip = this.maxValueTooltip;
			}
		}

		private FormattedText BuildFormattedText(string text)
		{
			var formattedText = new FormattedText(text,
												  CultureInfo.CurrentCulture,
												  FlowDirection.LeftToRight,
												  new Typeface(SystemFonts.MessageFontFamily.Source),
												  FontEmSize,
												  Brushes.Black);
			return formattedText;
		}

		private readonly ToolTip minValueTooltip = new ToolTip();
		private readonly ToolTip maxValueTooltip = new ToolTip();

		private const double FontEmSize = 8;
		private Rect minTextRect;
		private Rect maxTextRect;
	}
}
