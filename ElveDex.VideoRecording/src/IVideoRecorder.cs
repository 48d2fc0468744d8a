using System;
using System.ComponentModel;

namespace ElveDex.VideoRecording
{
    /// <summary>
    /// Starts in Stopped; Start, Stop, Pause and Resume throw InvalidOperationException when called
    /// from the wrong state.
    /// </summary>
    public interface IVideoRecorder : IDisposable, INotifyPropertyChanged
    {
        // Retrieve state of recording thread 
        VideoRecordingState State { get; }
        // Name of output file
        string OutputFileName { get; }
        // Time of video file recording
        TimeSpan RecordingTime { get; }
        
        // Start recording
        void Start();
        // Stop recording
        void Stop();
        // Pause recording
        void Pause();
        // Resume recording
        void Resume();
    }
}
