/*
 * Detects edges with one reused AForge Edges instance, returning a new image from Apply or
 * changing the given image in ApplyInPlace.
 */
using AForge.Imaging;

using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering
{
    public class Edges : IFilter, IInPlaceFilter
    {
        private readonly AForge.Imaging.Filters.Edges filter = 
            new AForge.Imaging.Filters.Edges();
        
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
