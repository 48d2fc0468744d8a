/*
 * Keeps every camera setting as a string in the inherited settings map, under keys taken from the
 * nested SettingNames class. The constructor gives each key a default. Each typed property parses
 * its string on every read, and on every write it stores the value's ToString text and then calls
 * OnChanged(true). Reads therefore depend on the text in the map: if a getter's parser rejects
 * that text, the getter throws, except for ColorMode, which falls back to Color. CameraName is the
 * only entry whose default is null.
 */
using System;
using ElveDex.Camera.Interfaces;
using System.Windows.Media;
using ElveDex.Camera.Alverel.CCI;
using ElveDex.Camera.DS;

namespace ElveDex.Camera.Alverel.Settings
{
    public class CameraSettings : CameraSettingsBase
    {
        /// <summary>
        /// Seeds every key that a property reads, so each getter has a stored string to parse from
        /// the start. Most numeric defaults are 0 and the flags default to false, so a fresh object
        /// reads 0 exposure, 0 gain and no flipping.
        /// </summary>
        public CameraSettings()
        {
            // base settings
            settings[SettingNames.Resolution] = new Resolution(640, 480).ToString();
            // Frame rate level 0 is stored as the text "0" and reads back as the integer 0.
            settings[SettingNames.FrameRateLevel] = 0.ToString();
            // CameraName starts as null, and its getter returns the stored string without parsing,
            // so callers see null until a name is set.
            settings[SettingNames.CameraName] = null;
            // other camera settings
            settings[SettingNames.Exposure] = 0.ToString();
            settings[SettingNames.AutoExposure] = false.ToString();
            settings[SettingNames.Gain] = 0.ToString();
            settings[SettingNames.AutoExposureTarget] = 0.ToString();
            settings[SettingNames.Hue] = 0.ToString();
            settings[SettingNames.Saturation] = 0.ToString();
            // The name text of Bgr24 is stored here, and the PixelFormat getter turns that text
            // back into a PixelFormat through PixelFormatConverter.
            settings[SettingNames.PixelFormat] = PixelFormats.Bgr24.ToString();
            // The enum member name is stored here and read back case-insensitively by the
            // ColorMode getter.
            settings[SettingNames.ColorMode] = ColorModes.Color.ToString();
            settings[SettingNames.Brightness] = 0.ToString();
            settings[SettingNames.Contrast] = 0.ToString();
            settings[SettingNames.Gamma] = 0.ToString();
            // All eight level-range bounds start at 0, so low equals high for every channel until
            // they are set; nothing in this class checks that a low bound stays below its high
            // bound.
            settings[SettingNames.LevelRangeRedLow] = 0.ToString();
            settings[SettingNames.LevelRangeRedHigh] = 0.ToString();
            settings[SettingNames.LevelRangeGreenLow] = 0.ToString();
            settings[SettingNames.LevelRangeGreenHigh] = 0.ToString();
            settings[SettingNames.LevelRangeBlueLow] = 0.ToString();
            settings[SettingNames.LevelRangeBlueHigh] = 0.ToString();
            settings[SettingNames.LevelRangeGrayLow] = 0.ToString();
            settings[SettingNames.LevelRangeGrayHigh] = 0.ToString();
            settings[SettingNames.WhiteBalance] = 0.ToString();
            settings[SettingNames.WhiteBalanceTint] = 0.ToString();
            settings[SettingNames.FlipHorizontal] = false.ToString();
            settings[SettingNames.FlipVertical] = false.ToString();
            // The enum member name is stored here, and the PowerlineFrequency getter reads it back
            // with a case-sensitive Enum.Parse.
            settings[SettingNames.PowerlineFrequency] = PowerlineFrequencies.Frequency60Hz.ToString();
            settings[SettingNames.RealTime] = false.ToString();
            settings[SettingNames.SensorTemperature] = 0.ToString();
            settings[SettingNames.LinearToneMapping] = false.ToString();
            settings[SettingNames.CurveToneMapping] = false.ToString();
        }

        #region public properties

