/*
 * A typed view over string entries in the base class's settings dictionary, one entry per
 * SettingNames key. The constructor writes every entry, so no getter on a freshly built object
 * meets a missing key. Every setter stores the value's text and then calls OnChanged, even when
 * the value is unchanged. Failures show up only when a property is read: a bad integer, boolean or
 * strictly parsed enum text throws there. Integers use the current culture, the frame rate the
 * invariant one, booleans and enums their names, and the pixel format the WPF converter.
 */
namespace ElveDex.Camera.ValneRa.Settings
{
    using System;
    using System.Globalization;
    using System.Windows.Media;
    using Interfaces;
    using CCI;
    using DS;
    
    /// <summary>
    /// Every setting is kept as a string keyed by name, so it serializes as plain text; each typed
    /// getter parses on every read.
    /// </summary>
    public class CameraSettings : CameraSettingsBase
    {
		/// <summary>
		/// One key per property; that property's getter and setter both index the dictionary by it,
		/// so changing a key's text changes which stored entry the property uses.
		/// </summary>
		private class SettingNames
		{
			internal const string Resolution = "Resolution";
            internal const string Framerate = "FrameRate";
            internal const string Brightness = "Brightness";
            internal const string Contrast = "Contrast";
            internal const string Gamma = "Gamma";
            internal const string Exposure = "Exposure";
            internal const string Gain = "Gain";
            internal const string AutoExposure = "AutoExposure";
            internal const string AutoExposureTarget = "AutoExposureTarget";
            internal const string Hue = "Hue";
            internal const string Saturation = "Saturation";
            internal const string PixelFormat = "PixelFormat";
            internal const string ColorMode = "ColorMode";
            internal const string FlipHorizontal = "FlipHorizontal";
            internal const string FlipVertical = "FlipVertical";
            internal const string Sharpness = "Sharpness";
			internal const string ColorEnable = "ColorEnable";
			internal const string WhiteBalanceMode = "WhiteBalanceMode";
			internal const string WhiteBalanceRedGain = "WhiteBalanceRedGain";
			internal const string WhiteBalanceBlueGain = "WhiteBalanceBlueGain";
			internal const string BacklightCompensation = "BacklightCompensation";
			internal const string PowerlineFrequency = "PowerlineFrequency";
			internal const string AutoExposurePriority = "AutoExposurePriority";
			internal const string Denoise = "Denoise";
		}

		/// <summary>
		/// These defaults differ from the camera defaults in XCAM1080Info, for example Exposure 10
		/// here against 16 there.
		/// </summary>
		public CameraSettings()
            : base()
        {
            // Stored as Resolution's ToString text and read back with Resolution.Parse, so those
            // two must stay in step for the round trip.
            settings[SettingNames.Resolution] = new Resolution(640, 480).ToString();
            // 30.ToString() uses the current culture, but an integer gives "30" in every culture,
            // so the invariant parse in FrameRate still reads it.
            settings[SettingNames.Framerate] = 30.ToString();
            settings[SettingNames.Brightness] = 0.ToString();
            settings[SettingNames.Contrast] = 0.ToString();
            // Gamma 100 and Saturation 128 are the only nonzero integer defaults besides the
            // resolution, frame rate and exposure.
            settings[SettingNames.Gamma] = 100.ToString();
            settings[SettingNames.Exposure] = 10.ToString();
            // bool.ToString gives "False", which Boolean.Parse reads back; Boolean.Parse also
            // accepts any letter case.
            settings[SettingNames.AutoExposure] = false.ToString();
            settings[SettingNames.AutoExposureTarget] = 0.ToString();
            settings[SettingNames.Hue] = 0.ToString();
            settings[SettingNames.Saturation] = 128.ToString();
            settings[SettingNames.ColorMode] = ColorModes.Color.ToString();
            settings[SettingNames.FlipHorizontal] = false.ToString();
            settings[SettingNames.FlipVertical] = false.ToString();
            settings[SettingNames.PixelFormat] = PixelFormats.Bgr24.ToString();
            settings[SettingNames.Sharpness] = 0.ToString();
			settings[SettingNames.ColorEnable] = 0.ToString();
			// Enum entries hold the member name, here "Auto", which Enum.Parse or Enum.TryParse
			// turns back into the value.
			settings[SettingNames.WhiteBalanceMode] = WhiteBalanceModes.Auto.ToString();
			settings[SettingNames.WhiteBalanceRedGain] = 0.ToString();
			settings[SettingNames.WhiteBalanceBlueGain] = 0.ToString();
			settings[SettingNames.BacklightCompensation] = 0.ToString();
			settings[SettingNames.Gain] = 0.ToString();
			settings[SettingNames.PowerlineFrequency] = PowerlineFrequencies.Frequency50Hz.ToString();
			settings[SettingNames.AutoExposurePriority] = false.ToString();
			settings[SettingNames.Denoise] = 0.ToString();
        }

