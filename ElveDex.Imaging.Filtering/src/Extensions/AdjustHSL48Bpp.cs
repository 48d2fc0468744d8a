/*
 * Shifts hue and remaps saturation and luminance for images with three 16-bit channels per pixel,
 * working directly on pixel memory through pointers. The constructor only stores h, s and l. Each
 * call turns s and l into a minimum and a span with FiltersHelper.ExtractRangeParams, then
 * converts every pixel to HSL, adjusts it and converts it back. Apply writes into a new image and
 * leaves the source untouched, while ApplyInPlace overwrites each pixel's channels.
 */
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace ElveDex.Imaging.Filtering.Extensions
{
	internal class AdjustHSL48Bpp : IFilter, IInPlaceFilter
	{
		/// <summary>
		/// Hue offset as a fraction of a full turn, added to every pixel's hue.
		/// </summary>
		private readonly float h;
		/// <summary>
		/// Saturation factor, turned into satMin and satRange on each Apply or ApplyInPlace call.
		/// </summary>
		private readonly float s;
		private readonly float l;

		public AdjustHSL48Bpp(float h, float s, float l)
		{
			this.h = h;
			this.s = s;
			this.l = l;
		}
		#region IFilter Members
		public unsafe UnmanagedImage Apply(UnmanagedImage image)
		{
			// Saturation range for output image
			float satMin, satRange;
			FiltersHelper.ExtractRangeParams(s, out satMin, out satRange);

			// Luminance range for output image
			float lumMin, lumRange;
			FiltersHelper.ExtractRangeParams(l, out lumMin, out lumRange);

			// prepare new data
			UnmanagedImage result = image.CloneWithoutData();

			UnmanagedImage dst = result;
			unsafe
			{
				ushort* dstPtr = (ushort*)dst.ImageData;
				int dstPixelSize = dst.PixelFormat.GetBytesPerPixel();
				int dstWidth = dst.Width * dstPixelSize;
				// Padding bytes at the end of each row. For example, width 3 at 6 bytes per pixel
				// fills 18 bytes, so a stride of 20 leaves 2.
				int dstOffset = dst.Stride - dstWidth;

				ushort* srcPtr = (ushort*)image.ImageData;
				int srcPixelSize = image.PixelFormat.GetBytesPerPixel();
				int srcWidth = image.Width * srcPixelSize;
				int srcOffset = image.Stride - srcWidth;
				int height = image.Height;
				int width = image.Width;

				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						// get source pixel values
						var r = *srcPtr++;
						var g = *srcPtr++;
						var b = *srcPtr++;

						// make RGB to HSL
						float hue, sat, lum;

						// Channels are scaled from 0..65535 down to 0..1 before conversion.
						ColorConverter.GetHSL(r / 65535f, g / 65535f, b / 65535f,
											  out hue, out sat, out lum, float.Epsilon);

						// Hue wraps with % 1f, so 0.9 plus an offset of 0.25 gives 0.15.
						// Saturation and luminance are remapped linearly as value * range + min,
						// so with min 0.2 and range 0.5 an input of 0.6 becomes 0.5.
						float outR, outG, outB;

						// make HSL to RGB
						ColorConverter.GetRGB((hue + this.h) % 1f, sat * satRange + satMin, lum * lumRange + lumMin,
											  out outR, out outG, out outB);

						// set result
						*dstPtr++ = (ushort)(outR * 65535f);
						*dstPtr++ = (ushort)(outG * 65535f);
						*dstPtr++ = (ushort)(outB * 65535f);
					}
					// The pointers step in ushort units, so the byte padding is halved: 2 padding
					// bytes advance them by one ushort.
					srcPtr += srcOffset / sizeof(ushort);
					dstPtr += dstOffset / sizeof(ushort);
				}
			}

			return result;
		}

		public unsafe void ApplyInPlace(UnmanagedImage image)
		{
			// Saturation range for output image
			float satMin, satRange;
			// Ranges are recomputed on each call from the stored s and l, the same way as in
			// Apply.
			FiltersHelper.ExtractRangeParams(this.s, out satMin, out satRange);

			// Luminance range for output image
			float lumMin, lumRange;
			FiltersHelper.ExtractRangeParams(this.l, out lumMin, out lumRange);

			var img = image;
			{
				var imgPtr = (ushort*)img.ImageData;
				var srcPixelSize = img.PixelFormat.GetBytesPerPixel();
				var imgWidth = img.Width * srcPixelSize;
				var imgOffset = img.Stride - imgWidth;

				for (var y = 0; y < img.Height; y++)
				{
					for (var x = 0; x < img.Width; x++)
					{
						// get source pixel values
						var r = *imgPtr;
						var g = *(imgPtr + 1);
						var b = *(imgPtr + 2);

						// make RGB to HSL
						float hue, sat, lum;

						ColorConverter.GetHSL(r / 65535f, g / 65535f, b / 65535f,
											  out hue, out sat, out lum, float.Epsilon);

						// Results are cast back to 16 bits, which truncates, so 0.5 becomes 32767.
						float outR, outG, outB;

						// make HSL to RGB
						ColorConverter.GetRGB((hue + this.h) % 1f, sat * satRange + satMin, lum * lumRange + lumMin,
											  out outR, out outG, out outB);

						// set result
						*(imgPtr + 2) = (ushort)(outB * 65535f);
						*(imgPtr + 1) = (ushort)(outG * 65535f);
						*imgPtr = (ushort)(outR * 65535f);
						// Each pixel is three ushorts. All three are read before any is written,
						// so the conversion always uses the original values.
						imgPtr += 3;
					}
					// Skips the row padding, converted from bytes to ushort units.
					imgPtr += imgOffset / sizeof(ushort);
				}
			}
		}

		public void Apply(UnmanagedImage sourceImage, UnmanagedImage destinationImage)
		{
			throw new System.NotImplementedException();
		}

		public Bitmap Apply(BitmapData imageData)
		{
			throw new System.NotImplementedException();
		}

		public Bitmap Apply(Bitmap image)
		{
			throw new System.NotImplementedException();
		}

		public void ApplyInPlace(BitmapData imageData)
		{
			throw new System.NotImplementedException();
		}

		public void ApplyInPlace(Bitmap image)
		{
			throw new System.NotImplementedException();
		}
		#endregion
	}
}
