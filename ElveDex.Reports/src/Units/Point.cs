/*
 * Holds a length in points as a double and converts implicitly between points and plain doubles,
 * and from EMU and twip lengths.
 */
namespace ElveDex.Reports.Units
{
    public class Point : Unit<double>
    {
        public Point()
        {
        }

        public Point(double value)
        {
            Value = value;
        }

        public static implicit operator Point(double value)
        {
            return new Point(value);
        }

        /// <summary>
        /// A null Point throws here, because Value is read without a check.
        /// </summary>
        public static implicit operator double(Point value)
        {
            return value.Value;
        }

        /// <summary>
        /// Division is done in double, so 6,350 EMUs give 0.5 points rather than being truncated.
        /// </summary>
        public static implicit operator Point(Emu emu)
        {
            // 12,700 EMUs give 1 point.
            return new Point(emu.Value/(double)LengthUnitRatio.EMUsInPoint);
        }

        /// <summary>
        /// Multiplying before dividing keeps fractions, so 30 twips give 72×30/1440 = 1.5 points.
        /// </summary>
        public static implicit operator Point(Twip twip)
        {
            // 20 twips per point, so 1,440 twips give 72 points.
            return (Point) ((double)LengthUnitRatio.PointsInInch*twip.Value/LengthUnitRatio.TwipsInInch);
        }
    }
}
