/*
 * States VideoRecorder moves through: Start needs Stopped, Pause needs Recording, Resume needs
 * Paused.
 */
namespace ElveDex.VideoRecording
{
    public enum VideoRecordingState
    {
        Stopped,
        Recording,
        Paused
    }
}
