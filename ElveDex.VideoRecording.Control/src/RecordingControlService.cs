/*
 * Declares the event arguments that carry a file name, and the contract through which callers
 * start, stop and pause recording by bound commands, hear when recording starts, completes or
 * pauses, and query each camera's state, recorder and settings.
 */
using System;
using System.Collections.Generic;
using Catel.IoC;
using Catel.MVVM;
using ElveDex.Camera.Interfaces;
using ElveDex.Common.Models;

namespace ElveDex.VideoRecording.Control
{
    public class RecordingEventArgs : EventArgs
    {
        /// <summary>
        /// The file name is stored as given, with no check for null or empty values.
        /// </summary>
        public RecordingEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    public interface IRecordingControlService
    {
        event EventHandler<RecordingEventArgs> RecordingStarted;
        event EventHandler<RecordingEventArgs> RecordingCompleted;
        event EventHandler<RecordingEventArgs> RecordingPause;

        Command StartRecordingCommand { get; }
        Command StopRecordingCommand { get; }
        Command PauseRecordingCommand { get; }

        VideoRecordingState GetRecordingState(ICamera camera);
        IDictionary<ICamera, IVideoRecorder> GetRecordedCameraList();
        RecordingSettings GetRecordingSettings(ICamera camera);
    }
}
