using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering.Wrappers.Parameters
{
    /// <summary>
    /// Radius for the Gaussian blur and Gaussian sharpen filters.
    /// </summary>
    public class GaussianBlurParameters : IGraphicParameters
    {
        public double Radius { get; set; }
    }
}
