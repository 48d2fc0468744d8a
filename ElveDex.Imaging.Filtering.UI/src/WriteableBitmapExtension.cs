/*
 * Converts images between WPF WriteableBitmap, System.Drawing Bitmap and AForge UnmanagedImage.
 * The Bitmap paths go through BMP encoding or a GDI handle. The UnmanagedImage paths use offset
 * arrays from PixelFormatConvertExtension: with an identity array, memory can be shared or
 * block-copied, and otherwise BitmapDataHelper copies and reorders samples.
 */
namespace ElveDex.Imaging.Filtering.UI
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;
    using AForge.Imaging;
    using Imaging;
    using PixelFormat = System.Windows.Media.PixelFormat;
    using ImagingPixelFormat = System.Drawing.Imaging.PixelFormat;

    public static class WriteableBitmapExtension
    {
        public static Bitmap ToBitmap(this WriteableBitmap writeableBmp)
        {
            // The frame is BMP-encoded into memory and decoded by System.Drawing, so the result is
            // a pixel copy and not shared with the WriteableBitmap.
            // The stream is left open because the returned Bitmap keeps reading from it.
            var outStream = new MemoryStream();
            {
                var enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create((BitmapSource)writeableBmp));
                enc.Save(outStream);
                var bmp = new Bitmap(outStream);

                return bmp;
            }
        }

        public static WriteableBitmap ToWriteableBitmap(this Bitmap bitmap)
        {
            // GetHbitmap allocates a GDI object that the managed Bitmap does not own, and the
            // finally block frees it through DeleteObject even if the conversion throws.
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                return new WriteableBitmap(
                    Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions()));
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        public static bool ToUnmanagedImage(this WriteableBitmap writeableBitmap, bool reuseData, out UnmanagedImage image)
        {
            ImagingPixelFormat imagePixelFormat = writeableBitmap.Format.ToDrawing();
            int[] fromToMask = writeableBitmap.Format.CalcOffsets(imagePixelFormat);

            // The mask is an identity when every entry equals its index, as in {0,1,2}; a mask
            // like {2,1,0} swaps the first and third samples and needs a reordering copy.
            bool copyNeeded = !fromToMask.Select((x, i) => x == i).All(x => x);

            // Memory cannot be shared when samples must be reordered, so this returns false with a
            // null image.
            if (reuseData && copyNeeded)
            {
                image = null;
                return false;
            }

            int width = writeableBitmap.PixelWidth;
            int height = writeableBitmap.PixelHeight;

            // This image points at the bitmap's BackBuffer and uses its stride, so the bitmap must
            // outlive it; no Lock is taken here.
            if (reuseData)
            {
                image = new UnmanagedImage(
                    writeableBitmap.BackBuffer,
                    width,
                    height,
                    writeableBitmap.BackBufferStride,
                    imagePixelFormat);
            }
            else
            {
                var imageSamplesInfo = imagePixelFormat.GetSamplesInfo();
                int pixelSize = imageSamplesInfo.Sum(x => x.Size);
                // Rows are packed without padding: with sample sizes summing to 3 and a width of
                // 100, the stride is 300.
                int stride = width * pixelSize;

                image = new UnmanagedImageWithDataManagement(width, height, stride, imagePixelFormat);
                var writeableBitmapSamplesInfo = writeableBitmap.Format.GetSamplesInfo();
                BitmapDataHelper.CopyImageData(width, height, image.ImageData, image.Stride, imageSamplesInfo, writeableBitmap.BackBuffer, writeableBitmap.BackBufferStride, writeableBitmapSamplesInfo, fromToMask);
            }

            return true;
        }

        public static WriteableBitmap ToWriteableBitmap(this UnmanagedImage unmanagedImage)
        {
            PixelFormat pixelFormat = unmanagedImage.PixelFormat.ToMedia();
            return ToWriteableInternal(unmanagedImage, pixelFormat);
        }

        public static WriteableBitmap ToWriteableBitmap(this UnmanagedImage unmanagedImage, PixelFormat pixelFormat)
        {
            return ToWriteableInternal(unmanagedImage, pixelFormat);
        }

        public static void CopyTo(this UnmanagedImage unmanagedImage, WriteableBitmap bitmap)
        {
            PixelFormat writeableBitmapFormat = bitmap.Format;
            // Offsets run from the image's layout to the bitmap's, the opposite direction from
            // ToUnmanagedImage.
            int[] masks = unmanagedImage.PixelFormat.CalcOffsets(writeableBitmapFormat);

            bool copyNeeded = !masks.Select((x, i) => x == i).All(x => x);

            int width = unmanagedImage.Width;
            int height = unmanagedImage.Height;
            // The rectangle takes the image's size, so the bitmap must be at least that large.
            var destinationRect = new Int32Rect(x: 0, y: 0, width: width, height: height);
            if (copyNeeded)
            {
                var writableBitmapSamplesInfo = bitmap.Format.GetSamplesInfo();
                var imageSamplesInfo = unmanagedImage.PixelFormat.GetSamplesInfo();

                // Writing the back buffer directly needs Lock before it, Unlock after it, and
                // AddDirtyRect so that WPF redraws the changed area.
                bitmap.Lock();

                BitmapDataHelper.CopyImageData(width, height, bitmap.BackBuffer, bitmap.BackBufferStride, writableBitmapSamplesInfo, unmanagedImage.ImageData, unmanagedImage.Stride, imageSamplesInfo, masks);

                bitmap.AddDirtyRect(destinationRect);
                bitmap.Unlock();
            }
            else
            {
                // Matching layouts allow one WritePixels call; the buffer size is stride times
                // height, so a stride of 300 and a height of 50 give 15000.
                int fetchSize = unmanagedImage.Stride * unmanagedImage.Height;
                bitmap.WritePixels(destinationRect, unmanagedImage.ImageData, fetchSize, unmanagedImage.Stride);
            }
        }

        #region PrivateMethods
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        private static WriteableBitmap ToWriteableInternal(UnmanagedImage unmanagedImage, PixelFormat pixelFormat)
        {
            // The new bitmap has 96 DPI and no palette, and CopyTo fills it, remapping samples
            // when the given format's layout differs from the image's.
            var bitmap = new WriteableBitmap((int)unmanagedImage.Width, (int)unmanagedImage.Height, 96, 96, pixelFormat, null);

            CopyTo(unmanagedImage, bitmap);

            return bitmap;
        }
        #endregion
    }
}
