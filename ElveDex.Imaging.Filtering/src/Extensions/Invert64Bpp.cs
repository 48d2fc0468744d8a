/*
 * Inverts the first three 16-bit channels of each four-channel pixel and keeps the fourth channel
 * as it was. Apply writes the inverted pixels into a new image, taking pixel size and row padding
 * separately from the source and the result. ApplyInPlace flips the same channels directly in the
 * source buffer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace ElveDex.Imaging.Filtering.Extensions
{
	internal class Invert64Bpp : IFilter, IInPlaceFilter
	{
		#region IFilter Members

		public unsafe UnmanagedImage Apply(UnmanagedImage image)
		{
			// prepare new data
			UnmanagedImage result = image.CloneWithoutData();

			UnmanagedImage dst = result;
			int dstPixelSize = dst.PixelFormat.GetBytesPerPixel();  // number of bytes per pixel
			int dstWidth = dst.Width * dstPixelSize;                // number of pixel bytes per line
			// Row padding in bytes. For example, width 5 at 8 bytes per pixel fills 40 bytes, so a
			// stride of 44 leaves 4.
			int dstOffset = dst.Stride - dstWidth;                  // rest of bytes per line

			ushort* dstPtr = (ushort*)dst.ImageData;

			int srcPixelSize = image.PixelFormat.GetBytesPerPixel();  // number of bytes per pixel
			int srcWidth = image.Width * srcPixelSize;                // number of pixel bytes per line
			int srcOffset = image.Stride - srcWidth;                  // rest of bytes per line

			ushort* srcPtr = (ushort*)image.ImageData;

			int height = image.Height;
			int width = image.Width;

			for (int y = 0; y < height; y++)
			{
				// XOR with 65535 flips all 16 bits, which equals 65535 minus the value: 1000
				// becomes 64535 and 0 becomes 65535. The fourth channel is copied unchanged.
				for (int x = 0; x < width; x++)
				{
					*dstPtr = (ushort)(*srcPtr ^ (ushort)65535);
					srcPtr++;
					dstPtr++;
					*dstPtr = (ushort)(*srcPtr ^ (ushort)65535);
					srcPtr++;
					dstPtr++;
					*dstPtr = (ushort)(*srcPtr ^ (ushort)65535);
					srcPtr++;
					dstPtr++;
					*dstPtr = *srcPtr;
					srcPtr++;
					dstPtr++;
				}
				// Padding is counted in bytes, so the pointers are moved through a byte* cast
				// rather than in ushort steps. This keeps the step correct even when the padding
				// is an odd number of bytes.
				srcPtr = (ushort*)((byte*)srcPtr + srcOffset);
				dstPtr = (ushort*)((byte*)dstPtr + dstOffset);
			}
			return result;
		}

		public unsafe void ApplyInPlace(UnmanagedImage image)
		{
			ushort* srcPtr = (ushort*)image.ImageData;
			int srcPixelSize = image.PixelFormat.GetBytesPerPixel();  // number of bytes per pixel
			int srcWidth = image.Width * srcPixelSize;                // number of pixel bytes per line
			int srcOffset = image.Stride - srcWidth;					// rest of bytes per line

			int height = image.Height;
			int width = image.Width;

			for (int y = 0; y < height; y++)
			{
				// Each pixel is four ushorts; the same XOR flips the first three in place.
				for (int x = 0; x < width; x++)
				{
					*srcPtr = (ushort)(*srcPtr ^ (ushort)65535);
					srcPtr++;
					*srcPtr = (ushort)(*srcPtr ^ (ushort)65535);
					srcPtr++;
					*srcPtr = (ushort)(*srcPtr ^ (ushort)65535);
					srcPtr++;
					// Steps over the fourth channel, leaving it unchanged.
					srcPtr++;
				}
				// Moves to the next row using the same byte-based step as in Apply.
				srcPtr = (ushort*)((byte*)srcPtr + srcOffset);
			}
		}

		public void Apply(UnmanagedImage sourceImage, UnmanagedImage destinationImage)
		{
			throw new NotImplementedException();
		}

		public Bitmap Apply(BitmapData imageData)
		{
			throw new NotImplementedException();
		}

		public Bitmap Apply(Bitmap image)
		{
			throw new NotImplementedException();
		}

		public void ApplyInPlace(BitmapData imageData)
		{
			throw new NotImplementedException();
		}

		public void ApplyInPlace(Bitmap image)
		{
			throw new NotImplementedException();
		}
		#endregion
	}
}
