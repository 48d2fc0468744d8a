/*
 * Remaps saturation and luminance of an unmanaged image and then changes its hue, in one call, by
 * chaining two AForge filters. The constructor turns the s and l factors into output ranges
 * through FiltersHelper.GetRange, and turns h into whole degrees. Both Apply and ApplyInPlace on
 * UnmanagedImage run the saturation and luminance filter first and the hue filter second.
 */
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace ElveDex.Imaging.Filtering.Extensions
{
	/// <summary>
	/// Combines AForge.Imaging.Filters.HSLLinear and AForge.Imaging.Filters.HueModifier into one filter
	/// which can be applied to an unmanaged image or in place.
	/// </summary>
	internal class AdjustHSL : IFilter, IInPlaceFilter
	{
		private readonly HSLLinear slFilter;
		private readonly HueModifier hueFilter;
		public AdjustHSL(float h, float s, float l)
		{
			slFilter = new HSLLinear
			{
				OutLuminance = FiltersHelper.GetRange(l),
				OutSaturation = FiltersHelper.GetRange(s)
			};
			// h is a fraction of a full turn, scaled to degrees and truncated: 0.25 gives 90 and
			// 0.999 gives 359.
			hueFilter = new HueModifier((int)(h * 360));
		}

		#region IFilter Members

		public UnmanagedImage Apply(UnmanagedImage image)
		{
			// The first filter's output is the second filter's input, so the caller receives only
			// the hue-filtered copy.
			var temp = slFilter.Apply(image);
			return hueFilter.Apply(temp);
		}

		public void ApplyInPlace(UnmanagedImage image)
		{
			slFilter.ApplyInPlace(image);
			hueFilter.ApplyInPlace(image);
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
