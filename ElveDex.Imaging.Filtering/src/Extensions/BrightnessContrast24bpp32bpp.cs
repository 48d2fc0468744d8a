using System;
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace ElveDex.Imaging.Filtering.Extensions
{
	/// <summary>
	/// Class wrapping and extending AForge functionalities regarding 
	///  image processing (Filtering).
	/// Class adjusts 24bpp and 32bpp color images in terms of their: Brightness and Contrast.
	/// </summary>
	public class BrightnessContrast24bpp32bpp : IFilter, IInPlaceFilter
	{
		/// <summary>
		/// AForge filters are built once and reused on every call.
		/// </summary>
		readonly BrightnessCorrection brightnessFilter;
		readonly ContrastCorrection contrastFilter;

		/// <summary>
		/// Initializes a new instance of the <see cref="BrightnessContrast24bpp32bpp"/> class
		/// and sets provided brightness and contrast based on filters defined in AForge.NET.
		/// Parameters brightness and contrast are in range <c>-1 .. 1</c>.
		/// </summary>
		/// <param name="brightness">Brightness correction level.</param>
		/// <param name="contrast">Contrast correction level.</param>
		public BrightnessContrast24bpp32bpp(float brightness, float contrast)
		{
			// The -1..1 inputs become AForge's integer levels by scaling with 255, e.g. 0.5 → 127.
			brightnessFilter = new BrightnessCorrection((int)(brightness * Byte.MaxValue));
			contrastFilter = new ContrastCorrection((int)(contrast * Byte.MaxValue));
		}

		public UnmanagedImage Apply(UnmanagedImage image)
		{
			// Brightness comes first. Contrast then runs on the brightened copy, so the result is
			// a second new image and the input stays untouched.
			UnmanagedImage brightnessAppliedImage = brightnessFilter.Apply(image);
			return contrastFilter.Apply(brightnessAppliedImage);
		}

		public void ApplyInPlace(UnmanagedImage image)
		{
			// The same order as in Apply, but both filters change the caller's image.
			brightnessFilter.ApplyInPlace(image);
			contrastFilter.ApplyInPlace(image);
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
