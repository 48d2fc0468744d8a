/*
 * Gathers the property table for one camera model as static read-only entries. Each entry pairs a
 * property Id with a default value. Ranged entries also carry the lowest and highest allowed
 * values. Enum and bool properties use the plain entry type, while numeric ones use the ranged
 * type. Two fixed sizes for the white balance region sit beside the table.
 */
namespace ElveDex.Camera.ValneRa.CCI
{
    static class XCAM1080Info
    {
        /// <summary>
        /// Smallest region size, 48 wide by 32 high, held apart from the property entries.
        /// </summary>
        internal static readonly int WhiteBalanceROIMinWidth = 48;
        internal static readonly int WhiteBalanceROIMinHeight = 32;

        internal static class Properties
        {
            internal static readonly CameraPropertyInfo<ColorModes> ColorMode =
                new CameraPropertyInfo<ColorModes> { Id = 1, DefaultValue = ColorModes.Color, };

            /// <summary>
            /// Built as a ranged entry with no range set, so its MinValue and MaxValue stay false.
            /// </summary>
            internal static readonly CameraPropertyInfo<bool> FlipHorizontal =
                new CameraRangedPropertyInfo<bool> { Id = 3, DefaultValue = false };

            internal static readonly CameraPropertyInfo<bool> FlipVertical =
                new CameraPropertyInfo<bool> { Id = 4, DefaultValue = false };

            internal static readonly CameraPropertyInfo<PowerlineFrequencies> PowerlineFrequency =
                new CameraPropertyInfo<PowerlineFrequencies> { Id = 6, DefaultValue = PowerlineFrequencies.Frequency50Hz };

            internal static readonly CameraPropertyInfo<bool> AutoExposure =
                new CameraPropertyInfo<bool> { Id = 7, DefaultValue = true };
            
            internal static readonly CameraRangedPropertyInfo<int> AutoExposureTarget =
                new CameraRangedPropertyInfo<int> { Id = 68, MinValue = 0, MaxValue = 19, DefaultValue = 9 };

            internal static readonly CameraPropertyInfo<WhiteBalanceModes> WhiteBalanceMode =
                new CameraPropertyInfo<WhiteBalanceModes> { Id = 8, DefaultValue = WhiteBalanceModes.Auto };
            
            /// <summary>
            /// Red and blue gains share the 0 to 63 range but have different defaults, 18 and 20.
            /// </summary>
            internal static readonly CameraRangedPropertyInfo<int> WhiteBalanceRedGain =
                new CameraRangedPropertyInfo<int> { Id = 69, MinValue = 0, MaxValue = 63, DefaultValue = 18 };
            
            internal static readonly CameraRangedPropertyInfo<int> WhiteBalanceBlueGain =
                new CameraRangedPropertyInfo<int> { Id = 71, MinValue = 0, MaxValue = 63, DefaultValue = 20 };

            /// <summary>
            /// This is the only ranged entry whose minimum is 1 rather than 0, and its default of
            /// 16 lies inside 1 to 999.
            /// </summary>
            internal static readonly CameraRangedPropertyInfo<int> ExposureTime =
                new CameraRangedPropertyInfo<int> { Id = 12, MinValue = 1, MaxValue = 999, DefaultValue = 16 };

            internal static readonly CameraRangedPropertyInfo<int> AnalogGain =
                new CameraRangedPropertyInfo<int> { Id = 14, MinValue = 0, MaxValue = 63, DefaultValue = 0 };

            /// <summary>
            /// The name is kept as spelled, so code that reads this entry must use Shaprness.
            /// </summary>
            internal static readonly CameraRangedPropertyInfo<int> Shaprness =
                new CameraRangedPropertyInfo<int> { Id = 65, MinValue = 0, MaxValue = 7, DefaultValue = 3 };

            internal static readonly CameraRangedPropertyInfo<int> Saturation =
                new CameraRangedPropertyInfo<int> { Id = 66, MinValue = 0, MaxValue = 15, DefaultValue = 8 };

            internal static readonly CameraRangedPropertyInfo<int> Contrast =
                new CameraRangedPropertyInfo<int> { Id = 67, MinValue = 0, MaxValue = 15, DefaultValue = 8 };

            internal static readonly CameraRangedPropertyInfo<int> Gamma =
                new CameraRangedPropertyInfo<int> { Id = 72, MinValue = 0, MaxValue = 63, DefaultValue = 32 };

            internal static readonly CameraRangedPropertyInfo<int> Denoise =
                new CameraRangedPropertyInfo<int> { Id = 73, MinValue = 0, MaxValue = 7, DefaultValue = 5 };

            /// <summary>
            /// The four region edges set only an Id, so their minimum, maximum and default all stay
            /// 0.
            /// </summary>
            internal static readonly CameraRangedPropertyInfo<int> WhiteBalanceROILeft =
                new CameraRangedPropertyInfo<int> { Id = 113 };

            internal static readonly CameraRangedPropertyInfo<int> WhiteBalanceROIRight =
                new CameraRangedPropertyInfo<int> { Id = 114 };

            internal static readonly CameraRangedPropertyInfo<int> WhiteBalanceROITop =
                new CameraRangedPropertyInfo<int> { Id = 115 };

            internal static readonly CameraRangedPropertyInfo<int> WhiteBalanceROIBottom =
                new CameraRangedPropertyInfo<int> { Id = 116 };

            /// <summary>
            /// The three firmware date entries likewise set only an Id, leaving their range and
            /// default at 0.
            /// </summary>
            internal static readonly CameraRangedPropertyInfo<int> FirmwareYear =
                new CameraRangedPropertyInfo<int> { Id = 240 };

            internal static readonly CameraRangedPropertyInfo<int> FirmwareMonth =
                new CameraRangedPropertyInfo<int> { Id = 241 };

            internal static readonly CameraRangedPropertyInfo<int> FirmwareDay =
                new CameraRangedPropertyInfo<int> { Id = 242 };
        }
    }
}
