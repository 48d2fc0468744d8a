/*
 * A scroll viewer with panning on by default that centres its content once, when it first loads.
 */
namespace ElveDex.Common.Controls
{
	using System.Windows;

	public class ZoomBorder : EnhancedScrollViewer
	{
		#region Constructors

		public ZoomBorder()
		{
			this.Loaded += this.ZoomBorderLoaded;
		}

		static ZoomBorder()
		{
			IsPanningEnabledProperty.OverrideMetadata(typeof(ZoomBorder), new PropertyMetadata(true));
		}
		#endregion

		#region Methods

		private void ZoomBorderLoaded(object sender, RoutedEventArgs e)
		{
			// This is half the scrollable range: a 1000-wide extent in a 600-wide viewport gives
			// 200. Content that fits is left where it is.
			double h = (this.ExtentWidth - this.ViewportWidth) / 2.0;
			if (h > 0)
			{
				this.ScrollToHorizontalOffset(this.HorizontalOffset + h);
			}
			
			var v = (this.ExtentHeight - this.ViewportHeight) / 2.0;
			if (v > 0)
			{
				this.ScrollToVerticalOffset(this.VerticalOffset + v);
			}
		}
		#endregion
	}
}
