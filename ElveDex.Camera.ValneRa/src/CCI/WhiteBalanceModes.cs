/*
 * Lists the white balance modes, where Manual is 0, Auto is 1 and ROI is 2.
 */
namespace ElveDex.Camera.ValneRa.CCI
{
    public enum WhiteBalanceModes
    {
        Manual,
        Auto,
        ROI
    }
}
