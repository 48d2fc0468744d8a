using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering.Wrappers.Parameters
{
    /// <summary>
    /// Gamma for the gamma correction filter; 1 leaves the image unchanged.
    /// </summary>
    public class GammaParameters : IGraphicParameters
    {
        public double Gamma { get; set; }
    }
}
