// Stands in for the Basler pylon .NET SDK (Basler.Pylon): stream grabber, grab results, images,
// pixel conversion and image saving. With no camera no image is ever grabbed.
using System;

namespace Basler.Pylon
{
    public enum PixelType
    {
        Mono8,
        Mono16,
        RGB16packed,
        BGRA8packed
    }

    public enum ImageOrientation
    {
        TopDown
    }

    public enum PayloadType
    {
        Image
    }

    public enum GrabStrategy
    {
        LatestImages
    }

    public enum GrabLoop
    {
        ProvidedByStreamGrabber
    }

    public enum ImageFileFormat
    {
        Bmp,
        Jpeg,
        Png,
        Tiff
    }

    public interface IImage
    {
        ImageOrientation Orientation { get; }

        int PaddingX { get; }

        int Height { get; }

        int Width { get; }

        PixelType PixelTypeValue { get; }

        object PixelData { get; }

        bool IsValid { get; }
    }

    public interface IGrabResult : IImage, IDisposable
    {
        bool GrabSucceeded { get; }

        PayloadType PayloadTypeValue { get; }

        IGrabResult Clone();
    }

    public interface IStreamGrabber
    {
        bool IsGrabbing { get; }

        event EventHandler<EventArgs> GrabStarting;

        event EventHandler<GrabStopEventArgs> GrabStopped;

        event EventHandler<ImageGrabbedEventArgs> ImageGrabbed;

        void Start(GrabStrategy strategy, GrabLoop grabLoop);

        void Stop();
    }

    public class GrabStopEventArgs : EventArgs
    {
    }

    public class ImageGrabbedEventArgs : EventArgs
    {
        public ImageGrabbedEventArgs(IGrabResult grabResult)
        {
            GrabResult = grabResult;
        }

        public IGrabResult GrabResult { get; private set; }
    }

    /// <summary>
    /// Converts grabbed images to an output pixel type; the conversion itself needs pylon.
    /// </summary>
    public class PixelDataConverter
    {
        public PixelType OutputPixelFormat { get; set; }

        public long GetBufferSizeForConversion(IImage image)
        {
            int bytesPerPixel;
            switch (OutputPixelFormat)
            {
                case PixelType.Mono8: bytesPerPixel = 1; break;
                case PixelType.Mono16: bytesPerPixel = 2; break;
                case PixelType.RGB16packed: bytesPerPixel = 6; break;
                default: bytesPerPixel = 4; break;
            }
            return (long)image.Width * image.Height * bytesPerPixel;
        }

        public void Convert(byte[] buffer, IImage image)
        {
            // This always throws NotSupportedException where pylon fills the buffer with the
            // converted pixels.
            throw new NotSupportedException("Pixel data conversion needs the pylon runtime.");
        }
    }

    public static class ImagePersistence
    {
        public static void Save(ImageFileFormat format, string fileName, IImage image)
        {
            // This always throws NotSupportedException where pylon writes the image to the file in
            // the given format.
            throw new NotSupportedException("Saving images needs the pylon runtime.");
        }
    }
}
