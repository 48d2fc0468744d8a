/*
 * Holds a camera's settings as strings in the inherited settings dictionary, one entry per key in
 * SettingNames, and exposes each as a typed property. The constructor seeds every key with a
 * default, so each getter finds its entry on a freshly built object. Getters parse the stored text
 * on every read, and setters format the value back to text. Every setter then calls the base
 * OnChanged with its default postponement, so a burst of property writes is reported as a single
 * Changed event after the base class delay rather than one event per write.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.DS
{
    public class CameraSettings : CameraSettingsBase
    {
        public CameraSettings()
        {
            // Defaults go straight into the dictionary instead of through the property setters, so
            // building an instance starts no change timer and raises no Changed event. They are
            // stored in the text form the getters expect, such as "False" for booleans and the
            // PixelFormat.ToString text for pixel formats.
            settings[SettingNames.Resolution] = new Resolution(640, 480).ToString();
            settings[SettingNames.Framerate] = 30.ToString();
            settings[SettingNames.Brightness] = 0.ToString();
            settings[SettingNames.Contrast] = 0.ToString();
            settings[SettingNames.Gamma] = 100.ToString();
            settings[SettingNames.Exposure] = 10.ToString();
            settings[SettingNames.AutoExposure] = false.ToString();
            settings[SettingNames.Hue] = 0.ToString();
            settings[SettingNames.Saturation] = 128.ToString();
            settings[SettingNames.ColorMode] = PixelFormats.Bgr24.ToString();
            settings[SettingNames.ColorEnable] = 0.ToString();
            settings[SettingNames.FlipHorizontal] = false.ToString();
            settings[SettingNames.FlipVertical] = false.ToString();
            settings[SettingNames.PixelFormat] = PixelFormats.Bgr24.ToString();
            settings[SettingNames.Sharpness] = 0.ToString();
            settings[SettingNames.WhiteBalance] = 4000.ToString();
            settings[SettingNames.AutoWhiteBalance] = false.ToString();
            settings[SettingNames.BacklightCompensation] = 0.ToString();
            settings[SettingNames.Gain] = 0.ToString();
            settings[SettingNames.PowerlineFrequency] = 0.ToString();
            settings[SettingNames.AutoExposurePriority] = false.ToString();
        }

        /// <summary>
        /// These strings are the dictionary keys that the base class reads and writes as XML, so
        /// renaming one leaves values saved under the old key unreachable through the property;
        /// note that the constant Framerate maps to the key "FrameRate".
        /// </summary>
        private class SettingNames
        {
            public const string Resolution = "Resolution";
            public const string Framerate = "FrameRate";
            public const string Brightness = "Brightness";
            public const string Contrast = "Contrast";
            public const string Gamma = "Gamma";
            public const string Exposure = "Exposure";
            public const string AutoExposure = "AutoExposure";
            public const string Hue = "Hue";
            public const string Saturation = "Saturation";
            public const string PixelFormat = "PixelFormat";
            public const string FlipHorizontal = "FlipHorizontal";
            public const string FlipVertical = "FlipVertical";
            public const string Sharpness = "Sharpness";
            public const string ColorMode = "ColorMode";
            public const string ColorEnable = "ColorEnable";
            public const string WhiteBalance = "WhiteBalance";
            public const string AutoWhiteBalance = "AutoWhiteBalance";
            public const string BacklightCompensation = "BacklightCompensation";
            public const string Gain = "Gain";
            public const string PowerlineFrequency = "PowerlineFrequency";
            public const string AutoExposurePriority = "AutoExposurePriority";
        }

        public Resolution Resolution
        {
            // Parsed on each read rather than cached, so whatever text the setter or ReadXml last
            // stored is what Resolution.Parse receives.
            get { return Resolution.Parse(settings[SettingNames.Resolution]); }
            set
            {
                // Writing the same value again still calls OnChanged and restarts the delay,
                // because the setters do not compare against the stored text.
                settings[SettingNames.Resolution] = value.ToString();
                OnChanged();
            }
        }

        public float FrameRate
        {
            // Both directions use the invariant culture, so 29.97 is stored as "29.97" and reads
            // back unchanged under any current culture; text that uses a comma as the decimal
            // separator misreads, because "29,97" parses as 2997, with the comma taken as a group
            // separator.
            get { return float.Parse(settings[SettingNames.Framerate], CultureInfo.InvariantCulture); }
            set
            {
                settings[SettingNames.Framerate] = value.ToString(CultureInfo.InvariantCulture);
                OnChanged();
            }
        }

        public int Brightness
        {
            // The int properties format and parse with the current culture, and int.Parse throws
            // FormatException on text that is not a whole number, such as an empty entry or "1.5".
            get { return int.Parse(settings[SettingNames.Brightness]); }
            set
            {
                settings[SettingNames.Brightness] = value.ToString();
                OnChanged();
            }
        }

        public int Contrast
        {
            get { return int.Parse(settings[SettingNames.Contrast]); }
            set
            {
                settings[SettingNames.Contrast] = value.ToString();
                OnChanged();
            }
        }

        public int Gamma
        {
            get { return int.Parse(settings[SettingNames.Gamma]); }
            set
            {
                settings[SettingNames.Gamma] = value.ToString();
                OnChanged();
            }
        }

        public int Exposure
        {
            get { return int.Parse(settings[SettingNames.Exposure]); }
            set
            {
                settings[SettingNames.Exposure] = value.ToString();
                OnChanged();
            }
        }

        public Boolean AutoExposure
        {
            // bool.ToString writes "True" or "False", which Boolean.Parse accepts
            // case-insensitively and with surrounding whitespace; text such as "1" or "yes" throws
            // FormatException.
            get { return Boolean.Parse(settings[SettingNames.AutoExposure]); }
            set
            {
                settings[SettingNames.AutoExposure] = value.ToString();
                OnChanged();
            }
        }

        public int Hue
        {
            get { return int.Parse(settings[SettingNames.Hue]); }
            set
            {
                settings[SettingNames.Hue] = value.ToString();
                OnChanged();
            }
        }

        public int Saturation
        {
            get { return int.Parse(settings[SettingNames.Saturation]); }
            set
            {
                settings[SettingNames.Saturation] = value.ToString();
                OnChanged();
            }
        }

        public PixelFormat PixelFormat
        {
            // The stored text is the PixelFormat.ToString form, by default that of
            // PixelFormats.Bgr24. PixelFormatConverter turns it back into a PixelFormat, and the
            // cast is needed because ConvertFromString returns object.
            get { return (PixelFormat) (new PixelFormatConverter().ConvertFromString(settings[SettingNames.PixelFormat])); }
            set
            {
                settings[SettingNames.PixelFormat] = value.ToString();
                OnChanged();
            }
        }

        public Boolean FlipHorizontal
        {
            get { return Boolean.Parse(settings[SettingNames.FlipHorizontal]); }
            set
            {
                settings[SettingNames.FlipHorizontal] = value.ToString();
                OnChanged();
            }
        }

        public Boolean FlipVertical
        {
            get { return Boolean.Parse(settings[SettingNames.FlipVertical]); }
            set
            {
                settings[SettingNames.FlipVertical] = value.ToString();
                OnChanged();
            }
        }

        public int ColorEnable
        {
            get { return int.Parse(settings[SettingNames.ColorEnable]); }
            set
            {
                settings[SettingNames.ColorEnable] = value.ToString();
                OnChanged();
            }
        }

        public int WhiteBalance
        {
            get { return int.Parse(settings[SettingNames.WhiteBalance]); }
            set
            {
                settings[SettingNames.WhiteBalance] = value.ToString();
                OnChanged();
            }
        }

        public Boolean AutoWhiteBalance
        {
            get { return Boolean.Parse(settings[SettingNames.AutoWhiteBalance]); }
            set
            {
                settings[SettingNames.AutoWhiteBalance] = value.ToString();
                OnChanged();
            }
        }

        public int BacklightCompensation
        {
            get { return int.Parse(settings[SettingNames.BacklightCompensation]); }
            set
            {
                settings[SettingNames.BacklightCompensation] = value.ToString();
                OnChanged();
            }
        }

        public int Gain
        {
            get { return int.Parse(settings[SettingNames.Gain]); }
            set
            {
                settings[SettingNames.Gain] = value.ToString();
                OnChanged();
            }
        }

        public int Sharpness
        {
            get { return int.Parse(settings[SettingNames.Sharpness]); }
            set
            {
                settings[SettingNames.Sharpness] = value.ToString();
                OnChanged();
            }
        }

        public int PowerlineFrequency
        {
            get { return int.Parse(settings[SettingNames.PowerlineFrequency]); }
            set
            {
                settings[SettingNames.PowerlineFrequency] = value.ToString();
                OnChanged();
            }
        }

        public Boolean AutoExposurePriority
        {
            get { return Boolean.Parse(settings[SettingNames.AutoExposurePriority]); }
            set
            {
                settings[SettingNames.AutoExposurePriority] = value.ToString();
                OnChanged();
            }
        }
    }
}
