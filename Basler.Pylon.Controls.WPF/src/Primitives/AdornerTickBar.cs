/*
 * A tick bar that draws only numeric labels, no tick marks, for values from Minimum upward in
 * TickFrequency steps. The labels are stacked from the bottom of the control toward the top and
 * formatted with StringFormat.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Basler.Pylon.Controls.WPF.Primitives
{
	/// <summary>
	/// TickBar to display the min max labels in the preview window.
	/// </summary>
	[DesignTimeVisible(false)]
    public class AdornerTickBar : TickBar
    {
        /// <summary>
        /// Defaults to two decimals. AffectsRender makes a change redraw the labels.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty =
            DependencyProperty.Register("StringFormat", typeof (string), typeof (AdornerTickBar),
                                        new FrameworkPropertyMetadata("{0:0.00}",
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// base.OnRender is not called, so the TickBar's own tick marks are not drawn.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            var size = new Size(ActualWidth, ActualHeight);

            // Example: Minimum 0, Maximum 10, TickFrequency 2.5 gives (int)4 + 1 = 5, and the even
            // division reduces it to 4. The loop then draws n = 0..4, i.e. labels 0, 2.5, 5, 7.5
            // and 10.
            var numberOfTicks = (int) ((Maximum - Minimum)/TickFrequency) + 1;
            if ((Maximum - Minimum) % TickFrequency == 0)
            {
                numberOfTicks--;
            }

            // Pixels per step, e.g. height 200 over range 10 with step 2.5 gives 50 px.
            var actualFrequency = ((size.Height*TickFrequency)/(Maximum - Minimum));

            var tickString = "";
            FormattedText text = null;
            for (int n = 0; n <= numberOfTicks; n++)
            {
                double tickValue = Minimum + TickFrequency*n;

                tickString = string.Format(StringFormat, tickValue);
                const double fontSize = 10;
                text = new FormattedText(
                    tickString, CultureInfo.GetCultureInfo("en-us"), FlowDirection.RightToLeft,
                    new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), fontSize,
                    Brushes.Black);
                
                // Label n is placed actualFrequency * n above the bottom, shifted up by fontSize -
                // 2 = 8 px, e.g. y = 200 - (50n + 8).
                dc.DrawText(text, new Point(0, ActualHeight - (actualFrequency*n + fontSize - 2)));
            }
        }

        public string StringFormat
        {
            get { return (string) GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }
    }
}
