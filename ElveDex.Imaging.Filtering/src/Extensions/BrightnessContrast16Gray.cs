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
	/// Class adjusts 16bpp gray color images in terms of their: Brightness and Contrast.
	/// </summary>
	public class BrightnessContrast16Gray : IFilter, IInPlaceFilter
	{
		readonly float brightness;
		readonly float contrast;

		/// <summary>
		/// Initializes a new instance of the <see cref="BrightnessContrast16Gray"/> class
		/// and sets provided brightness and contrast.
		/// Parameters brightness and contrast are in range <c>-1 .. 1</c>.
		/// </summary>
		/// <param name="brightness">Brightness correction level.</param>
		/// <param name="contrast">Contrast correction level.</param>
		public BrightnessContrast16Gray(float brightness, float contrast)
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
			// Offset and multiplier are computed once per call.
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
				// One ushort per pixel, so each loop step is a single gray sample.
				for (int x = 0; x < image.Width; ++x, ++dataPtr, ++srcDataPtr)
				{
					// gray
					*dataPtr = BrightnessContrastCalculator.CorrectValue(*srcDataPtr, offset, multiplier);
				}
				// Skip the row padding in both images before the next row.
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
				// One gray ushort per pixel, overwritten in place.
				for (int x = 0; x < image.Width; ++x, ++dataPtr)
				{
					// gray
					*dataPtr = BrightnessContrastCalculator.CorrectValue(*dataPtr, offset, multiplier);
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
