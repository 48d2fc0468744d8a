using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering.Wrappers.Parameters
{
    /// <summary>
    /// Brightness and contrast offsets for the brightness and contrast filter.
    /// </summary>
    public class BrightnessContrastParameters : IGraphicParameters
    {
        public float Brightness { get; set; }

        public float Contrast { get; set; }
    }
}
