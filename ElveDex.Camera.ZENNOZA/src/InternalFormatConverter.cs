using System.Windows.Media;

using ElveDex.Camera.ZENNOZA.Com.Interfaces;

namespace ElveDex.Camera.ZENNOZA
{
    class InternalFormatConverter
    {
        public static COLOR_MODE ToInternalColorMode(PixelFormat pixelFormat)
        {
            // Any format other than Bgr24 or Gray8 falls back to RGB24, so an unsupported format
            // silently becomes colour.
            if (pixelFormat == System.Windows.Media.PixelFormats.Bgr24)
                return COLOR_MODE.COLOR_RGB24;
            else if (pixelFormat == System.Windows.Media.PixelFormats.Gray8)
                return COLOR_MODE.COLOR_GRAY;
            else
                return COLOR_MODE.COLOR_RGB24;
        }

        public static PixelFormat FromInternalColorMode(COLOR_MODE colorMode)
        {
            switch (colorMode)
            {
                case COLOR_MODE.COLOR_GRAY:
                    // The grey mode corresponds to 8-bit grey.
                    return System.Windows.Media.PixelFormats.Gray8;
                case COLOR_MODE.COLOR_RGB24:
                    return System.Windows.Media.PixelFormats.Bgr24;
                // Raw data and any other mode report Bgr24, so this mapping does not
                // round-trip through ToInternalColorMode.
                case COLOR_MODE.COLOR_RAWDATA:
                    return System.Windows.Media.PixelFormats.Bgr24;
                default:
                    return System.Windows.Media.PixelFormats.Bgr24;
            }
        }
    }
}
