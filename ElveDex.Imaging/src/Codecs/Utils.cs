/*
 * Resolves a MIME type for a file path and scales bitmaps to fit a box. MimeTypeFromPath first
 * reads the "Content Type" value under the extension's key in the Windows registry root for
 * classes. If that is missing or blank, it falls back to a fixed table. ScaleImage uses CalcScale
 * to pick one uniform factor.
 */
using Catel;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ElveDex.Imaging.Codecs
{
    public static class Utils
    {
        public static String MimeTypeFromPath(String path)
        {
            String extension = Path.GetExtension(path);
            if (extension == null)
            {
                // Reached only when the path itself is null.
                return null;
            }
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension))
            {
                if (key != null)
                {
                    String contentType = (String)key.GetValue("Content Type");
                    // A missing, non-string-free or whitespace value falls through to the fixed
                    // table.
                    if (!String.IsNullOrWhiteSpace(contentType))
                    {
                        return contentType;
                    }
                }
            }
            return FallbackMimeTypeFromExtension(extension);
        }

        private static String FallbackMimeTypeFromExtension(String extension)
        {
            // The lookup ignores case: ".JPG" gives "image/jpeg", and unknown extensions give
            // null.
            switch (extension.ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".png":
                    return "image/png";
                case ".bmp":
                    return "image/bmp";
                case ".tif":
                case ".tiff":
                    return "image/tiff";
                case ".mvisx":
                    return "application/x.mvisx";
                default:
                    return null;
            }
        }

        #region Utils

        internal static BitmapSource ScaleImage(BitmapSource bitmap, int targetWidth, int targetHeight)
        {
            // Smaller images are enlarged. For example, 128×64 into 256×256 gives min(2, 4) = 2,
            // which yields 256×128.
            float scale = CalcScale(bitmap.PixelWidth, bitmap.PixelHeight, targetWidth, targetHeight);
            // scale image
            return new TransformedBitmap(
                bitmap,
                new ScaleTransform(scale, scale));
        }

        private static float CalcScale(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
        {
            float relX = (float)targetWidth / sourceWidth;
            float relY = (float)targetHeight / sourceHeight;
            // Taking the smaller ratio keeps the whole image inside both target sides.
            return Math.Min(relX, relY);
        }

        #endregion Utils
    }
}
