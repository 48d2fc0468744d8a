/*
 * Supplies Explorer thumbnails for .mvisx files. It wraps the shell's item stream as a Stream,
 * opens it as a read-only MvisxPackage and decodes the package's thumbnail part. That image is
 * then scaled so that its longer side equals the requested width. A package without a thumbnail
 * part, or any exception, yields null after the error is logged.
 */
using SharpShell.Attributes;
using SharpShell.SharpThumbnailHandler;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SharpShell.Interop;
using SharpShell.Helpers;
using System.IO;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;

namespace ElveDex.ShellExtensions
{
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.ClassOfExtension, ".mvisx")]
    [Guid("9A3EFB5A-8CB0-4530-B533-4831A9A53D8B")]
    public class MvisxThumbnailHandler : SharpThumbnailHandler
    {
        protected override Bitmap GetThumbnailImage(uint width)
        {
            try
            {
                // Both the decorator and the package are disposed before returning, so the
                // returned bitmap must not depend on either.
                using (var decorator = new ComStreamDecorator(SelectedItemStream))
                using (MvisxPackage package = MvisxPackage.Open(decorator, FileAccess.Read))
                {
                    if (package.ThumbnailPart != null)
                    {
                        return this.GetThumbnailPartImage(package.ThumbnailPart, (int)width);
                    }
                }
                // Reached when the package has no thumbnail part.
                return null;
            }
            catch (Exception ex)
            {
                // Failures are logged and turned into null instead of propagating to the shell.
                LogError("Failed to get thumbnail image.", ex);
                return null;
            }
        }

        private Bitmap GetThumbnailPartImage(MvisxThumbnailPart thumbnailPart, int size)
        {
            using (Stream stream = thumbnailPart.GetStream())
            using (Bitmap source = new Bitmap(stream))
            {
                // A GDI+ Bitmap built from a stream needs that stream to stay open, so FitImage
                // draws into a new bitmap before the stream and source are disposed.
                return FitImage(source, size);
            }
        }

        private Bitmap FitImage(Bitmap source, int size)
        {
            // Example: 400x200 gives ratio 2, so size 100 produces 100x50; 200x400 gives ratio 0.5
            // and produces 50x100; the int casts truncate.
            double ratio = (double)source.Width / (double)source.Height;
            int width, height;
            if (ratio >= 1.0)
            {
                width = size;
                height = (int)((double)size / ratio);
            }
            else
            {
                width = (int)((double)size * ratio);
                height = size;
            }

            Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                // The whole source is scaled into the target rectangle, keeping its aspect ratio.
                graphics.DrawImage(source, new Rectangle(0, 0, width, height), new Rectangle(0, 0, source.Width, source.Height), GraphicsUnit.Pixel);
            }
            return result;
        }
    }
}
