/*
 * Length units, from Pixel through physical units to Uinc, as listed.
 */
namespace ElveDex.Common.Models
{
    public enum LengthUnit
    {
        Pixel,
        Micrometer,
        Millimeter,
        Centimeter,
        Inch,
        Mil,
        Uinc
    }
}
