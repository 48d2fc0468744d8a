using System;
using Catel.IoC;

namespace ElveDex.VideoRecording.Control
{
    public class RecordingEventArgs : EventArgs
    {
        public RecordingEventArgs(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// Read-only after construction; null is not rejected.
        /// </summary>
        public string FileName { get; }
    }

    /// <summary>
    /// Subscribers get the recorded video's file name in each event; the same args type serves
    /// start, pause and completion.
    /// </summary>
    public interface IRecordingControlService
    {
        event EventHandler<RecordingEventArgs> RecordingStarted;
        event EventHandler<RecordingEventArgs> RecordingCompleted;
        event EventHandler<RecordingEventArgs> RecordingPause;
    }
}
