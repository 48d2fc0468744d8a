/*
 * Maps a GDI+ image format to the matching Open XML image part type by comparing format Guids,
 * covering PNG, JPEG and BMP only.
 */
using System;
using System.Drawing.Imaging;
using DocumentFormat.OpenXml.Packaging;

namespace ElveDex.Reports.Extentions
{
    public static class OpenXmlExtention
    {
        public static ImagePartType ToOpenXmlImagePartType(this ImageFormat imageFormat)
        {
            if (imageFormat.Guid == ImageFormat.Png.Guid)
                return ImagePartType.Png;
            if (imageFormat.Guid == ImageFormat.Jpeg.Guid)
                return ImagePartType.Jpeg;
            if (imageFormat.Guid == ImageFormat.Bmp.Guid)
                return ImagePartType.Bmp;

            // Any other format, such as GIF, throws with the format in the message.
            throw new NotImplementedException(string.Format("Unsupported image format type '{0}'.", imageFormat));
        }
    }
}
