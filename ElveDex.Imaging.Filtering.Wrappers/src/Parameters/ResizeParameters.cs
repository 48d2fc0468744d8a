using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering.Wrappers.Parameters
{
    /// <summary>
    /// Scale factors for the resize filter: pixel width, pixel height and resolution.
    /// </summary>
    public class ResizeParameters : IGraphicParameters
    {
        public double WidthScale { get; set; }

        public double HeightScale { get; set; }

        public double ResolutionScale { get; set; }
    }
}
