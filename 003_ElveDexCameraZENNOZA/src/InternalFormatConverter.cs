using System.Windows.Media;

using ElveDex.Camera.ZENNOZA.Com.Interfaces;

namespace ElveDex.Camera.ZENNOZA
{
    class InternalFormatConverter
    {
        public static COLOR_MODE ToInternalColorMode(PixelFormat pixelFormat)
        {
            // Any format other than Bgr24 or Gray8 falls back to BGR888, so an unsupported format
            // silently becomes colour.
            if (pixelFormat == System.Windows.Media.PixelFormats.Bgr24)
                return COLOR_MODE.COLOR_MODE_BGR888;
            else if (pixelFormat == System.Windows.Media.PixelFormats.Gray8)
                return COLOR_MODE.COLOR_MODE_FULL;
            else
                return COLOR_MODE.COLOR_MODE_BGR888;
        }

        public static PixelFormat FromInternalColorMode(COLOR_MODE colorMode)
        {
            switch (colorMode)
            {
                case COLOR_MODE.COLOR_MODE_FULL:
                    // Full colour mode corresponds to 8-bit grey here.
                    return System.Windows.Media.PixelFormats.Gray8;
                case COLOR_MODE.COLOR_MODE_BGR888:
                    return System.Windows.Media.PixelFormats.Bgr24;
                // Bayer and any unknown mode both report Bgr24, so this mapping does not
                // round-trip through ToInternalColorMode.
                case COLOR_MODE.COLOR_MODE_BAYER:
                    return System.Windows.Media.PixelFormats.Bgr24;
                default:
                    return System.Windows.Media.PixelFormats.Bgr24;
            }
        }
    }
}
