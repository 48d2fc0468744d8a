using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering.Wrappers.Parameters
{
    /// <summary>
    /// The area that the crop filter keeps.
    /// </summary>
    public class CropParameters : IGraphicParameters
    {
        public System.Drawing.Rectangle Rectangle { get; set; }
    }
}
