/*
 * Shifts hue, saturation and lightness for 24bpp images, pixel by pixel through unsafe pointers.
 * Each pixel's three bytes are scaled to 0..1 and converted with ColorConverter.GetHSL. Hue gets
 * the offset added modulo 1, and saturation and lightness are remapped into the range
 * FiltersHelper derives from their offsets. GetRGB then converts back. Apply writes into a newly
 * allocated image with the same size, stride and format, while ApplyInPlace overwrites the source
 * bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using AForge.Imaging;
using AForge.Imaging.Filters;

namespace ElveDex.Imaging.Filtering.Extensions
{
    internal class AdjustHSL24Bpp : IFilter, IInPlaceFilter
    {
        private readonly float h;

        private readonly float s;

        private readonly float l;

        public AdjustHSL24Bpp(float h, float s, float l)
        {
            this.h = h;
            this.s = s;
            this.l = l;
        }

        /// <summary>
        /// Writes every pixel byte of the clone but never touches the row padding, which keeps
        /// whatever the new allocation held.
        /// </summary>
        public unsafe UnmanagedImage Apply(UnmanagedImage image)
        {
            float minS;
            float scaleS;
            // Saturation and lightness map through value * scale + min: l = 0.2 gives min 0.2 and
            // scale 0.8, so lightness 0.5 becomes 0.6; l = -0.3 gives min 0 and scale 0.7, so 0.5
            // becomes 0.35.
            FiltersHelper.ExtractRangeParams(this.s, out minS, out scaleS);

            float minL;
            float scaleL;
            FiltersHelper.ExtractRangeParams(this.l, out minL, out scaleL);

            // clone image without data
            UnmanagedImage dstImage = image.CloneWithoutData();
            
            byte* dst = (byte*)dstImage.ImageData.ToPointer();
            int dstPixelSize = dstImage.PixelFormat.GetBytesPerPixel();
            // Counts the padding bytes at the end of each row, skipped after the inner loop; both
            // images share width and stride, so the two offsets are equal.
            int dstOffset = dstImage.Stride - (dstImage.Width * dstPixelSize);

            byte* src = (byte*)image.ImageData.ToPointer();
            int srcPixelSize = image.PixelFormat.GetBytesPerPixel();
            int srcOffset = image.Stride - (image.Width * srcPixelSize);

            // process image
            for (int y = 0; y < image.Height; y++)
            {
                // Bytes are read in memory order with the first treated as red, and ApplyInPlace
                // uses the same order, so both paths give the same result.
                for (int x = 0; x < image.Width; x++)
                {
                    // get input RGB
                    byte inRed = *src;
                    
                    src++;
                    
                    byte inGreen = *src;
                    
                    src++;
                    
                    byte inBlue = *src;
                    
                    src++;

                    float inH, inS, inL;
                    ColorConverter.GetHSL(
                        inRed / 255f, 
                        inGreen / 255f, 
                        inBlue / 255f, 
                        out inH, 
                        out inS, 
                        out inL);

                    // The cast to byte truncates, so a channel value of 0.5 is stored as 127.
                    float r, g, b;
                    // Adds the hue offset, as ApplyInPlace does. The C# % keeps the sign, so the
                    // result can be negative, and GetRGB wraps it back.
                    // Grey pixels have NaN hue, but with zero saturation q equals p, so the output
                    // stays grey.
                    ColorConverter.GetRGB(((inH + this.h) % 1f), (inS * scaleS) + minS, (inL * scaleL) + minL, out r, out g, out b);

                    // set output RGB
                    *dst = (byte)(r * 255);
                    
                    dst++;
                    
                    *dst = (byte)(g * 255);
                    
                    dst++;
                    
                    *dst = (byte)(b * 255);
                    
                    dst++;
                }

                // Skips the row padding in both buffers so the next row starts at its stride
                // boundary.
                src += srcOffset;
                dst += dstOffset;
            }

            // The caller owns the returned image, whose buffer is freed when it is disposed.
            return dstImage;
        }
         
        public unsafe void ApplyInPlace(UnmanagedImage image)
        {
            float minS;
            float scaleS;
            FiltersHelper.ExtractRangeParams(this.s, out minS, out scaleS);

            float minL;
            float scaleL;
            FiltersHelper.ExtractRangeParams(this.l, out minL, out scaleL);

            byte* current = (byte*)image.ImageData.ToPointer();
            // For 24bpp this is 3, matching the three reads per pixel.
            int pixelSize = image.PixelFormat.GetBytesPerPixel();
            int offset = image.Stride - (image.Width * pixelSize);

            // process image
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    // get input RGB
                    byte inRed = *current;
                    
                    current++;
                    
                    byte inGreen = *current;
                    
                    current++;
                    
                    byte inBlue = *current;
                    
                    current++;

                    float inH, inS, inL;
                    ColorConverter.GetHSL(
                        inRed / 255f, 
                        inGreen / 255f, 
                        inBlue / 255f, 
                        out inH,
                        out inS,
                        out inL);

                    // convert to RGB
                    float r, g, b;
                    ColorConverter.GetRGB(((inH + this.h) % 1f), (inS * scaleS) + minS, (inL * scaleL) + minL, out r, out g, out b);

                    // The pointer already sits past the three bytes read, so it steps back writing
                    // blue, green and then red into the same pixel, and the += 3 below moves it on
                    // to the next pixel.
                    --current;
                    
                    *current = (byte)(b * 255);
                    
                    --current;
                    
                    *current = (byte)(g * 255);
                    
                    --current;
                    
                    *current = (byte)(r * 255);
                    
                    current += 3;
                }

                current += offset;
            }
        }

        /// <summary>
        /// The AForge interfaces require the Bitmap and BitmapData overloads; each one throws
        /// NotSupportedException.
        /// </summary>
        public void Apply(UnmanagedImage sourceImage, UnmanagedImage destinationImage)
        {
            throw new NotSupportedException();
        }

        public Bitmap Apply(BitmapData imageData)
        {
            throw new NotSupportedException();
        }

        public Bitmap Apply(Bitmap image)
        {
            throw new NotSupportedException();
        }

        public void ApplyInPlace(BitmapData imageData)
        {
            throw new NotSupportedException();
        }

        public void ApplyInPlace(Bitmap image)
        {
            throw new NotSupportedException();
        }
    }
}
