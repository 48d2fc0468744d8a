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
	/// Class adjusts 64bpp color images in terms of their: Brightness and Contrast.
	/// </summary>
	public class BrightnessContrast64Bpp : IFilter, IInPlaceFilter
	{
		readonly float brightness;
		readonly float contrast;

		/// <summary>
		/// Initializes a new instance of the <see cref="BrightnessContrast64Bpp"/> class
		/// and sets provided brightness and contrast.
		/// Parameters brightness and contrast are in range <c>-1 .. 1</c>.
		/// </summary>
		/// <param name="brightness">Brightness correction level.</param>
		/// <param name="contrast">Contrast correction level.</param>
		public BrightnessContrast64Bpp(float brightness, float contrast)
		{
			this.brightness = brightness;
			this.contrast = contrast;
		}

		/// <summary>
		/// Applies new beightness and contrast to the given image.
		/// </summary>
		/// <param name="image">Source image.</param>
		/// <returns>Processed image</returns>
		public unsafe UnmanagedImage Apply(UnmanagedImage image)
		{
			// Create target image
			UnmanagedImage resultImage = image.CloneWithoutData();

			int offset;
			float multiplier;
			// Offset and multiplier depend only on the settings, so they are computed once per
			// call rather than once per sample.
			BrightnessContrastCalculator.CalculateAttributes16BitPerSample(brightness, contrast, out offset, out multiplier);

			// Get pixel pointers
			ushort* dataPtr = (ushort*)resultImage.ImageData;
			int resultImgPixelSize = resultImage.PixelFormat.GetBytesPerPixel();
			int resultImgLineSize = (resultImage.Width * resultImgPixelSize);
			int resultImgOffset = resultImage.Stride - resultImgLineSize;

			ushort* srcDataPtr = (ushort*)image.ImageData;
			int imgPixelSize = image.PixelFormat.GetBytesPerPixel();
			int imgLineSize = (image.Width * imgPixelSize);
			int imgOffset = image.Stride - imgLineSize;

			// Itterate
			for (int y = 0; y < image.Height; ++y)
			{
				// The header step plus the three steps in the body give 4 ushorts per pixel: red,
				// green, blue and alpha.
				for (int x = 0; x < image.Width; ++x, ++dataPtr, ++srcDataPtr)
				{
					// red
					*dataPtr = BrightnessContrastCalculator.CorrectValue(*srcDataPtr, offset, multiplier);

					// green
					*(++dataPtr) = BrightnessContrastCalculator.CorrectValue(*(++srcDataPtr), offset, multiplier);

					// blue
					*(++dataPtr) = BrightnessContrastCalculator.CorrectValue(*(++srcDataPtr), offset, multiplier);

					// alpha
					*(++dataPtr) = *(++srcDataPtr);
				}
				// The row padding from the stride is added to both pointers so each new row starts
				// on its boundary.
				srcDataPtr = (ushort*)((byte*)srcDataPtr + imgOffset);
				dataPtr = (ushort*)((byte*)dataPtr + resultImgOffset);
			}

			// Return new shifted image
			return resultImage;
		}

		/// <summary>
		/// Applies new beightness and contrast to the given image.
		/// </summary>
		/// <param name="image">Image to be processed.</param>
		public unsafe void ApplyInPlace(UnmanagedImage image)
		{
			int offset;
			float multiplier;
			// Same per-call setup as in Apply.
			BrightnessContrastCalculator.CalculateAttributes16BitPerSample(brightness, contrast, out offset, out multiplier);

			// Get pixel pointer
			ushort* dataPtr = (ushort*)image.ImageData;
			int pixelSize = image.PixelFormat.GetBytesPerPixel();
			int imgLineSize = (image.Width * pixelSize);
			int imgOffset = image.Stride - imgLineSize;

			// Itterate
			for (int y = 0; y < image.Height; ++y)
			{
				// Four ushorts per pixel. The last one, alpha, is stepped over unchanged.
				for (int x = 0; x < image.Width; ++x, ++dataPtr)
				{
					// red
					*dataPtr = BrightnessContrastCalculator.CorrectValue(*dataPtr, offset, multiplier);

					// green
					*(++dataPtr) = BrightnessContrastCalculator.CorrectValue(*dataPtr, offset, multiplier);

					// blue
					*(++dataPtr) = BrightnessContrastCalculator.CorrectValue(*dataPtr, offset, multiplier);

					// alpha
					dataPtr++;
				}
				// Skip the row padding before the next row.
				dataPtr = (ushort*)((byte*)dataPtr + imgOffset);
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
