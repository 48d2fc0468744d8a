/*
 * Render options that choose which overlays are burned into an image and an optional stroke width
 * factor.
 */
namespace ElveDex.Common.Services.Interfaces
{
    public interface IImageEditorRenderOptions : IRenderOptions
    {
        bool BurnInMeasurements { get; }

        bool BurnInScaleBar { get; }

        bool BurnInRuler { get; set; }

        double? StrokeWidthCoefficient { get; set; }
    }
}
