/*
 * Describes an image as a pixel buffer plus width, height, row padding, pixel type and
 * orientation, all set once in the constructor and only read afterwards. Copy builds a new
 * instance with the same metadata and a separate pixel buffer produced by CopyBuffer. CopyBuffer
 * copies byte arrays directly and other arrays of primitive elements byte by byte. It keeps null
 * as null and throws InvalidOperationException for anything else.
 */
using System;

namespace Basler.Pylon.Controls.Common.ImageProcessing
{
    internal class PylonImage : IImage
    {
        private const string ThePixelDataMustBeArrayMessage = "The pixelData must be a primitive type array.";

        private readonly ImageOrientation orientation;
        private readonly int paddingX;
        private readonly int height;
        private readonly int width;
        private readonly PixelType pixelTypeValue;
        private readonly object pixelData;

        /// <summary>
        /// The buffer reference is stored as given, so writes to the caller's array show through
        /// PixelData; call Copy for an independent buffer.
        /// </summary>
        public PylonImage(object pixelData, int width, int height, int paddingX = 0, PixelType pixelTypeValue = PixelType.BGRA8packed, ImageOrientation orientation = ImageOrientation.TopDown)
        {
            this.pixelData = pixelData;
            this.width = width;
            this.height = height;
            this.paddingX = paddingX;
            this.orientation = orientation;
            this.pixelTypeValue = pixelTypeValue;
        }

        public ImageOrientation Orientation
        {
            get { return orientation; }
        }

        public int PaddingX
        {
            get { return paddingX; }
        }

        public int Height
        {
            get { return height; }
        }

        public int Width
        {
            get { return width; }
        }

        public PixelType PixelTypeValue
        {
            get { return pixelTypeValue; }
        }

        public object PixelData
        {
            get { return pixelData; }
        }

        public bool IsValid
        {
            get { return true; }
        }

        public static PylonImage Copy(IImage image)
        {
            var pixelData = CopyBuffer(image.PixelData);
            return new PylonImage(pixelData, image.Width, image.Height, image.PaddingX, image.PixelTypeValue, image.Orientation);
        }

        private static object CopyBuffer(object source)
        {
            if(source == null)
            {
                return null;
            }

            // Byte arrays take the direct path because their element count equals their byte
            // count.
            var dataBuffer = source as byte[];
            if(dataBuffer != null)
            {
                var destinationArray = new byte[dataBuffer.Length];
                Buffer.BlockCopy(dataBuffer, 0, destinationArray, 0, destinationArray.Length);
                return destinationArray;
            }

            var sourceType = source.GetType();
            if(!sourceType.IsArray)
            {
                throw new InvalidOperationException(ThePixelDataMustBeArrayMessage);
            }

            var elementType = sourceType.GetElementType();
            // Buffer.BlockCopy accepts only arrays of primitive elements, so any other array is
            // rejected here with the same message.
            if(!elementType.IsPrimitive)
            {
                throw new InvalidOperationException(ThePixelDataMustBeArrayMessage);
            }

            var sourceArray = (Array)source;

            var destinationArray1 = Array.CreateInstance(elementType, sourceArray.Length);

            // BlockCopy counts bytes, not elements: an int[100] source gives 400 here, and copying
            // only Length bytes would fill just a quarter of the destination.
            var length = Buffer.ByteLength(sourceArray);
            Buffer.BlockCopy(sourceArray, 0, destinationArray1, 0, length);
            return destinationArray1;
        }
    }
}
