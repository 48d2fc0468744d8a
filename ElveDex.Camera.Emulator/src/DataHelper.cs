/*
 * Computes row padding and whole image buffer sizes in bytes from a width, height and WPF pixel
 * format. Buffer size builds on the bytes-per-pixel and padding helpers below.
 */
using System;
using System.Windows.Media;

namespace ElveDex.Camera.Emulator {
    public static class DataHelper {
        public static Int32 CalcImageBufferSize(Int32 width, Int32 height, PixelFormat pixelFormat) {
            var bytesPerPixel = GetBytesPerPixel(pixelFormat);

            var padding = GetPadding(width, pixelFormat);
            // For example, width 3 and height 2 in a 24-bit format give (3*3 + 3) * 2 = 24 bytes.
            return (bytesPerPixel * width + padding) * height;
        }

        public static Int32 GetPadding(Int32 width, PixelFormat pixelFormat) {
            var bytesPerPixel = GetBytesPerPixel(pixelFormat);
            // Multiplication and modulo bind left to right, so this is 4 - ((bytes * width) % 4);
            // width 3 at 3 bytes gives 9 % 4 = 1, so the padding is 3.
            return 4 - bytesPerPixel * width % 4;
        }

        public static Int32 GetBytesPerPixel(PixelFormat pixelFormat) {
            return GetBitsPerPixel(pixelFormat) / 8;
        }

        public static Int32 GetBitsPerPixel(PixelFormat pixelFormat) {
            // If reading BitsPerPixel throws, the format is treated as 8 bits, which is one byte
            // per pixel.
            try {
                return pixelFormat.BitsPerPixel;
            }
            catch (Exception) {
                return 8;
            }
        }
    }
}
