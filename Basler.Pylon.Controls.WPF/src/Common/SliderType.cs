/*
 * Tells whether a slider works with integer or floating-point values.
 */
namespace Basler.Pylon.Controls.WPF.Common
{
    public enum SliderType
    {
        Integer = 0,

        Float = 1
    }
}
