/*
 * Shapes a counter marker can take.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    public enum CounterType
    {
        Round, Rectangular, Diamond
    }
}
