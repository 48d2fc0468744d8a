/*
 * Names the three height choices for a slider's popup.
 */
namespace Basler.Pylon.Controls.WPF.Common
{
    public enum SliderPopupHeightMode
    {
        Default = 0,

        Min = 1,

        Max = 2
    }
}
