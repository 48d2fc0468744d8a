/*
 * Sharpens with one reused AForge Sharpen instance; Apply returns a new image and ApplyInPlace
 * changes the given one.
 */
using AForge.Imaging;

using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering
{
    public class Sharpen : IFilter, IInPlaceFilter
    {
        private readonly AForge.Imaging.Filters.Sharpen filter = new AForge.Imaging.Filters.Sharpen();
        
        public UnmanagedImage Apply(UnmanagedImage image)
        {
            return this.filter.Apply(image);
        }
        
        public void ApplyInPlace(UnmanagedImage image)
        {
            this.filter.ApplyInPlace(image);
        }
    }
}
