/*
 * Copies a pixel buffer into a second, caller-owned buffer while flipping it, turning it by a
 * quarter or half turn, or combining a quarter turn with a vertical flip, working on unmanaged
 * memory through raw pointers. Every method takes source and target addresses, strides and pixel
 * formats, and branches on whether the target is Gray8. The Gray8 branch writes one byte per
 * target pixel, taking the first byte of each source pixel. The other branch moves each pixel as
 * one 4-byte int, except FlipVertical, which copies whole rows with the C runtime memcpy. Sizes
 * are not validated and nothing is allocated, so both buffers must already cover the requested
 * rows and strides.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace ElveDex.Camera.ZENNOZA {
    internal static class Transformations {
        // http://stackoverflow.com/questions/7609904/whats-the-clr-equivalent-of-cs-stdio-h
        // http://msdn.microsoft.com/en-us/library/aa145708(v=vs.60).aspx
        [DllImport("msvcrt.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr memcpy(IntPtr dest, IntPtr src, int count);
        /// <summary>
        /// Writes the source rows in reverse order, so target row y comes from source row
        /// height-1-y. Height and width describe both images, since neither is turned.
        /// </summary>
        internal static void FlipVertical(IntPtr source, int sourceStride, PixelFormat sourcePixelFormat, IntPtr target, int targetStride,
                                          PixelFormat targetPixelFormat, int height, int width)
        {
            // it appears that the rotate functions need the width and height, not swapped when the target is gray
            if (targetPixelFormat == PixelFormats.Gray8) {
                unsafe {
                    byte* Src = (byte*)source.ToPointer();
                    byte* Dest = (byte*)target.ToPointer();
                    // Steps are counted in whole bytes per pixel: integer division makes 32 bits 4
                    // and 24 bits 3, and turns a format under 8 bits into 0.
                    int Pixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int Gray = targetPixelFormat.BitsPerPixel / 8;
                    // This is the padding after one target row's pixels: for width 640 and a
                    // target stride of 644, the pointer jumps 4 bytes.
                    int skipDest = targetStride - width * Gray;
                    // After a row, Src sits width*Pixelwidth bytes past that row's start, so
                    // subtracting this lands on the start of the row above. For example, width 4,
                    // 4-byte pixels and stride 16 leave Src 16 bytes past the start, and minus 32
                    // is exactly one stride back.
                    int skipSrc = width * Pixelwidth + sourceStride;
                    // Begins at the first byte of the last source row.
                    Src += sourceStride * (height - 1);
                    for (int y = 0; y < height; ++y) {
                        for (int x = 0; x < width; ++x) {
                            *Dest = *Src;
                            Dest += Gray;
                            Src += Pixelwidth;
                        }
                        Src -= skipSrc;
                        Dest += skipDest;
                    }
                }
            }
            else {
                // This branch starts from the last source row and copies rows whole, sourceStride
                // bytes each, including any padding.
                source = source + sourceStride * (height - 1);

                for (int y = 0; y < height; ++y) {
                    memcpy(target, source, sourceStride);
                    // The target advances by the source stride, so target rows are laid out with
                    // sourceStride; targetStride and both pixel formats play no part here.
                    target = target + sourceStride;
                    source = source - sourceStride;
                }
            }
        }
        
        /// <summary>
        /// Mirrors each row left to right: target pixel x of row y comes from source pixel
        /// width-1-x of the same row.
        /// </summary>
        internal static void FlipHorizontal(IntPtr source, int sourceStride, PixelFormat sourcePixelFormat, IntPtr target, int targetStride, 
                                            PixelFormat targetPixelFormat, int height, int width) {
            // it appears that the rotate functions need the width and height, not swapped when the target is gray
            if (targetPixelFormat == PixelFormats.Gray8) {
                unsafe {
                    byte* Src = (byte*)source.ToPointer();
                    byte* Dest = (byte*)target.ToPointer();
                    int Pixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int Gray = targetPixelFormat.BitsPerPixel / 8;
                    int skipDest = targetStride - width * Gray;
                    int skipSrc = width * Pixelwidth + sourceStride;
                    // Begins at the last pixel of the first source row.
                    Src += (width - 1) * Pixelwidth;
                    for (int y = 0; y < height; ++y) {
                        for (int x = 0; x < width; ++x) {
                            *Dest = *Src;
                            Dest += Gray;
                            Src -= Pixelwidth;
                        }
                        // The inner loop leaves Src one pixel before the row start, and adding
                        // width*Pixelwidth + sourceStride reaches the last pixel of the next row.
                        // For example, with width 4, 4-byte pixels and stride 16, -4 + 32 = 28,
                        // which is the last pixel of row 1.
                        Src += skipSrc;
                        Dest += skipDest;
                    }
                }
            }
            else {
                unsafe
                {
                    // The int pointers move 4 bytes per copy, one whole pixel for 32-bit formats,
                    // while every step is still counted in bytes through the byte* casts.
                    int* Src = (int*)source.ToPointer();
                    int* Dest = (int*)target.ToPointer();
                    int Pixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int RGB = targetPixelFormat.BitsPerPixel / 8;
                    int skipDest = targetStride - width * RGB;
                    int skipSrc = width * Pixelwidth + sourceStride;
                    Src = (int*)((byte*)Src + (width - 1) * Pixelwidth);
                    for (int y = 0; y < height; ++y)
                    {
                        for (int x = 0; x < width; ++x)
                        {
                            *Dest = *Src;
                            Dest = (int*)((byte*)Dest + RGB);
                            Src = (int*)((byte*)Src - Pixelwidth);
                        }
                        Src = (int*)((byte*)Src + skipSrc);
                        Dest = (int*)((byte*)Dest + skipDest);
                    }
                }

            }
        }

        /// <summary>
        /// Gives a half turn: target pixel (x, y) comes from source pixel (width-1-x, height-1-y),
        /// so the last source pixel is written first.
        /// </summary>
        internal static void Rotate180(
            IntPtr source,
            int sourceStride,
            PixelFormat sourcePixelFormat,
            IntPtr target,
            int targetStride,
            PixelFormat targetPixelFormat,
            int height,
            int width)
        {
            // it appears that the rotate functions need the width and height, not swapped when the target is gray
            if (targetPixelFormat == PixelFormats.Gray8) {
                unsafe {
                    byte* Src = (byte*)source.ToPointer();
                    byte* Dest = (byte*)target.ToPointer();
                    int Pixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int Gray = targetPixelFormat.BitsPerPixel / 8;
                    int skipDest = targetStride - width * Gray;
                    // Because Src walks backwards, this is only the source row padding. After a
                    // row, Src sits one pixel before the row start, and subtracting the padding as
                    // well puts it on the last pixel of the row above. With width 4, 4-byte pixels
                    // and stride 16 the padding is 0, and the -4 left after the row is already
                    // that pixel.
                    int skipSrc = sourceStride - width * Pixelwidth;
                    Src = Src + sourceStride * (height - 1) + (width - 1) * Pixelwidth;
                    for (int y = 0; y < height; ++y) {
                        for (int x = 0; x < width; ++x) {
                            *Dest = *Src;
                            Dest += Gray;
                            Src -= Pixelwidth;
                        }
                        Src -= skipSrc;
                        Dest += skipDest;
                    }
                }
            }
            else {
                unsafe
                {
                    // Same backward walk as the Gray8 branch, but copying 4 bytes per pixel.
                    int* Src = (int*)source.ToPointer();
                    int* Dest = (int*)target.ToPointer();
                    int iPixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int iRGB = targetPixelFormat.BitsPerPixel / 8;
                    int iSkipMainCanvas = targetStride - width * iRGB;
                    int iSkipCameraImage = sourceStride - width * iPixelwidth;

                    // Start at the end of Camera image.
                    Src = (int*)((byte*)Src + sourceStride * (height - 1) + (width - 1) * iPixelwidth);

                    for (int y = 0; y < height; ++y)
                    {
                        for (int x = 0; x < width; ++x)
                        {
                            *Dest = *Src;
                            Dest = (int*)((byte*)Dest + iRGB);

                            // Go backwards on each row
                            Src = (int*)((byte*)Src - iPixelwidth);
                        }
                        Src = (int*)((byte*)Src - iSkipCameraImage);
                        Dest = (int*)((byte*)Dest + iSkipMainCanvas);
                    }
                }
            }
        }

        /// <summary>
        /// Gives a quarter turn: target row y is source column y, read from the bottom source row
        /// upwards, so target pixel (x, y) comes from source column y, row targetWidth-1-x. The
        /// source must therefore have targetWidth rows and at least targetHeight columns.
        /// </summary>
        internal static void Rotate90(
            IntPtr source,
            int sourceStride,
            PixelFormat sourcePixelFormat,
            IntPtr target,
            int targetStride,
            PixelFormat targetPixelFormat,
            int targetHeight,
            int targetWidth)
        {
            // width holds the target width, which is also the number of source rows walked per
            // target row.
            int width = targetWidth;
            
            // it appears that the rotate functions need the width and height, not swapped when the target is gray
            if (targetPixelFormat == PixelFormats.Gray8) {
                unsafe {
                    byte* Src = (byte*)source.ToPointer();
                    byte* Dest = (byte*)target.ToPointer();
                    int Pixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int Gray = targetPixelFormat.BitsPerPixel / 8;
                    int skipDest = targetStride - targetWidth * Gray;
                    // Each inner loop moves Src up targetWidth rows, to one row above the top, and
                    // adding width strides plus one pixel puts it on the bottom row, next column.
                    // For example, with width 3, stride 16 and 4-byte pixels, offset -16 plus 52
                    // gives 36, which is row 2, column 1.
                    int skipSrc = sourceStride * width + Pixelwidth;
                    // Starts at column 0 of the bottom source row.
                    Src += sourceStride * (width - 1);
                    for (int y = 0; y < targetHeight; ++y) {
                        for (int x = 0; x < targetWidth; ++x) {
                            *Dest = *Src;
                            Dest += Gray;
                            Src -= sourceStride;
                        }
                        Src += skipSrc;
                        Dest += skipDest;
                    }
                }
            }
            else {
                unsafe
                {
                    // Same column walk as the Gray8 branch, moving 4 bytes per pixel.
                    int* Src = (int*)source.ToPointer();
                    int* Dest = (int*)target.ToPointer();
                    int iPixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int iRGB = targetPixelFormat.BitsPerPixel / 8;
                    int iSkipMainCanvas = targetStride - targetWidth * iRGB;
                    int iSkipCameraImage = sourceStride * width + iPixelwidth;
                    Src = (int*)((byte*)Src + sourceStride * (width - 1));
                    for (int y = 0; y < targetHeight; ++y)
                    {
                        for (int x = 0; x < targetWidth; ++x)
                        {
                            *Dest = *Src;
                            Dest = (int*)((byte*)Dest + iRGB);
                            Src = (int*)((byte*)Src - sourceStride);
                        }
                        Src = (int*)((byte*)Src + iSkipCameraImage);
                        Dest = (int*)((byte*)Dest + iSkipMainCanvas);
                    }
                }
            }
        }
        /// <summary>
        /// Gives the same quarter turn as Rotate90 with the target rows in reverse order: target
        /// row y is source column targetHeight-1-y, read from the bottom source row upwards.
        /// </summary>
        internal static void Rotate90AndFlipV(
            IntPtr source,
            int sourceStride,
            PixelFormat sourcePixelFormat,
            IntPtr target,
            int targetStride,
            PixelFormat targetPixelFormat,
            int targetHeight,
            int targetWidth)
        {
            int width = targetWidth;
            int height = targetHeight;

            // it appears that the rotate functions need the width and height, not swapped when the target is gray
            if (targetPixelFormat == PixelFormats.Gray8) {
                unsafe {
                    byte* Src = (byte*)source.ToPointer();
                    byte* Dest = (byte*)target.ToPointer();
                    int Pixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int Gray = targetPixelFormat.BitsPerPixel / 8;
                    int skipDest = targetStride - targetWidth * Gray;
                    // After a row, Src is one stride above row 0. Adding width strides returns it
                    // to the bottom row, and the minus Pixelwidth steps one column left.
                    int skipSrc = sourceStride * width - Pixelwidth;
                    // Starts at the last column of the bottom source row, since the source has
                    // targetHeight columns.
                    Src = Src + sourceStride * (width - 1) + (height - 1) * Pixelwidth;
                    for (int y = 0; y < targetHeight; ++y) {
                        for (int x = 0; x < targetWidth; ++x) {
                            *Dest = *Src;
                            Dest += Gray;
                            Src -= sourceStride;
                        }
                        Src += skipSrc;
                        Dest += skipDest;
                    }
                }
            }
            else {
                unsafe
                {
                    int* Src = (int*)source.ToPointer();
                    int* Dest = (int*)target.ToPointer();
                    int Pixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int RGB = targetPixelFormat.BitsPerPixel / 8;
                    int skipDest = targetStride - targetWidth * RGB;
                    int skipSrc = sourceStride * width - Pixelwidth;
                    Src = (int*)((byte*)Src + sourceStride * (width - 1) + (height - 1) * Pixelwidth);
                    for (int y = 0; y < targetHeight; ++y)
                    {
                        for (int x = 0; x < targetWidth; ++x)
                        {
                            *Dest = *Src;
                            Dest = (int*)((byte*)Dest + RGB);
                            Src = (int*)((byte*)Src - sourceStride);
                        }
                        Src = (int*)((byte*)Src + skipSrc);
                        Dest = (int*)((byte*)Dest + skipDest);
                    }

                }
            }
        }

        /// <summary>
        /// Gives a quarter turn the other way: target row y is source column targetHeight-1-y read
        /// from the top down, so target pixel (x, y) comes from source column targetHeight-1-y, row
        /// x.
        /// </summary>
        internal static void Rotate270(
            IntPtr source,
            int sourceStride,
            PixelFormat sourcePixelFormat,
            IntPtr target,
            int targetStride,
            PixelFormat targetPixelFormat,
            int targetHeight,
            int targetWidth) {
            int width = targetWidth;
            int height = targetHeight;

            // it appears that the rotate functions need the width and height, not swapped when the target is gray
            if (targetPixelFormat == PixelFormats.Gray8) {
                unsafe {
                    byte* Src = (byte*)source.ToPointer();
                    byte* Dest = (byte*)target.ToPointer();
                    int Pixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int Gray = targetPixelFormat.BitsPerPixel / 8;
                    int skipDest = targetStride - targetWidth * Gray;
                    int skipSrc = sourceStride * width + Pixelwidth;
                    // Starts at the last column of the top source row.
                    Src = Src + (height - 1) * Pixelwidth;
                    for (int y = 0; y < targetHeight; ++y) {
                        for (int x = 0; x < targetWidth; ++x) {
                            *Dest = *Src;
                            Dest += Gray;
                            Src += sourceStride;
                        }
                        // After a row, Src is width rows down, just below the bottom; subtracting
                        // width strides plus one pixel returns it to the top row, one column to
                        // the left.
                        Src -= skipSrc;
                        Dest += skipDest;
                    }
                }
            }
            else {
                unsafe
                {
                    int* Src = (int*)source.ToPointer();
                    int* Dest = (int*)target.ToPointer();
                    int Pixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int RGB = targetPixelFormat.BitsPerPixel / 8;
                    int skipDest = targetStride - targetWidth * RGB;
                    int skipSrc = sourceStride * width + Pixelwidth;
                    Src = (int*)((byte*)Src + (height - 1) * Pixelwidth);
                    for (int y = 0; y < targetHeight; ++y)
                    {
                        for (int x = 0; x < targetWidth; ++x)
                        {
                            *Dest = *Src;
                            Dest = (int*)((byte*)Dest + RGB);
                            Src = (int*)((byte*)Src + sourceStride);
                        }
                        Src = (int*)((byte*)Src - skipSrc);
                        Dest = (int*)((byte*)Dest + skipDest);
                    }
                }
            }
        }
        /// <summary>
        /// Transposes the image: target pixel (x, y) comes from source column y, row x, starting at
        /// the first source byte with no offset.
        /// </summary>
        internal static void Rotate270AndFlipV(
            IntPtr source,
            int sourceStride,
            PixelFormat sourcePixelFormat,
            IntPtr target, 
            int targetStride,
            PixelFormat targetPixelFormat,
            int targetHeight,
            int targetWidth)
        {
            int width = targetWidth;

            // it appears that the rotate functions need the width and height, not swapped when the target is gray
            if (targetPixelFormat == PixelFormats.Gray8)
            {
                unsafe
                {
                    byte* Src = (byte*)source.ToPointer();
                    byte* Dest = (byte*)target.ToPointer();
                    int Pixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int Gray = targetPixelFormat.BitsPerPixel / 8;
                    int skipDest = targetStride - targetWidth * Gray;
                    // This step is negative: after walking down width rows, it goes back width
                    // strides and forward one pixel to the top of the next column. For width 3,
                    // stride 16 and 4-byte pixels it is 4 - 48 = -44, which takes offset 48 to
                    // offset 4.
                    int skipSrc = Pixelwidth - sourceStride * width;
                    for (int y = 0; y < targetHeight; ++y)
                    {
                        for (int x = 0; x < targetWidth; ++x)
                        {
                            *Dest = *Src;
                            Dest += Gray;
                            Src += sourceStride;
                        }
                        Src += skipSrc;
                        Dest += skipDest;
                    }
                }
            }
            else {
                unsafe
                {
                    // Same transpose walk as the Gray8 branch, moving 4 bytes per pixel.
                    int* Src = (int*)source.ToPointer();
                    int* Dest = (int*)target.ToPointer();
                    int Pixelwidth = sourcePixelFormat.BitsPerPixel / 8;
                    int RGB = targetPixelFormat.BitsPerPixel / 8;
                    int skipDest = targetStride - targetWidth * RGB;
                    int skipSrc = Pixelwidth - sourceStride * width;
                    for (int y = 0; y < targetHeight; ++y)
                    {
                        for (int x = 0; x < targetWidth; ++x)
                        {
                            *Dest = *Src;
                            Dest = (int*)((byte*)Dest + RGB);
                            Src = (int*)((byte*)Src + sourceStride);
                        }
                        Src = (int*)((byte*)Src + skipSrc);
                        Dest = (int*)((byte*)Dest + skipDest);
                    }
                }
            }
        }
    }
}
