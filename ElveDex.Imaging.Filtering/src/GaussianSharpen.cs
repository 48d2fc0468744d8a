/*
 * Sharpens with one reused AForge GaussianSharpen instance, whose kernel size follows the Radius
 * property.
 */
using AForge.Imaging;

using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering
{
    public class GaussianSharpen : IFilter, IInPlaceFilter
    {
        private readonly AForge.Imaging.Filters.GaussianSharpen filter = new AForge.Imaging.Filters.GaussianSharpen();
        
        private double radius;

        public double Radius
        {
            get
            {
                return radius;
            }

            // Size receives the radius with the fraction dropped, so 4.8 sets 4, and Sigma is
            // reset to 5 on every set; until Radius is first set, the filter keeps its own
            // defaults.
            set
            {
                radius = value;
                filter.Size = (int)radius;
                filter.Sigma = 5;
            }
        }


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
