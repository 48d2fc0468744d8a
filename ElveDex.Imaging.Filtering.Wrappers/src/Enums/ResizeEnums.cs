/*
 * Unit choices for resize settings: pixel dimensions as percent or pixels, resolution per inch or
 * per centimeter, and physical size in percent or print units.
 */
namespace ElveDex.Imaging.Filtering.Wrappers.Enums
{
    public enum PixelDimensionUnits
    {
        Percent,
        Pixel
    }

    public enum ResolutionUnits
    {
        PixelsInch,
        PixelsCentimeter
    }

    public enum PhysicalSizeUnits
    {
        Percent,
        Inches,
        Centimeters,
        Millimeters,
        Points,
        Picas
    }
}
