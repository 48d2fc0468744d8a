using ElveDex.Imaging.FileFormats.OpenXml.Calibration;

namespace ElveDex.Imaging.Converters
{
    /// <summary>
    /// Maps length units between the program's settings and the calibration file format, one to one
    /// by unit.
    /// </summary>
    public class CommonLengthUnitToFileFormatLengthUnit
    {
        public static LengthUnit ConverterToFileFormatLengthUnit(Common.Models.LengthUnit source)
        {
            switch (source)
            {
                case Common.Models.LengthUnit.Micrometer:
                    return LengthUnit.Micrometer;
                case Common.Models.LengthUnit.Millimeter:
                    return LengthUnit.Millimeter;
                case Common.Models.LengthUnit.Centimeter:
                    return LengthUnit.Centimeter;
                case Common.Models.LengthUnit.Inch:
                    return LengthUnit.Inch;
                case Common.Models.LengthUnit.Mil:
                    return LengthUnit.Mil;
                case Common.Models.LengthUnit.Uinc:
                    return LengthUnit.Microinch;
                // Any value without a matching member, including Pixel, becomes Unknown.
                default:
                    return LengthUnit.Unknown;
            }
        }

        public static Common.Models.LengthUnit ConverterFromFileFormatLengthUnit(LengthUnit source)
        {
            switch (source)
            {
                case LengthUnit.Micrometer:
                    return Common.Models.LengthUnit.Micrometer;
                case LengthUnit.Millimeter:
                    return Common.Models.LengthUnit.Millimeter;
                case LengthUnit.Centimeter:
                    return Common.Models.LengthUnit.Centimeter;
                case LengthUnit.Inch:
                    return Common.Models.LengthUnit.Inch;
                case LengthUnit.Mil:
                    return Common.Models.LengthUnit.Mil;
                case LengthUnit.Microinch:
                    return Common.Models.LengthUnit.Uinc;
                // Any unmatched file value, including Unknown, maps to Pixel and is not rejected.
                default:
                    return Common.Models.LengthUnit.Pixel;
            }
        }
    }
}
