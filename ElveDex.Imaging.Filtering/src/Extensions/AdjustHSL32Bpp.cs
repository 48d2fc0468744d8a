using System;
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace ElveDex.Imaging.Filtering.Extensions
{
	/// <summary>
	/// Class wrapping and extending AForge functionalities regarding 
	/// image processing (Filtering).
	/// Class adjusts 32bpp color images in terms of their: HUE, Saturation and Lightness.
	/// </summary>
	class AdjustHSL32Bpp : IFilter, IInPlaceFilter
	{
		/// <summary>
		/// Settings are fixed at construction; the range values derived from s and l are recomputed
		/// on every call.
		/// </summary>
		readonly float h;
		readonly float s;
		readonly float l;

		/// <summary>
		/// Initializes a new instance of the <see cref="AdjustHSL32Bpp"/> class
		/// and sets required parameters.
		/// </summary>
		/// <param name="h">Hue shift.</param>
		/// <param name="s">Saturation adjustment.</param>
		/// <param name="l">Lightness adjustment.</param>
		public AdjustHSL32Bpp(float h, float s, float l)
		{
			this.h = h;
			this.s = s;
			this.l = l;
		}

		public unsafe UnmanagedImage Apply(UnmanagedImage image)
		{
			float minS, maxS;
			// Saturation is remapped as ss * maxS + minS, so s only acts through the pair that
			// ExtractRangeParams derives from it.
			FiltersHelper.ExtractRangeParams(s, out minS, out maxS);

			float minL, maxL;
			FiltersHelper.ExtractRangeParams(l, out minL, out maxL);

			// Create target image
			UnmanagedImage resultImage = image.CloneWithoutData();

			// Get pixel pointers
			byte* dataPtr = (byte*)resultImage.ImageData;
			int resultImgPixelSize = resultImage.PixelFormat.GetBytesPerPixel();
			// Bytes of real pixel data in one row, e.g. width 10 at 4 bytes per pixel gives 40.
			int resultImgLineSize = (resultImage.Width * resultImgPixelSize);
			// Bytes of padding at the end of each row. Stepping over them keeps the next row
			// aligned to the stride.
			int resultImgOffset = resultImage.Stride - resultImgLineSize;

			byte* srcDataPtr = (byte*)image.ImageData;
			int imgPixelSize = image.PixelFormat.GetBytesPerPixel();
			int imgLineSize = (image.Width * imgPixelSize);
			int imgOffset = image.Stride - imgLineSize;

			// Itterate
			for (int y = 0; y < image.Height; ++y)
			{
				// The header moves each pointer one step and the body moves it three more, so one
				// pixel covers 4 bytes.
				for (int x = 0; x < image.Width; ++x, ++dataPtr, ++srcDataPtr)
				{
					// Extract color
					byte r = *srcDataPtr;
					byte g = *(++srcDataPtr);
					byte b = *(++srcDataPtr);

					// Color calculation
					float hh, ss, ll;
					// Channels are brought to 0..1 before conversion, e.g. 128 / 255 ≈ 0.502.
					ColorConverter.GetHSL(r / 255f, g / 255f, b / 255f, out hh, out ss, out ll, float.Epsilon);

					float newR, newG, newB;
					// % 1 wraps the shifted hue, e.g. 0.9 + 0.2 = 1.1 becomes about 0.1. In C# the
					// result of % keeps the sign of the sum, so a negative sum stays negative.
					ColorConverter.GetRGB(((hh + this.h) % 1), (ss * maxS) + minS, (ll * maxL) + minL, out newR, out newG, out newB);

					// Save changes
					*dataPtr = (byte)(newR * 255f);
					*(++dataPtr) = (byte)(newG * 255f);
					*(++dataPtr) = (byte)(newB * 255f);

					// Save alpha
					*(++dataPtr) = *(++srcDataPtr);
				}
				// Skip the row padding in both images so each row starts on its stride boundary.
				srcDataPtr += imgOffset;
				dataPtr += resultImgOffset;
			}

			// Return new shifted image
			return resultImage;
		}

		/// <summary>
		/// Applies new hue, saturation and lightness to the given image.
		/// </summary>
		/// <param name="image">Image to be processed.</param>
		public unsafe void ApplyInPlace(UnmanagedImage image)
		{
			float minS, maxS;
			FiltersHelper.ExtractRangeParams(s, out minS, out maxS);

			float minL, maxL;
			FiltersHelper.ExtractRangeParams(l, out minL, out maxL);

			// Get pixel pointer
			byte* dataPtr = (byte*)image.ImageData;
			int pixelSize = image.PixelFormat.GetBytesPerPixel();
			int lineSize = (image.Width * pixelSize);
			int offset = image.Stride - lineSize;

			// Itterate
			for (int y = 0; y < image.Height; ++y)
			{
				// The three ++ reads and the += 3 below, together with this ++, advance the
				// pointer 4 bytes per pixel.
				for (int x = 0; x < image.Width; ++x, ++dataPtr)
				{
					// Extract color
					byte r = *dataPtr;
					byte g = *(++dataPtr);
					byte b = *(++dataPtr);

					// Color calculation
					float hh, ss, ll;
					// Same normalisation as in Apply: each channel / 255 gives a value in 0..1.
					ColorConverter.GetHSL(r / 255f, g / 255f, b / 255f, out hh, out ss, out ll, float.Epsilon);

					float newR, newG, newB;
					ColorConverter.GetRGB(((hh + h) % 1), (ss * maxS) + minS, (ll * maxL) + minL, out newR, out newG, out newB);

					// Save changes
					*dataPtr = (byte)(newB * 255f);
					*(--dataPtr) = (byte)(newG * 255f);
					*(--dataPtr) = (byte)(newR * 255f);

					// The writes step back from blue to the first byte of the pixel. += 3 plus the
					// loop's ++ moves to the next pixel and leaves the fourth byte untouched.
					dataPtr += 3;
				}
				dataPtr += offset;
			}
		}

		#region NotImplemented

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

		#endregion NotImplemented
	}
}
