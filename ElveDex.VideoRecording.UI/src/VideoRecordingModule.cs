/*
 * Registers the recording control service with the service locator when this module is loaded.
 */
using ElveDex.Common.IoC;
using Catel.IoC;
using ElveDex.VideoRecording.UI.Services;
using ElveDex.VideoRecording.Control;

namespace ElveDex.VideoRecording.UI {
    public class VideoRecordingModule : IModule {
        public void Register(IServiceLocator serviceLocator) {
            // After this call, resolving IRecordingControlService yields a
            // RecordingControlService.
            serviceLocator.RegisterType<IRecordingControlService, RecordingControlService>();
        }
    }
}
