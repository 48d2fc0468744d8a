/*
 * Converts between a slider thumb offset in [-1, 1] and a parameter value, centred on the current
 * value. Around the centre the mapping is linear, with k = 20 * step value units per unit of
 * offset. Beyond ±0.5 it switches to an exponential curve that reaches the bound at ±1, so small
 * moves stay fine-grained while full moves still cover the range. ValueToOffset inverts
 * OffsetToValue branch for branch and calls it to find segment ends, so the two must change
 * together.
 */
using System;

namespace Basler.Pylon.Controls.Common.Internal
{
    /// <summary>
    /// Maps a scale from [-1, 1] to [Minimum, Maximum] exponentially with the knee around the given value.
    /// </summary>
    public static class DynamicScaleSliderFormula
    {
        #region Convert scale to value

        /// <summary>
        /// Computes the value from the given offset using the exponential function: 
        /// Value = A * e^(B * Offset) + D.
        /// </summary>
        /// <param name="offset">Offset of the thumb.</param>
        /// <param name="value">Current value.</param>
        /// <param name="step">Small change of the current value.</param>
        /// <param name="minimum">Minimum bound.</param>
        /// <param name="maximum">Maximum bound.</param>
        public static double OffsetToValue(double offset, double value, double step, double minimum, double maximum)
        {
            // Worked example: step 1, value 50 and range 0..100 give k = 20; offset 0.2 falls in
            // the linear middle and yields 0.2 * 20 + 50 = 54.
            var k = 20 * step;

            // A value sitting on a bound has no room on one side, so the Max/Min helpers spread
            // the whole scale from -1 to 1 across the range instead.
            if (value == maximum)
                return MaxOffsetToValue(offset, k, minimum, maximum);

            if (value == minimum)
                return MinOffsetToValue(offset, k, minimum, maximum);

            // When the value is within k of maximum, the positive half is a straight line reaching
            // maximum exactly at offset 1; the next check does the same toward minimum.
            if (maximum - value <= k && offset > 0)
                return offset * (maximum - value) + value;

            if (value - minimum <= k && offset < 0)
                return offset * (value - minimum) + value;

            // The recursive call passes offset -0.5, which lands in the linear segment, so it does
            // not recurse again.
            if (offset < -0.5)
            {
                if (OffsetToValue(-0.5, value, step, minimum, maximum) <= minimum)
                    return minimum;

                var p = GetNegativeExponentParameters(k, value, minimum);
                return p.A * Math.Exp(p.B * offset) + p.D;
            }

            if (offset > 0.5)
            {
                if (OffsetToValue(0.5, value, step, minimum, maximum) >= maximum)
                    return maximum;

                // In the example, A ≈ 3.333, B = 2 ln 4 and D ≈ 46.667: offset 0.5 gives 60,
                // matching the linear segment's end, and offset 1 gives exactly 100.
                var p = GetPositiveExponentParameters(k, value, maximum);
                return p.A * Math.Exp(p.B * offset) + p.D;
            }

            return offset * k + value;
        }

        private static double MaxOffsetToValue(double offset, double k, double minimum, double maximum)
        {
            // When the range is no wider than 2k, a single straight line runs from minimum at
            // offset -1 to maximum at offset 1.
            if (maximum - minimum <= 2 * k)
                return minimum + (offset + 1) * (maximum - minimum) / 2;

            // Above 0.5 the mapping is linear with slope k and ends at maximum for offset 1; below
            // that an exponential curve runs down to minimum at offset -1.
            if (offset >= 0.5)
                return k * (offset - 1) + maximum;

            var p = GetMaxExponentParameters(k, minimum, maximum);
            return p.A * Math.Exp(p.B * offset) + p.D;
        }

        private static double MinOffsetToValue(double offset, double k, double minimum, double maximum)
        {
            if (maximum - minimum <= 2 * k)
                return minimum + (offset + 1) * (maximum - minimum) / 2;

            if (offset <= -0.5)
                return k * (offset + 1) + minimum;

            var p = GetMinExponentParameters(k, minimum, maximum);
            return p.A * Math.Exp(p.B * offset) + p.D;
        }

        #endregion

        #region Convert value to scale

        /// <summary>
        /// Computes the offset from the given value using the logarithm function: 
        /// Offset = ln { (Value - D) / A } / B.
        /// </summary>
        /// <param name="currentValue">Current value which should be mapped to the offset.</param>
        /// <param name="value">Value.</param>
        /// <param name="step">Small change of the value.</param>
        /// <param name="minimum">Minimum bound.</param>
        /// <param name="maximum">Maximum bound.</param>
        public static double ValueToOffset(double currentValue, double value, double step, double minimum,
            double maximum)
        {
            // Each comparison evaluates OffsetToValue at a segment boundary to pick the same
            // segment the forward mapping would use, then inverts that segment's formula.
            var k = 20 * step;

            if (value == maximum)
                return MaxValueToOffset(currentValue, value, k, step, minimum, maximum);

            if (value == minimum)
                return MinValueToOffset(currentValue, value, k, step, minimum, maximum);

            if (maximum - value <= k && currentValue > OffsetToValue(0, value, step, minimum, maximum))
                return (currentValue - value) / (maximum - value);

            if (value - minimum <= k && currentValue < OffsetToValue(0, value, step, minimum, maximum))
                return (currentValue - value) / (value - minimum);

            if (currentValue < OffsetToValue(-0.5, value, step, minimum, maximum))
            {
                // A value at or beyond a bound maps to the end of the scale, -1 here and 1 in the
                // positive branch.
                if (currentValue <= minimum)
                    return -1;

                var p = GetNegativeExponentParameters(k, value, minimum);
                return Math.Log((currentValue - p.D) / p.A) / p.B;
            }

            if (currentValue > OffsetToValue(0.5, value, step, minimum, maximum))
            {
                if (currentValue >= maximum)
                    return 1;

                var p = GetPositiveExponentParameters(k, value, maximum);
                // Continuing the example, currentValue 80 gives ln((80 - 46.667) / 3.333) / (2 ln
                // 4) = ln 10 / ln 16 ≈ 0.83, and OffsetToValue(0.83, ...) returns 80 again.
                return Math.Log((currentValue - p.D) / p.A) / p.B;
            }

            return (currentValue - value) / k;
        }

