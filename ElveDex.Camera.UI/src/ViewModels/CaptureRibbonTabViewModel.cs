/*
 * Backs the capture ribbon tab by exposing the camera, snapshot and recording control services for
 * binding. It keeps the resolution and pixel format settings blocked while the current camera's
 * recording state is not stopped. That check reruns when the current camera changes and after each
 * preview start or stop and each recording start, stop or pause command. It also tracks two values
 * supplied from elsewhere: the AOI toggle command, received through the shared command service,
 * and snapshot parameters rebuilt from the Scale of the active video preview document. Closing the
 * tab disposes active disposable view models and both subscriptions and unhooks the command
 * handlers.
 */
namespace ElveDex.Camera.UI.ViewModels
{
    using System;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading.Tasks;

    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Catel.Services;

    using ElveDex.Camera.Control;
    using ElveDex.Camera.Interfaces;
    using ElveDex.Camera.UI.Services;
    using ElveDex.Common.Commands;
    using ElveDex.Common.Constants;
    using ElveDex.Common.Extensions;
    using ElveDex.Common.Services;
    using ElveDex.Common.Services.Shell;
    using ElveDex.Snapshoting.Control;
    using ElveDex.VideoRecording;
    using ElveDex.VideoRecording.Control;

    public class CaptureRibbonTabViewModel : ViewModelBase
    {
        /// <summary>
        /// Held as a Catel property so bindings see the command when it is swapped for one
        /// published through the shared command service.
        /// </summary>
        public static readonly PropertyData ToggleAoiCommandProperty =
            RegisterProperty(nameof(ToggleAoiCommand), typeof(ToggleCommand), null);

        public static readonly PropertyData SnapshotingParamsProperty =
            RegisterProperty(nameof(SnapshotingParams), typeof(SnapshotingParams), null);

        /// <summary>
        /// Fallback used until a command is shared and whenever null is shared: its action is empty
        /// and its can-execute delegate returns false.
        /// </summary>
        private readonly ToggleCommand defaultToggleAoiCommand = new ToggleCommand(() => { }, () => false);

        private readonly ICameraManager cameraManager;

        private readonly IDispatcherService dispatcherService;

        private readonly ISharedCommandService sharedCommandService;

        private readonly IShellService shellService;

        private IDisposable toggleAoiSubcription;
        /// <summary>
        /// Assigned only in the constructor, unlike toggleAoiSubcription, which is set in
        /// SubscribeSharedCommands and so cannot be readonly.
        /// </summary>
        private readonly IDisposable videoPreviewSubscription;

        public CaptureRibbonTabViewModel(ICameraManager cameraManager, ICameraControlService cameraControlService,
            ISnapshotingControlService snapshotingControlService, IRecordingControlService recordingControlService,
            ISharedCommandService sharedCommandService, IShellService shellService,
            IDispatcherService dispatcherService)
        {
            this.cameraManager = cameraManager;

            CameraControlService = cameraControlService;
            SnapshotingControlService = snapshotingControlService;
            RecordingControlService = recordingControlService;
            this.sharedCommandService = sharedCommandService;
            this.shellService = shellService;
            this.dispatcherService = dispatcherService;

            cameraManager.CurrentCameraChanged += OnCurrentCameraChanged;

            CameraControlService.StartPreviewCurrentCommand.Executed += PreviewStateChanged;
            CameraControlService.StopPreviewCurrentCommand.Executed += PreviewStateChanged;
            
            RecordingControlService.StartRecordingCommand.Executed += PreviewStateChanged;
            RecordingControlService.StopRecordingCommand.Executed += PreviewStateChanged;
            RecordingControlService.PauseRecordingCommand.Executed += PreviewStateChanged;

            SubscribeSharedCommands();

            ToggleAoiCommand = defaultToggleAoiCommand;

            // The active document stream is filtered by OfType to preview panels and mapped
            // through the PropertyChanged extension on Scale. Each emitted value becomes a new
            // SnapshotingParams.
            videoPreviewSubscription = shellService
                .GetActiveDocumentObservable(typeof(VideoPreviewPanelViewModel))
                .OfType<VideoPreviewPanelViewModel>()
                .PropertyChanged(x => x.Scale, true, 1d)
                .Subscribe(x => SnapshotingParams = new SnapshotingParams(x));
        }

