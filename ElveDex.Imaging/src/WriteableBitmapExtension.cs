/*
 * Alpha-blends one WriteableBitmap onto another in place at a pixel offset, working on both back
 * buffers through raw pointers so that formats with red, green, blue, gray and alpha samples of
 * one or two bytes can be combined. Merge clips the source rectangle to the target, locks both
 * bitmaps and walks the overlapping rows and columns. For each pixel it reads the source alpha,
 * and TrySetChannel blends each channel as target*(255-alpha)/255 plus the source value, which is
 * multiplied by alpha unless already premultiplied. Gray targets receive the average of the source
 * red, green and blue, built in a two-byte scratch buffer. ToUInt16 and ToBytePointer handle
 * two-byte samples in either byte order.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;
using ElveDex.Common;

namespace ElveDex.Imaging
{
    /// <summary>
    /// Расширения для типа WriteableBitmap.
    /// </summary>
    public static class WriteableBitmapExtension
    {
        /// <summary>
        /// Объединение целевого изображения с наложеным.
        /// </summary>
        /// <param name="target">Целевое изображение.</param>
        /// <param name="source">Изображение для наложения.</param>
        /// <param name="offset">Смещение накладываемого изображения.</param>
        public static void Merge(this WriteableBitmap target, WriteableBitmap source, Point offset)
        {
            // Both bitmaps are dereferenced below for their sizes and buffers, so a null argument
            // is rejected before anything is locked.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Both rectangles use target pixel coordinates, with the source placed at offset.
            // Example: a 100x50 target and a 40x40 source at (80,30) overlap from x 80 to 100 and
            // from y 30 to 50.
            var targetRectangle = new Rect(0.0, 0.0, target.PixelWidth, target.PixelHeight);
            var imageRectangle = new Rect(offset.X, offset.Y, source.PixelWidth, source.PixelHeight);
            if (!targetRectangle.IntersectsWith(imageRectangle))
            {
                return;
            }

            targetRectangle.Intersect(imageRectangle);
            // Rectangles that only touch at an edge still intersect, but with zero width or
            // height, so there is nothing to copy.
            if (MathHelper.ApproximateEqual(targetRectangle.Width, 0.0) || MathHelper.ApproximateEqual(targetRectangle.Height, 0.0))
            {
                return;
            }

            // After this intersection imageRectangle equals the overlap, and shifting it by the
            // negated offset moves it into source coordinates. Example: an overlap of
            // (80,30,20,20) with offset (80,30) becomes (0,0,20,20) in the source.
            imageRectangle.Intersect(targetRectangle);
            imageRectangle.Offset(-offset.X, -offset.Y);

            int targetWidth = target.PixelWidth;
            int targetHeight = target.PixelHeight;
            int imageWidth = source.PixelWidth;
            int imageHeight = source.PixelHeight;

            var intersectframerectMinY = targetRectangle.Y;
            var intersectframerectMinX = targetRectangle.X;
            var intersectframerectMaxY = intersectframerectMinY + targetRectangle.Height;
            var intersectframerectMaxX = intersectframerectMinX + targetRectangle.Width;

            var imageframerectMinY = imageRectangle.Y;
            var imageframerectMinX = imageRectangle.X;
            var imageframerectMaxX = imageframerectMinX + imageRectangle.Width;

            // IntPtr.Zero marks that nothing is allocated yet, so the finally block frees the
            // buffer only if the allocation happened.
            var temporaryPixels = IntPtr.Zero;
            try
            {
                // Locking keeps both back buffers fixed while they are read and written; both
                // locks are released in the finally block even when an exception is thrown.
                source.Lock();
                target.Lock();

                // Two bytes are enough for one gray or alpha sample of either one or two bytes.
                temporaryPixels = Marshal.AllocHGlobal(2);

                unsafe
                {
                    byte* temporaryPixelsPtr = (byte*)temporaryPixels.ToPointer();

                    var targetPtr = (byte*)target.BackBuffer.ToPointer();
                    var targetSamples = target.Format.GetSamplesInfo();
                    // The summed sample sizes give the bytes per pixel, the step used to move from
                    // one pixel to the next.
                    var targetSamplesSize = targetSamples.Sum(x => x.Size);
                    // The rest of BackBufferStride after a row's pixel bytes is its tail padding.
                    // Example: width 3 at 3 bytes per pixel gives 9, and a stride of 12 leaves 3
                    // bytes of padding.
                    int targetRowBytes = (targetWidth * targetSamplesSize);
                    int targetRowPadding = target.BackBufferStride - targetRowBytes;

                    var imagePtr = (byte*)source.BackBuffer.ToPointer();
                    var imageSamples = source.Format.GetSamplesInfo();
                    var imageSamplesSize = imageSamples.Sum(x => x.Size);
                    int imageRowBytes = (imageWidth * imageSamplesSize);
                    int imageRowPadding = source.BackBufferStride - imageRowBytes;

                    // A sample type that the format lacks yields null here.
                    // Enumerable.SingleOrDefault throws if a format lists the same type more than
                    // once.
                    var targetRed = targetSamples.SingleOrDefault(x => x.SampleType == SampleType.Red);
                    var targetGreen = targetSamples.SingleOrDefault(x => x.SampleType == SampleType.Green);
                    var targetBlue = targetSamples.SingleOrDefault(x => x.SampleType == SampleType.Blue);
                    var targetGray = targetSamples.SingleOrDefault(x => x.SampleType == SampleType.Gray);
                    var targetAlpha = targetSamples.SingleOrDefault(x => x.SampleType == SampleType.Alpha);

                    var imageRed = imageSamples.SingleOrDefault(x => x.SampleType == SampleType.Red);
                    var imageGreen = imageSamples.SingleOrDefault(x => x.SampleType == SampleType.Green);
                    var imageBlue = imageSamples.SingleOrDefault(x => x.SampleType == SampleType.Blue);
                    var imageGray = imageSamples.SingleOrDefault(x => x.SampleType == SampleType.Gray);
                    var imageAlpha = imageSamples.SingleOrDefault(x => x.SampleType == SampleType.Alpha);

                    // The code treats an offset of -1 as a missing channel; TrySetChannel skips
                    // such target channels.
                    int targetRedOffset = targetSamples.CalcChannelOffset(SampleType.Red);
                    int targetGreenOffset = targetSamples.CalcChannelOffset(SampleType.Green);
                    int targetBlueOffset = targetSamples.CalcChannelOffset(SampleType.Blue);
                    int targetGrayOffset = targetSamples.CalcChannelOffset(SampleType.Gray);
                    int targetAlphaOffset = targetSamples.CalcChannelOffset(SampleType.Alpha);

                    int imageRedOffset = imageSamples.CalcChannelOffset(SampleType.Red);
                    int imageGreenOffset = imageSamples.CalcChannelOffset(SampleType.Green);
                    int imageBlueOffset = imageSamples.CalcChannelOffset(SampleType.Blue);
                    int imageGrayOffset = imageSamples.CalcChannelOffset(SampleType.Gray);
                    int imageAlphaOffset = imageSamples.CalcChannelOffset(SampleType.Alpha);

                    // One row in memory is its pixel bytes plus padding, so multiplying by that
                    // sum moves each pointer to the first overlapping row.
                    imagePtr = imagePtr + ((int)(imageframerectMinY * (imageRowBytes + imageRowPadding)));
                    targetPtr = targetPtr + ((int)(intersectframerectMinY * (targetRowBytes + targetRowPadding)));

                    // Describes gray samples written to the target and the scratch buffer. When
                    // the source has no gray channel, the size, byte order and premultiplication
                    // of the source red sample are used.
                    var targetGraySampleInfo = imageGrayOffset == -1
                                    ? new SampleInfo(SampleType.Gray, imageRed.Size, imageRed.IsBigEndian, imageRed.IsPremultipliedByAlpha)
                                    : new SampleInfo(SampleType.Gray, imageGray.Size, imageGray.IsBigEndian, imageGray.IsPremultipliedByAlpha);

                    // Rows are walked in target coordinates; the source pointer moves one row for
                    // each target row.
                    for (var targetY = intersectframerectMinY; targetY < intersectframerectMaxY; targetY++)
                    {
                        // Skips the columns to the left of the overlap in both rows.
                        targetPtr = targetPtr + ((int)(intersectframerectMinX * targetSamplesSize));
                        imagePtr = imagePtr + ((int)(imageframerectMinX * imageSamplesSize));
                        for (var targetX = intersectframerectMinX; targetX < intersectframerectMaxX; targetX++)
                        {
                            // A two-byte little-endian alpha keeps its high byte at offset +1. A
                            // source without alpha counts as opaque, 255. XOR with 0xff equals 255
                            // minus the value, for example 64 becomes 191.
                            var imageAlphaValue = imageAlphaOffset >= 0
                                    ? (imageAlpha.Size == 2 && !imageAlpha.IsBigEndian ? imagePtr[imageAlphaOffset + 1] : imagePtr[imageAlphaOffset])
                                    : (byte)0xff;
                            var imageAlphaInvertedValue = (byte)(imageAlphaValue ^ 0xff);

                            // A colour target takes either the matching source colour channels or
                            // the source gray value in each of red, green and blue.
                            if (targetGrayOffset == -1)
                            {
                                if (imageGrayOffset == -1)
                                {
                                    TrySetChannel(targetPtr, targetRedOffset, targetRed, imagePtr, imageRedOffset, imageRed, imageAlphaValue, imageAlphaInvertedValue);
                                    TrySetChannel(targetPtr, targetGreenOffset, targetGreen, imagePtr, imageGreenOffset, imageGreen, imageAlphaValue, imageAlphaInvertedValue);
                                    TrySetChannel(targetPtr, targetBlueOffset, targetBlue, imagePtr, imageBlueOffset, imageBlue, imageAlphaValue, imageAlphaInvertedValue);
                                }
                                else
                                {
                                    TrySetChannel(targetPtr, targetRedOffset, targetRed, imagePtr, imageGrayOffset, imageGray, imageAlphaValue, imageAlphaInvertedValue);
                                    TrySetChannel(targetPtr, targetGreenOffset, targetGreen, imagePtr, imageGrayOffset, imageGray, imageAlphaValue, imageAlphaInvertedValue);
                                    TrySetChannel(targetPtr, targetBlueOffset, targetBlue, imagePtr, imageGrayOffset, imageGray, imageAlphaValue, imageAlphaInvertedValue);
                                }
                            }
                            else if (imageGrayOffset == -1)
                            {
                                // Example: source samples 30, 60 and 90 average to 60.
                                if (targetGraySampleInfo.Size == 1) // 1 byte channel
                                {
                                    *temporaryPixelsPtr = (byte)((imagePtr[imageRedOffset] + imagePtr[imageGreenOffset] + imagePtr[imageBlueOffset]) / 3d);
                                }
                                else // 2 byte channel
                                {
                                    // The source samples are read in the byte order taken from the
                                    // source red sample.
                                    var temporaryRed = ToUInt16(imagePtr, targetGraySampleInfo.IsBigEndian, imageRedOffset);
                                    var temporaryGreen = ToUInt16(imagePtr, targetGraySampleInfo.IsBigEndian, imageGreenOffset);
                                    var temporaryBlue = ToUInt16(imagePtr, targetGraySampleInfo.IsBigEndian, imageBlueOffset);
                                    ((ushort)((temporaryRed + temporaryGreen + temporaryBlue) / 3d)).ToBytePointer(temporaryPixelsPtr, targetGraySampleInfo.IsBigEndian);
                                }

                                // The averaged sample is blended from the scratch buffer, which
                                // now holds it in the format described by targetGraySampleInfo.
                                TrySetChannel(targetPtr, 0, targetGray, temporaryPixelsPtr, 0, targetGraySampleInfo, imageAlphaValue, imageAlphaInvertedValue);
                            }
                            else
                            {
                                // Gray to gray: the source gray sample is blended directly.
                                TrySetChannel(targetPtr, 0, targetGray, imagePtr, imageGrayOffset, imageGray, imageAlphaValue, imageAlphaInvertedValue);
                            }

                            // Alpha is blended after the colour channels and only when the target
                            // has an alpha channel.
                            if (targetAlphaOffset != -1) // target has alpha channel
                            {
                                // Both scratch bytes are set to 255, so either sample size reads
                                // as opaque. The source alpha is also 255 here, so the inverse is
                                // 0 and the result is 0 + 255*255/255 = 255.
                                if (imageAlphaOffset == -1) // source not has alpha channel set alpha to 255
                                {
                                    *temporaryPixelsPtr = (byte)255;
                                    temporaryPixelsPtr[1] = (byte)255;
                                    TrySetChannel(targetPtr, targetAlphaOffset, targetAlpha, temporaryPixelsPtr, 0, targetGraySampleInfo, imageAlphaValue, imageAlphaInvertedValue);
                                }
                                else
                                {
                                    TrySetChannel(targetPtr, targetAlphaOffset, targetAlpha, imagePtr, imageAlphaOffset, imageAlpha, imageAlphaValue, imageAlphaInvertedValue);
                                }
                            }

                            // Moves both pointers to the next pixel, each by its own format's
                            // pixel size.
                            targetPtr += targetSamplesSize;
                            imagePtr += imageSamplesSize;
                        }

                        // Skipping the columns right of the overlap and then the padding leaves
                        // the pointer at the start of the next row.
                        if (intersectframerectMaxX < targetWidth)
                        {
                            targetPtr = targetPtr + ((int)((targetWidth - intersectframerectMaxX) * targetSamplesSize));
                        }

                        // The source row is skipped to its end in the same way.
                        if (imageframerectMaxX < imageWidth)
                        {
                            imagePtr = imagePtr + ((int)((imageWidth - imageframerectMaxX) * imageSamplesSize));
                        }

                        targetPtr = targetPtr + targetRowPadding;
                        imagePtr = imagePtr + imageRowPadding;
                    }
                }
            }
            finally
            {
                if (temporaryPixels != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(temporaryPixels);
                }

                // The whole target is marked dirty, not only the overlap. AddDirtyRect is called
                // while the bitmap is still locked, as WPF requires.
                target.AddDirtyRect(new Int32Rect(0, 0, target.PixelWidth, target.PixelHeight));
                target.Unlock();
                source.Unlock();
            }
        }
        
        /// <summary>
        /// Объединение целевого изображения с наложеным.
        /// </summary>
        /// <param name="target">Целевое изображение.</param>
        /// <param name="source">Изображение для наложения.</param>
        public static void Merge(this WriteableBitmap target, WriteableBitmap source)
        {
            // A zero offset aligns the top-left corners of the two bitmaps.
            Merge(target, source, new Point(0, 0));
        }


        /// <summary>
        /// Blends one sample of one pixel. A target index of -1 means the target lacks that
        /// channel, and nothing is written.
        /// </summary>
        private static unsafe void TrySetChannel(byte* targetAddressBase, int targetChannelIndex,
                                                 SampleInfo targetChannelInfo, byte* sourceAddressBase,
                                                 int sourceChannelIndex, SampleInfo sourceChannelInfo,
                                                 byte sourceAlpha, byte sourceAlphaInverted)
        {
            if (targetChannelIndex == -1)
            {
                return;
            }

            targetAddressBase = targetAddressBase + targetChannelIndex;
            sourceAddressBase = sourceAddressBase + sourceChannelIndex;

            if (targetChannelInfo.Size == 1)
            {
                // For a two-byte source only the high byte is kept: the first byte in big-endian
                // order, the second otherwise.
                byte sourceColor = sourceChannelInfo.Size == 2
                                    ? sourceChannelInfo.IsBigEndian ? *sourceAddressBase : sourceAddressBase[1]
                                    : *sourceAddressBase;

                // Example: a source of 200 at alpha 128 gives 200*128/255 ≈ 100.4. A target of 100
                // with inverse 127 gives 49.8. The sum of 150.2 is cast to 150.
                double sourceColorWithPremultipliedByAlpha = sourceChannelInfo.IsPremultipliedByAlpha
                                                                ? sourceColor
                                                                : sourceColor * sourceAlpha / 255.0;

                *targetAddressBase = (byte)((*targetAddressBase) * sourceAlphaInverted / 255.0 + sourceColorWithPremultipliedByAlpha);
                return;
            }

            // A one-byte source is scaled to 16 bits by shifting it left 8, so 0xAB becomes
            // 0xAB00.
            var temporarySourceColor = sourceChannelInfo.Size == 2
                                            ? ToUInt16(sourceAddressBase, sourceChannelInfo.IsBigEndian)
                                            : *sourceAddressBase << 8;

            var temporarySourceColorWithPremultipliedByAlpha = sourceChannelInfo.IsPremultipliedByAlpha
                                                                    ? temporarySourceColor
                                                                    : temporarySourceColor * sourceAlpha / 255.0;

            ((ushort)(ToUInt16(targetAddressBase, targetChannelInfo.IsBigEndian) * sourceAlphaInverted / 255.0 + temporarySourceColorWithPremultipliedByAlpha)).ToBytePointer(targetAddressBase, targetChannelInfo.IsBigEndian);
        }

        /// <summary>
        /// Example: bytes 0x12, 0x34 read as 0x1234 in big-endian order and as 0x3412 in
        /// little-endian order.
        /// </summary>
        private static unsafe ushort ToUInt16(byte* address, bool isBigEndian, int index = 0)
        {
            return (ushort)(isBigEndian ? (address[index] << 8) + (address + index)[1] : ((address + index)[1] << 8) + address[index]);
        }

        /// <summary>
        /// Writes the value back in the same byte order that ToUInt16 reads, so a sample read and
        /// then written keeps its layout.
        /// </summary>
        private static unsafe void ToBytePointer(this ushort value, byte* address, bool isBigEndian, int index = 0)
        {
            if (isBigEndian)
            {
                address[index] = (byte)(value >> 8);
                (address + index)[1] = (byte)(value & 0xff);
            }
            else
            {
                address[index] = (byte)(value & 0xff);
                (address + index)[1] = (byte)(value >> 8);
            }
        }
    }
}
