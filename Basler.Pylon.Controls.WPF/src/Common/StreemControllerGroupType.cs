/*
 * Distinguishes three stream controller groups: streaming, zooming and recording.
 */
namespace Basler.Pylon.Controls.WPF.Common
{
    public enum StreemControllerGroupType
    {
        Stream,
        Zoom,
        Record,
    }
}
