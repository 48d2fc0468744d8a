namespace ElveDex.Camera.Alverel
{
    using System;

    public enum ColorModes
    {
        Color,
        Gray,
        ColorNegative,
        GrayNegative,
    }
    [Flags]
    public enum FlipModes
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Rotate180 = 3,
    }
    public enum PowerlineFrequencies
    {
        Frequency60Hz,
        Frequency50Hz,
        DC,
    }
}