		public Resolution Resolution
        {
            get
            {
                return Resolution.Parse(settings[SettingNames.Resolution]);
            }

            set
            {
                settings[SettingNames.Resolution] = value.ToString();
                // The text is written before OnChanged, so a handler that reads the property
                // already sees the new value.
                OnChanged();
            }
        }

		public float FrameRate
        {
            get
            {
                // Float text is written and read with the invariant culture so "29.97" survives a
                // locale that uses a comma decimal separator.
                return Single.Parse(settings[SettingNames.Framerate], CultureInfo.InvariantCulture);
            }

            set
            {
                settings[SettingNames.Framerate] = value.ToString(CultureInfo.InvariantCulture);
                OnChanged();
            }
        }

		public int Brightness
        {
            get
            {
                // The integer getters parse with the current culture and throw FormatException if
                // a loaded file holds non-numeric text.
                return Int32.Parse(settings[SettingNames.Brightness]);
            }

            set
            {
                // Written and parsed with the same current culture, so an integer round-trips as
                // long as the culture is the same at write and read.
                settings[SettingNames.Brightness] = value.ToString();
                OnChanged();
            }
        }

		public int Contrast
        {
            get
            {
                return Int32.Parse(settings[SettingNames.Contrast]);
            }

            set
            {
                settings[SettingNames.Contrast] = value.ToString();
                OnChanged();
            }
        }

		public int Gamma
        {
            get
            {
                return Int32.Parse(settings[SettingNames.Gamma]);
            }

            set
            {
                settings[SettingNames.Gamma] = value.ToString();
                OnChanged();
            }
        }

		public int Exposure
        {
            get
            {
                return Int32.Parse(settings[SettingNames.Exposure]);
            }

            set
            {
                settings[SettingNames.Exposure] = value.ToString();
                OnChanged();
            }
        }

		public bool AutoExposure
        {
            get
            {
                // Boolean.Parse accepts only true or false text, in any case and with surrounding
                // white space; anything else, such as "1", throws FormatException.
                return Boolean.Parse(settings[SettingNames.AutoExposure]);
            }

            set
            {
				settings[SettingNames.AutoExposure] = value.ToString();
                OnChanged();
            }
        }

		public int Gain
        {
            get
            {
                return Int32.Parse(settings[SettingNames.Gain]);
            }

            set
            {
                settings[SettingNames.Gain] = value.ToString();
                OnChanged();
            }
        }

		public int AutoExposureTarget
        {
            get
            {
                return Int32.Parse(settings[SettingNames.AutoExposureTarget]);
            }

            set
            {
                settings[SettingNames.AutoExposureTarget] = value.ToString();
                OnChanged();
            }
        }

		public int Hue
        {
            get
            {
                return Int32.Parse(settings[SettingNames.Hue]);
            }

            set
            {
                settings[SettingNames.Hue] = value.ToString();
                OnChanged();
            }
        }

		public int Saturation
        {
            get
            {
                return Int32.Parse(settings[SettingNames.Saturation]);
            }

            set
            {
                settings[SettingNames.Saturation] = value.ToString();
                OnChanged();
            }
        }

		public PixelFormat PixelFormat
        {
            get
            {
                // The WPF PixelFormatConverter turns the stored name, such as "Bgr24", back into a
                // PixelFormat.
                var converter = new PixelFormatConverter();
                return (PixelFormat)converter.ConvertFromString(settings[SettingNames.PixelFormat]);
            }

            set
            {
                // Stores the text that the getter hands to PixelFormatConverter; a name the
                // converter does not know fails on the next read, not here.
                settings[SettingNames.PixelFormat] = value.ToString();
                OnChanged();
            }
        }