        private static double MaxValueToOffset(double currentValue, double value, double k, double smallChange,
            double minimum, double maximum)
        {
            if (maximum - minimum <= 2 * k)
                return 2 * (currentValue - minimum) / (maximum - minimum) - 1;

            if (currentValue >= OffsetToValue(0.5, value, smallChange, minimum, maximum))
                return (currentValue - maximum) / k + 1;

            var p = GetMaxExponentParameters(k, minimum, maximum);
            return Math.Log((currentValue - p.D) / p.A) / p.B;
        }

        private static double MinValueToOffset(double currentValue, double value, double k, double smallChange,
            double minimum, double maximum)
        {
            if (maximum - minimum <= 2 * k)
                return 2 * (currentValue - minimum) / (maximum - minimum) - 1;

            if (currentValue <= OffsetToValue(-0.5, value, smallChange, minimum, maximum))
                return (currentValue - minimum) / k - 1;

            var p = GetMinExponentParameters(k, minimum, maximum);

            return Math.Log((currentValue - p.D) / p.A) / p.B;
        }

        #endregion

        #region Exponent parameter

        /// <summary>
        /// Coefficients of value = A * e^(B * offset) + D for one exponential segment.
        /// </summary>
        private struct ExponentParameters
        {
            internal readonly double A;
            internal readonly double B;
            internal readonly double D;

            internal ExponentParameters(double a, double b, double d)
            {
                A = a;
                B = b;
                D = d;
            }
        }

        /// <summary>
        /// D places the curve on maximum at offset 1, and A and B make it meet the linear segment's
        /// end, value + k / 2, at offset 0.5; the logarithm needs maximum - value &gt; k / 2, which
        /// the near-bound branch guarantees.
        /// </summary>
        private static ExponentParameters GetPositiveExponentParameters(double k, double value, double maximum)
        {
            var a = -k * k / (4 * (k + value - maximum));
            var b = 2 * Math.Log((-k + 2 * (maximum - value)) / k);
            var d = -a * Math.Exp(b) + maximum;

            return new ExponentParameters(a, b, d);
        }

        /// <summary>
        /// Mirror image for the lower side: the curve hits minimum at offset -1 and value - k / 2
        /// at offset -0.5.
        /// </summary>
        private static ExponentParameters GetNegativeExponentParameters(double k, double value, double minimum)
        {
            var a = k * k / (4 * (k + minimum - value));
            var b = 2 * Math.Log(-k / (k + 2 * (minimum - value)));
            var d = -a * Math.Exp(-b) + minimum;

            return new ExponentParameters(a, b, d);
        }

        /// <summary>
        /// Used when value equals maximum and the range r exceeds 2k, which keeps r * (5r - 4k)
        /// under the square root positive; D puts the curve on minimum at offset -1.
        /// </summary>
        private static ExponentParameters GetMaxExponentParameters(double k, double minimum, double maximum)
        {
            var r = maximum - minimum;
            var s = Math.Sqrt(-r * (4 * k - 5 * r));
            var t = Math.Sqrt((-2 * k * k * k +
                               10 * r * r * r + 2 * k * r * (r - 3 * s) - k * k * (r + 3 * s)) / r);
            var a = (-2 * r * r + k * (r + s)) / (4 * (k + r));
            var b = 2 * Math.Log((k * (r + s) + r * (-2 * r + Math.Sqrt(2) * t)) / (4 * r * (k + r)));
            var d = -a * Math.Exp(-b) + minimum;

            return new ExponentParameters(a, b, d);
        }

        /// <summary>
        /// Counterpart for value equal to minimum; here D puts the curve on maximum at offset 1.
        /// </summary>
        private static ExponentParameters GetMinExponentParameters(double k, double minimum, double maximum)
        {
            var r = maximum - minimum;
            var s = Math.Sqrt(-r * (4 * k - 5 * r));
            var t = -10 * r * r + k * (s - 7 * r);
            var u = -2 * r * r + k * (s + r);
            var a = (2 * r * r - k * (r + s)) / (4 * (k + r));
            var b = 2 * Math.Log(0.5 * (1 + Math.Sqrt(t / u)));
            var d = -a * Math.Exp(b) + maximum;

            return new ExponentParameters(a, b, d);
        }

        #endregion
    }
}
