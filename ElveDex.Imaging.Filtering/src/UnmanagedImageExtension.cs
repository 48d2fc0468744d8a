/*
 * Helpers for images backed by memory this library allocates. One clones an image's shape without
 * its pixels. The others split the colour channels of four-channel 32bpp or 64bpp images into
 * packed three-channel images and write them back. The extract and copy pairs walk width * height
 * pixels as one continuous run, so source and target must have no row padding. The fourth channel
 * is skipped on extract and left untouched on copy.
 */
using System.Drawing.Imaging;

using AForge.Imaging;

namespace ElveDex.Imaging.Filtering
{
    public static class UnmanagedImageExtension
    {
        /// <summary>
        /// The new buffer comes from Marshal.AllocHGlobal and is not cleared, so callers must write
        /// every pixel they later read.
        /// </summary>
        public static UnmanagedImage CloneWithoutData(this UnmanagedImage image)
        {
            return new UnmanagedImageWithDataManagement(image.Width, image.Height, image.Stride, image.PixelFormat);
        }

        public static unsafe UnmanagedImage ExtractColorData32Bpp(this UnmanagedImage image)
        {
            // Rows are packed with no alignment, so width 5 gives stride 15.
            int newStride = image.Width * 3;
            var resultImage = new UnmanagedImageWithDataManagement(
                image.Width, image.Height, newStride, PixelFormat.Format24bppRgb);

            int countOfPixels = image.Width * image.Height;

            var sourceData = (byte*)image.ImageData;
            var destinationData = (byte*)resultImage.ImageData;

            // Copies the first three bytes of each four-byte pixel and steps over the fourth, so a
            // 2 x 1 image reads 8 bytes and writes 6.
            for (int k = 0; k < countOfPixels; k++)
            {
                *destinationData = *sourceData;
                sourceData++;
                destinationData++;

                *destinationData = *sourceData;
                sourceData++;
                destinationData++;

                *destinationData = *sourceData;
                sourceData++;
                destinationData++;
                sourceData++;
            }

            return resultImage;
        }

        /// <summary>
        /// The pixel count comes from colorDataImage, so the target must hold at least that many
        /// pixels; the fourth byte of each target pixel keeps its value.
        /// </summary>
        public static unsafe void CopyColorData32Bpp(
            this UnmanagedImage targetWithAlphaImage,
            UnmanagedImage colorDataImage)
        {
            int countOfPixels = colorDataImage.Width * colorDataImage.Height;

            var sourceData = (byte*)colorDataImage.ImageData;
            var destinationData = (byte*)targetWithAlphaImage.ImageData;

            for (int k = 0; k < countOfPixels; k++)
            {
                *destinationData = *sourceData;
                sourceData++;
                destinationData++;

                *destinationData = *sourceData;
                sourceData++;
                destinationData++;

                *destinationData = *sourceData;
                sourceData++;
                destinationData++;
                destinationData++;
            }
        }

        public static unsafe UnmanagedImage ExtractColorData64Bpp(this UnmanagedImage image)
        {
            // Three 16-bit channels per pixel make six bytes, so width 5 gives stride 30.
            int newStride = image.Width * 6;
            var resultImage = new UnmanagedImageWithDataManagement(
                image.Width, image.Height, newStride, PixelFormat.Format48bppRgb);

            int countOfPixels = image.Width * image.Height;

            var sourceData = (ushort*)image.ImageData;
            var destinationData = (ushort*)resultImage.ImageData;

            // Same walk as the 32bpp version but in ushort steps: three channels copied, the
            // fourth skipped.
            for (int k = 0; k < countOfPixels; k++)
            {
                *destinationData = *sourceData;
                sourceData++;
                destinationData++;

                *destinationData = *sourceData;
                sourceData++;
                destinationData++;

                *destinationData = *sourceData;
                sourceData++;
                destinationData++;
                sourceData++;
            }

            return resultImage;
        }

        public static unsafe void CopyColorData64Bpp(
            this UnmanagedImage targetWithAlphaImage, 
            UnmanagedImage colorDataImage)
        {
            int countOfPixels = colorDataImage.Width * colorDataImage.Height;

            var sourceData = (ushort*)colorDataImage.ImageData;
            var destinationData = (ushort*)targetWithAlphaImage.ImageData;

            // Writes three ushort channels per pixel and steps over the fourth, leaving it as it
            // was.
            for (int k = 0; k < countOfPixels; k++)
            {
                *destinationData = *sourceData;
                sourceData++;
                destinationData++;

                *destinationData = *sourceData;
                sourceData++;
                destinationData++;

                *destinationData = *sourceData;
                sourceData++;
                destinationData++;
                destinationData++;
            }
        }
    }
}