        public Resolution Resolution
        {
            // The getter depends on Resolution.Parse accepting the exact text that
            // Resolution.ToString writes in the setter, so those two methods must stay in step.
            get { return Resolution.Parse(settings[SettingNames.Resolution]); }
            set
            {
                settings[SettingNames.Resolution] = value.ToString();
                // Every setter stores the new text first and only then calls OnChanged(true), so
                // whatever OnChanged does already sees the new value.
                OnChanged(true);
            }
        }

        public int FrameRateLevel
        {
            // int.Parse and int.ToString both use the current culture, so a stored number reads
            // back unchanged as long as the culture stays the same between write and read; for
            // example, setting 3 stores "3" and a later read returns 3.
            get { return int.Parse(settings[SettingNames.FrameRateLevel]); }
            set
            {
                settings[SettingNames.FrameRateLevel] = value.ToString();
                OnChanged(true);
            }
        }

        public string CameraName
        {
            get { return settings[SettingNames.CameraName]; }
            set
            {
                // The value is stored exactly as given, null included, with no check or trimming.
                settings[SettingNames.CameraName] = value;
                OnChanged(true);
            }
        }

        public PixelFormat PixelFormat
        {
            // A new PixelFormatConverter is created on each read, and its object result is cast to
            // PixelFormat. For example, the default text Bgr24 converts back to
            // PixelFormats.Bgr24.
            get { return (PixelFormat)(new PixelFormatConverter().ConvertFromString(settings[SettingNames.PixelFormat])); }
            set
            {
                // The stored text is the PixelFormat's ToString form, which is what the getter's
                // converter must be able to read back.
                settings[SettingNames.PixelFormat] = value.ToString();
                OnChanged(true);
            }
        }

        public int Exposure
        {
            get { return int.Parse(settings[SettingNames.Exposure]); }
            set
            {
                settings[SettingNames.Exposure] = value.ToString();
                OnChanged(true);
            }
        }

        public int Gain
        {
            get { return int.Parse(settings[SettingNames.Gain]); }
            set
            {
                settings[SettingNames.Gain] = value.ToString();
                OnChanged(true);
            }
        }

        public int AutoExposureTarget
        {
            get { return int.Parse(settings[SettingNames.AutoExposureTarget]); }
            set
            {
                settings[SettingNames.AutoExposureTarget] = value.ToString();
                OnChanged(true);
            }
        }

        public bool AutoExposure
        {
            // bool.ToString writes "True" or "False", and bool.Parse accepts these
            // case-insensitively, so flags survive the round trip; any other text makes the getter
            // throw.
            get { return bool.Parse(settings[SettingNames.AutoExposure]); }
            set
            {
                settings[SettingNames.AutoExposure] = value.ToString();
                OnChanged(true);
            }
        }

        public ColorModes ColorMode
        {
            get {
                ColorModes cm;
                // TryParse ignores case, so stored text such as "COLOR" still gives Color. A
                // numeric string also parses, even when it matches no named member.
                if (Enum.TryParse<ColorModes>(settings[SettingNames.ColorMode], true, out cm))
                    return cm;
                // Text that is not a member name and not a number gives Color here instead of
                // throwing, unlike every other parsing getter in this class.
                return ColorModes.Color;
            }
            set
            {
                settings[SettingNames.ColorMode] = value.ToString();
                OnChanged(true);
            }
        }

        public int Brightness
        {
            // Like the other integer settings, nothing here limits the range; any int round-trips
            // through its text.
            get { return int.Parse(settings[SettingNames.Brightness]); }
            set
            {
                settings[SettingNames.Brightness] = value.ToString();
                OnChanged(true);
            }
        }

        public int Contrast
        {
            get { return int.Parse(settings[SettingNames.Contrast]); }
            set
            {
                settings[SettingNames.Contrast] = value.ToString();
                OnChanged(true);
            }
        }

        public int Gamma
        {
            get { return int.Parse(settings[SettingNames.Gamma]); }
            set
            {
                settings[SettingNames.Gamma] = value.ToString();
                OnChanged(true);
            }
        }

