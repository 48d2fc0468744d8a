/*
 * Flag values for image flipping, where Rotate180 sets both flip bits.
 */
namespace ElveDex.Camera.ValneRa
{
    [System.Flags]
    public enum FlipModes
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Rotate180 = Horizontal | Vertical
    }
}
