/*
 * Sample channel selectors: gray, a single color, alpha, inverted alpha or none.
 */
namespace ElveDex.Imaging
{
    public enum SampleType
    {
        Gray, Red, Green, Blue, Alpha, AlphaInverted, None
    }
}