        /// <summary>
        /// Enum.GetValues builds a new array on every read, listing each SnapshotTimeIntervalUnit
        /// value.
        /// </summary>
        public Array SnapshotTimeIntervalUnits => Enum.GetValues(typeof(SnapshotTimeIntervalUnit));

        public ICameraControlService CameraControlService { get; }

        public ISnapshotingControlService SnapshotingControlService { get; set; }

        public IRecordingControlService RecordingControlService { get; }

        public ToggleCommand ToggleAoiCommand
        {
            get { return GetValue<ToggleCommand>(ToggleAoiCommandProperty); }
            set { SetValue(ToggleAoiCommandProperty, value); }
        }

        public SnapshotingParams SnapshotingParams
        {
            get { return GetValue<SnapshotingParams>(SnapshotingParamsProperty); }
            set { SetValue(SnapshotingParamsProperty, value); }
        }

        protected override Task OnClosedAsync(bool? result)
        {
            // Disposes every active view model that Catel's ViewModelManager tracks and that
            // implements IDisposable, not only ones owned by this tab; CameraListViewModel
            // tolerates this because its Dispose returns early once it has run.
            foreach (IDisposable viewModel in ViewModelManager.ActiveViewModels
                .OfType<IDisposable>())
            {
                viewModel.Dispose();
            }

            // Ends the shared-command and preview subscriptions so nothing is assigned to this
            // view model after closing.
            toggleAoiSubcription.Dispose();
            videoPreviewSubscription.Dispose();

            CameraControlService.StartPreviewCurrentCommand.Executed -= PreviewStateChanged;
            CameraControlService.StopPreviewCurrentCommand.Executed -= PreviewStateChanged;
            RecordingControlService.StartRecordingCommand.Executed -= PreviewStateChanged;
            RecordingControlService.StopRecordingCommand.Executed -= PreviewStateChanged;
            RecordingControlService.PauseRecordingCommand.Executed -= PreviewStateChanged;

            return base.OnClosedAsync(result);
        }

        private void SubscribeSharedCommands()
        {
            // A non-null shared value must be a ToggleCommand or the cast throws; null restores
            // the default command.
            toggleAoiSubcription = sharedCommandService
                .SubscribeCommand(CommandKeys.ToggleAoiCommand,
                    x => ToggleAoiCommand = (ToggleCommand)(x ?? defaultToggleAoiCommand));
        }

        private void OnCurrentCameraChanged(object sender, EventArgs eventArgs)
        {
            UpdateSettingEnabled();
        }

        /// <summary>
        /// Shared handler for the five preview and recording commands hooked in the constructor.
        /// </summary>
        private void PreviewStateChanged(object sender, CommandExecutedEventArgs commandExecutedEventArgs)
        {
            UpdateSettingEnabled();
        }

        /// <summary>
        /// Nothing changes when no camera is current. Resolution and pixel format are blocked in
        /// every recording state other than Stopped, such as recording or paused; a null setting is
        /// skipped.
        /// </summary>
        private void UpdateSettingEnabled()
        {
            ICamera camera = cameraManager.CurrentCamera;
            if (camera == null)
                return;

            // The state is read for the current camera, so switching to a camera that is recording
            // blocks both settings even if the previous camera was stopped.
            bool ready = RecordingControlService.GetRecordingState(camera) == VideoRecordingState.Stopped;
            if (CameraControlService.ResolutionSetting != null)
                CameraControlService.ResolutionSetting.Blocked = !ready;
            if (CameraControlService.PixelFormatSetting != null)
                CameraControlService.PixelFormatSetting.Blocked = !ready;
        }
    }
}
