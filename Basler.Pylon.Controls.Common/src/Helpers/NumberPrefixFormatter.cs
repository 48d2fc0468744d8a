using System;
using System.Globalization;

namespace Basler.Pylon.Controls.Common.Helpers
{
    /// <summary>
    /// Formats numbers with a metric prefix, e.g. 25000 as "25k" and 1234567 as "1.235M".
    /// </summary>
    public static class NumberPrefixFormatter
    {
        private static readonly string[] Prefixes = { string.Empty, "k", "M", "G", "T", "P", "E" };

        /// <summary>
        /// Rounds the value to the given number of decimals. Values below 1000 are shown with up to
        /// that many decimals; larger ones are divided by 1000 per prefix step and shown with up to
        /// three decimals and the prefix.
        /// </summary>
        public static string GetFormattedAmount(double value, int decimals)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString(CultureInfo.CurrentCulture);

            var rounded = Math.Round(value, Math.Max(0, Math.Min(15, decimals)));
            if (Math.Abs(rounded) < 1000)
                return rounded.ToString("0." + new string('#', Math.Max(0, decimals)), CultureInfo.CurrentCulture);

            var prefixIndex = 0;
            var scaled = rounded;
            while (Math.Abs(scaled) >= 1000 && prefixIndex < Prefixes.Length - 1)
            {
                scaled /= 1000;
                prefixIndex++;
            }

            return scaled.ToString("0.###", CultureInfo.CurrentCulture) + Prefixes[prefixIndex];
        }
    }
}