        public int Hue
        {
            get { return int.Parse(settings[SettingNames.Hue]); }
            set
            {
                settings[SettingNames.Hue] = value.ToString();
                OnChanged(true);
            }
        }

        public int Saturation
        {
            get { return int.Parse(settings[SettingNames.Saturation]); }
            set
            {
                settings[SettingNames.Saturation] = value.ToString();
                OnChanged(true);
            }
        }

        /// <summary>
        /// Each level-range bound is a separate property with its own OnChanged call, so setting
        /// both the low and the high bound of one channel raises two changes, one after the other.
        /// </summary>
        public int LevelRangeRedLow
        {
            get { return int.Parse(settings[SettingNames.LevelRangeRedLow]); }
            set
            {
                settings[SettingNames.LevelRangeRedLow] = value.ToString();
                OnChanged(true);
            }
        }

        public int LevelRangeRedHigh
        {
            get { return int.Parse(settings[SettingNames.LevelRangeRedHigh]); }
            set
            {
                settings[SettingNames.LevelRangeRedHigh] = value.ToString();
                OnChanged(true);
            }
        }

        public int LevelRangeGreenLow
        {
            get { return int.Parse(settings[SettingNames.LevelRangeGreenLow]); }
            set
            {
                settings[SettingNames.LevelRangeGreenLow] = value.ToString();
                OnChanged(true);
            }
        }

        public int LevelRangeGreenHigh
        {
            get { return int.Parse(settings[SettingNames.LevelRangeGreenHigh]); }
            set
            {
                settings[SettingNames.LevelRangeGreenHigh] = value.ToString();
                OnChanged(true);
            }
        }

        public int LevelRangeBlueLow
        {
            get { return int.Parse(settings[SettingNames.LevelRangeBlueLow]); }
            set
            {
                settings[SettingNames.LevelRangeBlueLow] = value.ToString();
                OnChanged(true);
            }
        }

        public int LevelRangeBlueHigh
        {
            get { return int.Parse(settings[SettingNames.LevelRangeBlueHigh]); }
            set
            {
                settings[SettingNames.LevelRangeBlueHigh] = value.ToString();
                OnChanged(true);
            }
        }

        /// <summary>
        /// Gray bounds are stored alongside the red, green and blue bounds and are handled the same
        /// way.
        /// </summary>
        public int LevelRangeGrayLow
        {
            get { return int.Parse(settings[SettingNames.LevelRangeGrayLow]); }
            set
            {
                settings[SettingNames.LevelRangeGrayLow] = value.ToString();
                OnChanged(true);
            }
        }

        public int LevelRangeGrayHigh
        {
            get { return int.Parse(settings[SettingNames.LevelRangeGrayHigh]); }
            set
            {
                settings[SettingNames.LevelRangeGrayHigh] = value.ToString();
                OnChanged(true);
            }
        }

        public bool FlipHorizontal
        {
            // bool.Parse reads the flag back; the horizontal and vertical flips are independent,
            // so setting both is allowed.
            get { return bool.Parse(settings[SettingNames.FlipHorizontal]); }
            set
            {
                settings[SettingNames.FlipHorizontal] = value.ToString();
                OnChanged(true);
            }
        }

        public bool FlipVertical
        {
            get { return bool.Parse(settings[SettingNames.FlipVertical]); }
            set
            {
                settings[SettingNames.FlipVertical] = value.ToString();
                OnChanged(true);
            }
        }

        public int WhiteBalance
        {
            // White balance and its tint are separate keys, so changing one leaves the other as it
            // was.
            get { return int.Parse(settings[SettingNames.WhiteBalance]); }
            set
            {
                settings[SettingNames.WhiteBalance] = value.ToString();
                OnChanged(true);
            }
        }

        public int WhiteBalanceTint
        {
            get { return int.Parse(settings[SettingNames.WhiteBalanceTint]); }
            set
            {
                settings[SettingNames.WhiteBalanceTint] = value.ToString();
                OnChanged(true);
            }
        }

