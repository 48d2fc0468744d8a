using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering.Wrappers.Parameters
{
    /// <summary>
    /// Hue, saturation and lightness offsets for the HSL adjustment filter.
    /// </summary>
    public class AdjustHSLParameters : IGraphicParameters
    {
        public float H { get; set; }

        public float S { get; set; }

        public float L { get; set; }
    }
}
