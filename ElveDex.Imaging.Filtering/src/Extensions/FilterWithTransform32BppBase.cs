using System;
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace ElveDex.Imaging.Filtering.Extensions
{
	/// <summary>
	/// Base class for image filters applied on 32bpp RGB color images (24bppRgb, 32bppArgb, 32bppPArgb) 
	/// on which transformation should be performed before a well-known filter.
	/// </summary>
	/// <typeparam name="TFilter">Type of filter required to be applied.</typeparam>
	public class FilterWithTransform32BppBase<TFilter> : IFilter, IInPlaceFilter
		where TFilter : IFilter, IInPlaceFilter, new()
	{
		readonly TFilter filter = new TFilter();

		public UnmanagedImage Apply(UnmanagedImage image)
		{
			// The filter runs on color data extracted into a separate image rather than on the
			// source layout.
			UnmanagedImage colorDataImage = image.ExtractColorData32Bpp();
			// The extracted image is changed in place. Neither the source nor the result has been
			// touched yet.
			filter.ApplyInPlace(colorDataImage);
			// The result takes the size and format of the source and receives the filtered color
			// data below.
			UnmanagedImage resultImage = image.CloneWithoutData();

			resultImage.CopyColorData32Bpp(colorDataImage);
			return resultImage;
		}

		public void ApplyInPlace(UnmanagedImage image)
		{
			UnmanagedImage colorDataImage = image.ExtractColorData32Bpp();
			filter.ApplyInPlace(colorDataImage);

			// Writes the filtered color data back into the caller's image.
			image.CopyColorData32Bpp(colorDataImage);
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
