using System;
using AForge.Imaging;
using AForge.Imaging.Filters;
using System.Drawing;
using System.Drawing.Imaging;

namespace ElveDex.Imaging.Filtering.Extensions
{
	/// <summary>
	/// Class wrapping and extending AForge functionalities regarding 
	/// image processing (Filtering).
	/// Class adjusts 16bit per sample (pixel) gray images 
	/// in terms of their gamma.
	/// </summary>
	/// <remarks>
	/// As a reference <a href="http://en.wikipedia.org/wiki/Gamma_correction">gamma correction 
	/// at Wikipedia</a> has been used.
	/// </remarks>
	public class GammaCorrection16Gray : IFilter, IInPlaceFilter
	{
		/// <summary>
		/// Fixed at construction; applied to every sample on each call.
		/// </summary>
		readonly double gamma;

		/// <summary>
		/// Initializes a new instance of the <see cref="GammaCorrection16Gray"/> class
		/// a sets provided gamma factor.
		/// </summary>
		/// <param name="gamma">Gamma factor.</param>
		public GammaCorrection16Gray(double gamma)
		{
			this.gamma = gamma;
		}

		/// <summary>
		/// Applies new gamma filter to the given image.
		/// </summary>
		/// <param name="image">Source image.</param>
		/// <returns>Processed image</returns>
		public unsafe UnmanagedImage Apply(UnmanagedImage image)
		{
			// Create target image
			UnmanagedImage resultImage = image.CloneWithoutData();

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
					*dataPtr = GammaCorrection(*srcDataPtr);
				}
				// Skip the row padding in both images before the next row.
				srcDataPtr = (ushort*)((byte*)srcDataPtr + imgOffset);
				dataPtr = (ushort*)((byte*)dataPtr + resultImgOffset);
			}

			// Return new shifted image
			return resultImage;
		}

		/// <summary>
		/// Applies new gamma filter to the given image.
		/// </summary>
		/// <param name="image">Image to be processed.</param>
		public unsafe void ApplyInPlace(UnmanagedImage image)
		{
			// Get pixel pointer
			ushort* dataPtr = (ushort*)image.ImageData;
			int pixelSize = image.PixelFormat.GetBytesPerPixel();
			int lineSize = (image.Width * pixelSize);
			int offset = image.Stride - lineSize;

			// Itterate
			for (int y = 0; y < image.Height; ++y)
			{
				// One gray ushort per pixel, overwritten in place.
				for (int x = 0; x < image.Width; ++x, ++dataPtr)
				{
					// gray
					*dataPtr = GammaCorrection(*dataPtr);
				}
				// Skip the row padding before the next row.
				dataPtr = (ushort*)((byte*)dataPtr + offset);
			}
		}

		/// <summary>
		/// Gamma correction principle: V_out = V_in ^ gamma
		/// </summary>
		/// <param name="value">Value to apply filter to.</param>
		/// <returns>Filtered value.</returns>
		ushort GammaCorrection(ushort value)
		{
			// Normalise to 0..1, raise to gamma, then scale back. The cast truncates, e.g. 32767
			// with gamma 2 gives about 0.25 * 65535 → 16383.
			return (ushort)(Math.Pow(value / (double)ushort.MaxValue, gamma) * ushort.MaxValue);
		}

		#region NoChanges

		public void Apply(UnmanagedImage sourceImage, UnmanagedImage destinationImage)
		{
			throw new NotImplementedException();
		}
		public Bitmap Apply(Bitmap image)
		{
			throw new NotImplementedException();
		}
		public Bitmap Apply(BitmapData imageData)
		{
			throw new NotImplementedException();
		}
		public void ApplyInPlace(Bitmap image)
		{
			throw new NotImplementedException();
		}
		public void ApplyInPlace(BitmapData imageData)
		{
			throw new NotImplementedException();
		}

		#endregion NoChanges
	}
}
