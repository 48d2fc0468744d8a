/*
 * Exposes a readable and writable current playback position as a TimeSpan.
 */
using System;

namespace ElveDex.VideoPlayer.UI
{
    public interface IMediaElementManager
    {
        TimeSpan CurrentPosition { get; set; }
    }
}
