/*
 * Declares the selectable sample kinds and the single method every emulator provides: a frame for
 * a time stamp.
 */
namespace ElveDex.Camera.Emulator
{
    using System;
    using Camera.Interfaces;

    public enum SampleType
    {
        Noise,
        Cells,
        Flame
    }

    public interface IVideoEmulator
    {
        IFrame GetFrame(DateTime timeStamp);
    }
}
