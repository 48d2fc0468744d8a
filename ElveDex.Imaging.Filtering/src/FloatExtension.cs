/*
 * Tests whether a float's magnitude is strictly below epsilon; NaN always returns false.
 */
using System;

namespace ElveDex.Imaging.Filtering
{
    public static class FloatExtension
    {
        public static bool IsZero(this float value, float epsilon = 1e-45f)
        {
            return Math.Abs(value) < epsilon;
        }
    }
}
