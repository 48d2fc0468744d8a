/*
 * Holds one camera's parameters in the inherited settings dictionary under the string keys below,
 * with defaults filled in by the constructor. Pixel format, resolution and flip mode are stored as
 * strings and parsed back on every read. Contrast, exposure and the gains are stored as boxed
 * ints. Each setter writes the dictionary and then calls OnChanged, so the base class raises one
 * delayed Changed notification for a burst of edits.
 */
using System.Windows.Media;

using ElveDex.Camera.Interfaces;
using ElveDex.Camera.ZENNOZA.Com.Interfaces;

namespace ElveDex.Camera.ZENNOZA
{
    public class CameraSettings : CameraSettingsBase
    {
        /// <summary>
        /// Keys into the inherited settings dictionary, which the constructor defaults, the
        /// properties and the XML serialization all share.
        /// </summary>
        const string PIXELFORMAT = "PixelFormat";
        const string RESOLUTION = "Resolution";
        const string FLIPMODE = "FlipMode";
        const string CONTRAST = "Contrast";
        const string EXPOSURE = "Exposure";
        const string GAIN = "Gain";
        const string GAINR = "GainR";
        const string GAING = "GainG";
        const string GAINB = "GainB";

        /// <summary>
        /// Every key gets a value here, so each getter finds an entry before any setter or ReadXml
        /// call.
        /// </summary>
        public CameraSettings()
        {
            settings[PIXELFORMAT] = PixelFormats.Bgr24.ToString();
            settings[RESOLUTION] = new Resolution(1280, 1024).ToString();
            settings[FLIPMODE] = FLIP_MODE.FLIP_NATURAL.ToString();
            // The numeric settings are stored as boxed ints, and the getters unbox them with
            // (int), so a value stored under these keys must be exactly an int.
            settings[CONTRAST] = 16;
            settings[EXPOSURE] = 100;
            settings[GAIN] = 32;
            settings[GAINR] = 500;
            settings[GAINB] = 500;
            settings[GAING] = 500;
        }

        public PixelFormat PixelFormat
        {
            // The string is parsed back on every read, with a new converter each time, so the
            // setter's ToString output must be a form the converter accepts.
            get { return (PixelFormat)new PixelFormatConverter().ConvertFromString((string)settings[PIXELFORMAT]); }
            set
            {
                settings[PIXELFORMAT] = value.ToString();
                // OnChanged only rearms the base class timer. Setting several properties within
                // 200 ms produces a single Changed event.
                OnChanged();
            }
        }

        public Resolution Resolution
        {
            // Round-trips through ToString and Resolution.Parse, so those two must stay
            // compatible.
            get { return Resolution.Parse((string)settings[RESOLUTION]); }
            set
            {
                settings[RESOLUTION] = value.ToString();
                OnChanged();
            }
        }

        public FLIP_MODE FlipMode
        {
            // The setter stores the member name, such as "FLIP_NATURAL", which Enum.Parse turns
            // back into the value. A name that is not a member throws ArgumentException.
            get { return (FLIP_MODE)System.Enum.Parse(typeof(FLIP_MODE), (string)settings[FLIPMODE]); }
            set
            {
                settings[FLIPMODE] = value.ToString();
                OnChanged();
            }
        }

        public int Contrast
        {
            get { return (int)settings[CONTRAST]; }
            set
            {
                settings[CONTRAST] = value;
                OnChanged();
            }
        }

        public int Exposure
        {
            get { return (int)settings[EXPOSURE]; }
            set
            {
                settings[EXPOSURE] = value;
                OnChanged();
            }
        }

        public int Gain
        {
            get { return (int)settings[GAIN]; }
            set
            {
                settings[GAIN] = value;
                OnChanged();
            }
        }

        public int GainR
        {
            get { return (int)settings[GAINR]; }
            set
            {
                settings[GAINR] = value;
                OnChanged();
            }
        }

        public int GainG
        {
            get { return (int)settings[GAING]; }
            set
            {
                settings[GAING] = value;
                OnChanged();
            }
        }

        public int GainB
        {
            get { return (int)settings[GAINB]; }
            set
            {
                settings[GAINB] = value;
                OnChanged();
            }
        }
    }
}
