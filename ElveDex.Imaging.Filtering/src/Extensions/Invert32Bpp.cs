using System;
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace ElveDex.Imaging.Filtering.Extensions
{
	/// <summary>
	/// Inverts the three colour bytes of 4-byte pixels and keeps the fourth (alpha) byte.
	/// </summary>
	internal class Invert32Bpp : IFilter, IInPlaceFilter
	{
		#region IFilter Members

		public unsafe UnmanagedImage Apply(UnmanagedImage image)
		{
			// prepare new data
			UnmanagedImage result = image.CloneWithoutData();

			// The result has the same size and format with its own buffer, so the source is only
			// read.
			UnmanagedImage dst = result;
			int dstPixelSize = dst.PixelFormat.GetBytesPerPixel();  // number of bytes per pixel
			int dstWidth = dst.Width * dstPixelSize;                // number of pixel bytes per line
			int dstOffset = dst.Stride - dstWidth;                  // rest of bytes per line

			byte* dstPtr = (byte*)dst.ImageData;

			UnmanagedImage src = image;
			int srcPixelSize = src.PixelFormat.GetBytesPerPixel();  // number of bytes per pixel
			int srcWidth = src.Width * srcPixelSize;                // number of pixel bytes per line
			int srcOffset = src.Stride - srcWidth;                  // rest of bytes per line

			byte* srcPtr = (byte*)src.ImageData;

			int height = src.Height;
			int width = src.Width;

			for (int y = 0; y < height; y++)
			{
				// XOR with 255 equals 255 minus the value, so 200 becomes 55. The fourth byte is
				// copied unchanged.
				for (int x = 0; x < width; x++)
				{
					*dstPtr = (byte)(*srcPtr ^ 255);
					srcPtr++;
					dstPtr++;
					*dstPtr = (byte)(*srcPtr ^ 255);
					srcPtr++;
					dstPtr++;
					*dstPtr = (byte)(*srcPtr ^ 255);
					srcPtr++;
					dstPtr++;
					*dstPtr = *srcPtr;
					srcPtr++;
					dstPtr++;
				}
				// The offsets are byte counts and match the byte pointers, so the padding at the
				// end of each row is skipped exactly.
				srcPtr += srcOffset;
				dstPtr += dstOffset;
			}
			return result;
		}

		/// <summary>
		/// Each colour byte is overwritten with its inverse, and alpha stays in place.
		/// </summary>
		public unsafe void ApplyInPlace(UnmanagedImage image)
		{
			UnmanagedImage src = image;
			int srcPixelSize = src.PixelFormat.GetBytesPerPixel();  // number of bytes per pixel
			int srcWidth = src.Width * srcPixelSize;                // number of pixel bytes per line
			int srcOffset = src.Stride - srcWidth;                  // rest of bytes per line

			byte* srcPtr = (byte*)src.ImageData;

			int height = src.Height;
			int width = src.Width;

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					*srcPtr = (byte)(*srcPtr ^ 255);
					srcPtr++;
					*srcPtr = (byte)(*srcPtr ^ 255);
					srcPtr++;
					*srcPtr = (byte)(*srcPtr ^ 255);
					srcPtr++;
					// Skips the alpha byte without touching it.
					srcPtr++;
				}
				srcPtr += srcOffset;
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
