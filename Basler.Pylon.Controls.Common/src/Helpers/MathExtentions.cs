namespace Basler.Pylon.Controls.Common.Helpers
{
    /// <summary>
    /// General static class which helps us with some math oparetions <br />
    /// that missed from MATH class
    /// </summary>
    public static class MathExtentions
    {
        /// <summary>
        /// Rounds <b>@this</b> down to an integer:
        /// equivalent to @this = @this - mod(@this,multiple)
        /// </summary>
        /// <param name="this">The <b>@this</b> param</param>
        /// <param name="multiple">The multiple interval</param>
        /// <returns>Rounding val to the lower integer</returns>
        public static long RoundDown(this long @this, long multiple)
        {
            // A zero multiple would make % throw DivideByZeroException, so the value is returned
            // unchanged.
            if (multiple == 0)
            {
                return @this;
            }

            if (@this % multiple == 0)
            {
                return @this;
            }

            // Example: 10 with multiple 4 gives 10 - 2 = 8.
            return @this - (@this % multiple);
        }
    }
}
