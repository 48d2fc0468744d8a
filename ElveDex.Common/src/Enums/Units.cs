/*
 * Measurement units, including pixels and percentages next to physical lengths.
 */
namespace ElveDex.Common.Enums
{
    public enum Units
    {
        Pixels,
        Micrometers,
        Millimeters,
        Centimeters,
        Inches,
        Mils,
        Microinches,
        Percents
    }
}
