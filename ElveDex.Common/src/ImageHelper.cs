namespace ElveDex.Common
{
    public static class ImageHelper
    {
        /// <summary>
        /// Bytes per row with each row padded to a multiple of four bytes, as in Windows bitmaps:
        /// 24 bpp at width 1001 gives 3004.
        /// </summary>
        public static int CalculateStride(int bitsPerPixel, int width)
        {
            return (width * bitsPerPixel + 31) / 32 * 4;
        }
    }
}