		public ColorModes ColorMode
        {
            get
            {
                // Parsing here ignores case, and unknown or missing text falls back to Color
                // instead of throwing.
                return
                    Enum.TryParse(settings[SettingNames.ColorMode], true, out ColorModes result)
                        ? result
                        : ColorModes.Color;
            }

            set
            {
                // Any stored text that is not a ColorModes name reads as Color, but the bad text
                // stays in the dictionary until the next write.
                settings[SettingNames.ColorMode] = value.ToString();
                OnChanged();
            }
        }

		public bool FlipHorizontal
        {
            get
            {
                return Boolean.Parse(settings[SettingNames.FlipHorizontal]);
            }

            set
            {
                settings[SettingNames.FlipHorizontal] = value.ToString();
                // Horizontal and vertical flips are separate entries; no flip mode key is stored.
                OnChanged();
            }
        }
		public bool FlipVertical
        {
            get
            {
                return Boolean.Parse(settings[SettingNames.FlipVertical]);
            }

            set
            {
                settings[SettingNames.FlipVertical] = value.ToString();
                OnChanged();
            }
        }

		/// <summary>
		/// Stored as an int, not a bool, and it defaults to 0.
		/// </summary>
		public int ColorEnable
		{
			get
			{
				// Parsed as an integer, so only numeric text works here; stored "True" or "False"
				// would throw.
				return Int32.Parse(settings[SettingNames.ColorEnable]);
			}

			set
			{
				settings[SettingNames.ColorEnable] = value.ToString();
				OnChanged();
			}
		}

		public WhiteBalanceModes WhiteBalanceMode
		{
			get
			{
				// Unlike ColorMode, this parse is case sensitive and throws on unknown text.
				return (WhiteBalanceModes)Enum.Parse(
					typeof(WhiteBalanceModes),
					settings[SettingNames.WhiteBalanceMode]);
			}

			set
			{
				// Enum.Parse also accepts numeric text, so a stored "7" reads back as 7 cast to
				// WhiteBalanceModes even if no member has that value.
				settings[SettingNames.WhiteBalanceMode] = value.ToString();
				OnChanged();
			}
		}

		public int WhiteBalanceRedGain
		{
			get
			{
				return Int32.Parse(settings[SettingNames.WhiteBalanceRedGain]);
			}

			set
			{
				// The red and blue gains are stored whatever the white balance mode; nothing here
				// ties them to Manual.
				settings[SettingNames.WhiteBalanceRedGain] = value.ToString();
				OnChanged();
			}
		}

		public int WhiteBalanceBlueGain
		{
			get
			{
				return Int32.Parse(settings[SettingNames.WhiteBalanceBlueGain]);
			}

			set
			{
				settings[SettingNames.WhiteBalanceBlueGain] = value.ToString();
				OnChanged();
			}
		}

		/// <summary>
		/// Like AutoExposurePriority and Denoise, this has a constructor default (0 here), so
		/// reading it on a freshly built object never meets a missing key.
		/// </summary>
		public int BacklightCompensation
		{
			get
			{
				return Int32.Parse(settings[SettingNames.BacklightCompensation]);
			}

			set
			{
				settings[SettingNames.BacklightCompensation] = value.ToString();
				OnChanged();
			}
		}

		public int Sharpness
		{
			get
			{
				return Int32.Parse(settings[SettingNames.Sharpness]);
			}

			set
			{
				settings[SettingNames.Sharpness] = value.ToString();
				OnChanged();
			}
		}

		public PowerlineFrequencies PowerlineFrequency
		{
			get
			{
				// Throws on unknown text, like WhiteBalanceMode.
				return (PowerlineFrequencies)Enum.Parse(
					typeof(PowerlineFrequencies),
					settings[SettingNames.PowerlineFrequency]);
			}

			set
			{
				// Enum ToString gives "Frequency50Hz" for the default, which is the text the
				// getter's Enum.Parse expects.
				settings[SettingNames.PowerlineFrequency] = value.ToString();
				OnChanged();
			}
		}

		public bool AutoExposurePriority
		{
			get
			{
				// Follows the same rule as AutoExposure: "True" and "False" parse in any case, and
				// other text throws.
				return Boolean.Parse(settings[SettingNames.AutoExposurePriority]);
			}

			set
			{
				settings[SettingNames.AutoExposurePriority] = value.ToString();
				OnChanged();
			}
		}

		public int Denoise
		{
			get
			{
				return Int32.Parse(settings[SettingNames.Denoise]);
			}

			set
			{
				settings[SettingNames.Denoise] = value.ToString();
				OnChanged();
			}
		}
	}
}
