/*
 * Converts a file size unit to its byte multiplier in powers of 1024, and throws
 * NotImplementedException for any other enum value.
 */
namespace ElveDex.Common.Extensions
{
    using System;
    using Models;

    public static class FileSizeUnitsExtension
    {
        public static int GetMultiplier(this FileSizeUnits units)
        {
            switch (units)
            {
                case FileSizeUnits.Byte:
                    return 1;
                case FileSizeUnits.Kilobyte:
                    return 1024;
                case FileSizeUnits.Megabyte:
                    return 1024 * 1024;
                case FileSizeUnits.Gigabyte:
                    // 1024 cubed is 1073741824, which still fits in int; the settings helpers
                    // widen to long before multiplying.
                    return 1024 * 1024 * 1024;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
