/*
 * The eight compass directions an arrow can point, listed clockwise from north.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    public enum ArrowDirection
    {
        N, NE, E, SE, S, SW, W, NW
    }
}
