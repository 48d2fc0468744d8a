/*
 * Fixed conversion factors between inches, points, twips and EMUs, used by the unit conversion
 * operators.
 */
namespace ElveDex.Reports.Units
{
    internal class LengthUnitRatio
    {
        internal const int EMUsInInch = 914_400;
        internal const int EMUsInPoint = 12_700;
        internal const int TwipsInInch = 1_440;
        internal const int EMUsInTwip = 635;
        internal const int PointsInInch = 72;
    }
}
