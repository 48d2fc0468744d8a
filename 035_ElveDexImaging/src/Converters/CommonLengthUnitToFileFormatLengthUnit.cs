using ElveDex.Imaging.FileFormats.OpenXml.Calibration;

namespace ElveDex.Imaging.Converters
{
    /// <summary>
    /// Maps length units between the program's settings and the calibration file format, one to one
    /// by member name.
    /// </summary>
    public class CommonLengthUnitToFileFormatLengthUnit
    {
        public static LengthUnit ConverterToFileFormatLengthUnit(Common.Models.LengthUnit source)
        {
            switch (source)
            {
                case Common.Models.LengthUnit.MicrometerMicrometer:
                    return LengthUnit.MicrometerMicrometer;
                case Common.Models.LengthUnit.MicrometerMillimeter:
                    return LengthUnit.MicrometerMillimeter;
                case Common.Models.LengthUnit.MicrometerInch:
                    return LengthUnit.MicrometerInch;
                case Common.Models.LengthUnit.MillimeterMicrometer:
                    return LengthUnit.MillimeterMicrometer;
                case Common.Models.LengthUnit.MillimeterMillimeter:
                    return LengthUnit.MillimeterMillimeter;
                case Common.Models.LengthUnit.MillimeterInch:
                    return LengthUnit.MillimeterInch;
                // Any value without a matching member, including None, becomes None.
                default:
                    return LengthUnit.None;
            }
        }

        public static Common.Models.LengthUnit ConverterFromFileFormatLengthUnit(LengthUnit source)
        {
            switch (source)
            {
                case LengthUnit.MicrometerMicrometer:
                    return Common.Models.LengthUnit.MicrometerMicrometer;
                case LengthUnit.MicrometerMillimeter:
                    return Common.Models.LengthUnit.MicrometerMillimeter;
                case LengthUnit.MicrometerInch:
                    return Common.Models.LengthUnit.MicrometerInch;
                case LengthUnit.MillimeterMicrometer:
                    return Common.Models.LengthUnit.MillimeterMicrometer;
                case LengthUnit.MillimeterMillimeter:
                    return Common.Models.LengthUnit.MillimeterMillimeter;
                case LengthUnit.MillimeterInch:
                    return Common.Models.LengthUnit.MillimeterInch;
                // Any unmatched file value maps to None and is not rejected.
                default:
                    return Common.Models.LengthUnit.None;
            }
        }
    }
}
