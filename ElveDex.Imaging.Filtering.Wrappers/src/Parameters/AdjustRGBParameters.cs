using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering.Wrappers.Parameters
{
    /// <summary>
    /// Red, green and blue offsets for the RGB adjustment filter.
    /// </summary>
    public class AdjustRGBParameters : IGraphicParameters
    {
        public float R { get; set; }

        public float G { get; set; }

        public float B { get; set; }
    }
}
