/*
 * Plain settings for image rendering: flags for which overlays to burn into the output and an
 * optional stroke width coefficient.
 */
using ElveDex.Common.Services.Interfaces;

namespace ElveDex.Common.Services
{
    public class ImageEditorRenderOptions : IImageEditorRenderOptions
    {
        public bool BurnInMeasurements { get; set; }

        public bool BurnInRuler { get; set; }

        public bool BurnInScaleBar { get; set; }

        public double? StrokeWidthCoefficient { get; set; }
    }
}
