/*
 * Names the three playback actions: play, pause and stop.
 */
namespace ElveDex.VideoPlayer.UI.Models
{
    public enum VideoPlayerAction
    {
        Play,
        Pause,
        Stop
    }
}
