using Basler.Pylon.Controls.Common.Internal;
using Xunit;

namespace ElveDex.Tests.Basler
{
    public class DynamicScaleSliderFormulaTests
    {
        [Theory]
        [InlineData(0.25, 50, 0.1, 0, 100)]   // linear band around the value
        [InlineData(0.8, 50, 0.1, 0, 100)]    // exponential part towards the maximum
        [InlineData(-0.8, 50, 0.1, 0, 100)]   // exponential part towards the minimum
        [InlineData(0.6, 99, 0.1, 0, 100)]    // maximum within the linear band
        [InlineData(-0.6, 1, 0.1, 0, 100)]    // minimum within the linear band
        [InlineData(-0.8, 100, 0.1, 0, 100)]  // thumb on the maximum, curve part
        [InlineData(0.75, 100, 0.1, 0, 100)]  // thumb on the maximum, linear part
        [InlineData(0.8, 0, 0.1, 0, 100)]     // thumb on the minimum, curve part
        [InlineData(-0.75, 0, 0.1, 0, 100)]   // thumb on the minimum, linear part
        [InlineData(0.3, 3, 0.1, 0, 3)]       // whole range within two bands
        public void Offset_and_value_convert_into_each_other(double offset, double value, double step, double minimum, double maximum)
        {
            var current = DynamicScaleSliderFormula.OffsetToValue(offset, value, step, minimum, maximum);

            Assert.InRange(current, minimum, maximum);
            Assert.Equal(offset, DynamicScaleSliderFormula.ValueToOffset(current, value, step, minimum, maximum), 9);
        }

        [Fact]
        public void The_scale_ends_reach_the_bounds_and_the_middle_moves_twenty_steps()
        {
            Assert.Equal(10.5, DynamicScaleSliderFormula.OffsetToValue(0.25, 10, 0.1, 0, 100), 9);
            Assert.Equal(100, DynamicScaleSliderFormula.OffsetToValue(1, 50, 0.1, 0, 100), 9);
            Assert.Equal(0, DynamicScaleSliderFormula.OffsetToValue(-1, 50, 0.1, 0, 100), 9);
            Assert.Equal(49, DynamicScaleSliderFormula.OffsetToValue(-0.5, 50, 0.1, 0, 100), 9);
        }

        [Fact]
        public void Values_on_or_beyond_a_bound_map_to_the_scale_ends()
        {
            Assert.Equal(-1, DynamicScaleSliderFormula.ValueToOffset(0, 50, 0.1, 0, 100));
            Assert.Equal(-1, DynamicScaleSliderFormula.ValueToOffset(-5, 50, 0.1, 0, 100));
            Assert.Equal(1, DynamicScaleSliderFormula.ValueToOffset(100, 50, 0.1, 10, 100));
        }
    }
}
