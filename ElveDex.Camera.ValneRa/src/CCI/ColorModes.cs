/*
 * Lists the color modes: full color, grayscale and color negative.
 */
namespace ElveDex.Camera.ValneRa.CCI
{
    public enum ColorModes
    {
        Color,
        Gray,
        ColorNegative
    }
}
