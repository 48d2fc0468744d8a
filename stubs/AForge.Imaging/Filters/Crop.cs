// Stands in for AForge.Imaging.Filters' Crop: copies a rectangle (clipped to the image) into a
// new image, or into the destination image the caller gives.
using System;
using System.Drawing;

namespace AForge.Imaging.Filters
{
    public class Crop : IFilter
    {
        private readonly Rectangle rectangle;

        public Crop(Rectangle rectangle)
        {
            this.rectangle = rectangle;
        }

        public UnmanagedImage Apply(UnmanagedImage image)
        {
            Rectangle area = Rectangle.Intersect(rectangle, new Rectangle(0, 0, image.Width, image.Height));
            Check(image);
            UnmanagedImage result = UnmanagedImage.Create(area.Width, area.Height, image.PixelFormat);
            image.CopyTo(result, area.X, area.Y);
            return result;
        }

        public void Apply(UnmanagedImage sourceImage, UnmanagedImage destinationImage)
        {
            Check(sourceImage);
            if (destinationImage.PixelFormat != sourceImage.PixelFormat)
            {
                throw new ArgumentException("Destination pixel format must be the same as pixel format of source image.");
            }

            // This stub checks only the destination's pixel format. AForge's filter base also
            // rejects a destination image whose size differs from the crop rectangle.
            sourceImage.CopyTo(destinationImage, Math.Max(0, rectangle.X), Math.Max(0, rectangle.Y));
        }

        private static void Check(UnmanagedImage image)
        {
            if (Image.GetPixelFormatSize(image.PixelFormat) < 8)
            {
                throw new ArgumentException("Unsupported pixel format of the source image: " + image.PixelFormat);
            }
        }
    }
}