        public PowerlineFrequencies PowerlineFrequency
        {
            // Enum.Parse here is case-sensitive and throws on text that names no member, so this
            // getter has no fallback the way ColorMode does.
            get { return (PowerlineFrequencies)Enum.Parse(typeof(PowerlineFrequencies), settings[SettingNames.PowerlineFrequency]); }
            set
            {
                settings[SettingNames.PowerlineFrequency] = value.ToString();
                OnChanged(true);
            }
        }

        public bool RealTime
        {
            get { return bool.Parse(settings[SettingNames.RealTime]); }
            set
            {
                settings[SettingNames.RealTime] = value.ToString();
                OnChanged(true);
            }
        }

        public int SensorTemperature
        {
            // Stored and parsed like any other integer setting; its setter raises OnChanged just
            // as the adjustable settings do.
            get { return int.Parse(settings[SettingNames.SensorTemperature]); }
            set
            {
                settings[SettingNames.SensorTemperature] = value.ToString();
                OnChanged(true);
            }
        }
        
        /// <summary>
        /// Linear and curve tone mapping are two independent flags, and nothing in this class stops
        /// both from being true at once.
        /// </summary>
        public bool LinearToneMapping
        {
            get { return bool.Parse(settings[SettingNames.LinearToneMapping]); }
            set
            {
                settings[SettingNames.LinearToneMapping] = value.ToString();
                OnChanged(true);
            }
        }

        public bool CurveToneMapping
        {
            get { return bool.Parse(settings[SettingNames.CurveToneMapping]); }
            set
            {
                settings[SettingNames.CurveToneMapping] = value.ToString();
                OnChanged(true);
            }
        }

        #endregion

        /// <summary>
        /// These strings are the actual keys in the settings map, and the constructor and each
        /// property use the same constant. Changing a string therefore moves that setting to a new
        /// key for both of them at once.
        /// </summary>
        private static class SettingNames
        {
            #region base settings

            /// <summary>
            /// Resolution, frame rate level and camera name are the entries the constructor labels
            /// as base settings; the remaining keys are the camera-specific ones.
            /// </summary>
            public const string Resolution = "Resolution";
            public const string FrameRateLevel = "FrameRateLevel";
            public const string CameraName = "CameraName";

            #endregion

            #region Other camera settings

            public const string Brightness = "Brightness";
            public const string Contrast = "Contrast";
            public const string Gamma = "Gamma";
            public const string Exposure = "Exposure";
            public const string AutoExposure = "AutoExposure";
            public const string Gain = "Gain";
            public const string AutoExposureTarget = "AutoExposureTarget";
            public const string Hue = "Hue";
            public const string Saturation = "Saturation";
            public const string PixelFormat = "PixelFormat";
            public const string FlipHorizontal = "FlipHorizontal";
            public const string FlipVertical = "FlipVertical";
            public const string ColorMode = "ColorMode";
            public const string WhiteBalance = "WhiteBalance";
            public const string WhiteBalanceTint = "WhiteBalanceTint";
            public const string PowerlineFrequency = "PowerlineFrequency";
            public const string RealTime = "RealTime";
            public const string SensorTemperature = "SensorTemperature";
            /// <summary>
            /// Each color channel, plus gray, has a low key and a high key, eight keys in all.
            /// </summary>
            public const string LevelRangeRedLow = "LevelRangeRedLow";
            public const string LevelRangeRedHigh = "LevelRangeRedHigh";
            public const string LevelRangeGreenLow = "LevelRangeGreenLow";
            public const string LevelRangeGreenHigh = "LevelRangeGreenHigh";
            public const string LevelRangeBlueLow = "LevelRangeBlueLow";
            public const string LevelRangeBlueHigh = "LevelRangeBlueHigh";
            public const string LevelRangeGrayLow = "LevelRangeGrayLow";
            public const string LevelRangeGrayHigh = "LevelRangeGrayHigh";
            /// <summary>
            /// The two tone-mapping keys are the last entries, and each backs one of the
            /// independent boolean properties.
            /// </summary>
            public const string LinearToneMapping = "LinearToneMapping";
            public const string CurveToneMapping = "CurveToneMapping";
            #endregion
        }
    }
}
