/*
 * Applies a 3x3 box blur with AForge convolution; the all-ones kernel weights every pixel of the
 * neighbourhood equally, and one readonly filter instance serves every call.
 */
using AForge.Imaging;

using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering
{
    public class Blur : IFilter, IInPlaceFilter
    {
        private readonly AForge.Imaging.Filters.Convolution filter = 
            new AForge.Imaging.Filters.Convolution(
                new[,] {{ 1, 1, 1 }, { 1, 1, 1 }, { 1, 1, 1 }});
        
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
