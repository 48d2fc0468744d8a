/*
 * Exposes camera preview commands and the current camera's adjustable settings to the UI, using
 * the shared camera manager and the shell's document panels. Each camera's preview lives in a
 * document whose URI the "videopreview" provider builds from the camera's serial number, so
 * commands find, open or activate that panel by URI and read its IsPreviewActive flag. When the
 * current camera changes, or a preview starts or stops, RaiseCameraControlStateChanged
 * re-evaluates the current-camera commands and re-reads the setting objects. PreviewStateChanged
 * is raised after that. A subscription to the active preview document keeps IsPreviewActive in
 * step with previews toggled from the panel itself.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using ElveDex.Camera.Control;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.UI.ViewModels;
using ElveDex.Common.Extensions;
using ElveDex.Common.Services.Shell;
using ElveDex.Common.Services.UriResolution;

namespace ElveDex.Camera.UI.Services
{
    using Catel;
    using Catel.MVVM;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;

    /// <summary>
    /// Each setting property holds the object that the current camera exposes for one setting
    /// identity. It is null when the camera exposes none, or exposes one of a different type. The
    /// UI sees these through PropertyChanged.
    /// </summary>
    public class CameraControlService : ICameraControlService, INotifyPropertyChanged
    {
        #region Fields
        private ICameraSettingCommand adjustWhiteBalanceAutomaticallySetting;
        private ICameraSettingCommand autoAdjustExposureSetting;
        private readonly ICameraManager cameraManager;
        private ICameraSettingEnum pixelFormatSetting;
        private ICameraSettingCommand continuousAutoExposureSetting;
        private ICameraSettingBool isContinuousAutoExposureEnabledSetting;
        /// <summary>
        /// Copied from the current camera's preview panel, or from the active preview document
        /// through the subscription. It is false when no such panel exists.
        /// </summary>
        private bool isPreviewActive;
        private ICameraSettingCommand openSettingsSetting;
        private ICameraSettingEnum resolutionSetting;
        private readonly IShellService shellService;
        private readonly IUriResolver uriResolver;
        /// <summary>
        /// Holds the subscription, created in the constructor, to IsPreviewActive changes on the
        /// active preview document.
        /// </summary>
        private IDisposable videoPreviewSubscription;
        private ICameraSettingEnum flipModeSetting;
        #endregion

        #region Constructors
        public CameraControlService(ICameraManager cameraManager, IShellService shellService, IUriResolver uriResolver)
        {
            this.shellService = shellService;
            this.uriResolver = uriResolver;
            this.cameraManager = cameraManager;

            // StartPreviewCommand and ActivatePreviewCommand share one execute method but differ
            // in CanExecute. Start is disabled while a preview is active, whereas Activate only
            // needs a camera, so it can bring a running panel to the front; the execute method
            // then skips StartPreview because the panel already reports it is active.
            this.StartPreviewCommand = new Command<WrapperCamera>(this.StartPreviewCommandExecute, this.StartPreviewCommandCanExecute);
            this.ActivatePreviewCommand = new Command<WrapperCamera>(this.StartPreviewCommandExecute, this.ActivatePreviewCommandCanExecute);
            this.StopPreviewCommand = new Command<WrapperCamera>(this.StopPreviewCommandExecute, this.StopPreviewCommandCanExecute);
            // These variants act on cameraManager.CurrentCamera instead of a parameter. They are
            // the commands that RaiseCameraControlStateChanged re-queries.
            this.StartPreviewCurrentCommand = new Command(this.StartPreviewCurrentCommandExecute, this.StartPreviewCurrentCommandCanExecute);
            this.StopPreviewCurrentCommand = new Command(this.StopPreviewCurrentCommandExecute, this.StopPreviewCurrentCommandCanExecute);
            this.RenameCameraCommand = new Command<INamedCamera>(this.RenameCameraCommandExecute, this.RenameCameraCommandCanExecute);

            // Recomputes preview state and the setting objects whenever the manager's current
            // camera changes, including when it is cleared because the camera left the collection.
            this.cameraManager.CurrentCameraChanged += this.OnCurrentCameraChanged;
            // Only VideoPreviewPanelViewModel documents pass the OfType filter. Each
            // IsPreviewActive change on the active one updates IsPreviewActive and raises
            // PreviewStateChanged for the current camera.
            this.videoPreviewSubscription = shellService.GetActiveDocumentObservable(typeof(VideoPreviewPanelViewModel))
                .OfType<VideoPreviewPanelViewModel>()
                .PropertyChanged(x => x.IsPreviewActive, true, false)
                .Subscribe(x =>
                {
                    this.IsPreviewActive = x;
                    this.OnPreviewStateChanged(this.CurrentCamera);
                });
        }
        #endregion

        #region Properties
        private ICamera CurrentCamera => cameraManager.CurrentCamera;

        private bool HasCurrentCamera => cameraManager.CurrentCamera != null;

        /// <summary>
        /// Null without a current camera, which OnCurrentCameraChanged uses to reset preview state.
        /// Otherwise it is built the same way as the start command's URI, so GetDocumentViewModel
        /// finds the camera's existing panel.
        /// </summary>
        private Uri CurrentCameraUri => this.HasCurrentCamera == false
            ? null
            : uriResolver.GetUriProviderByScheme("videopreview")
                .GenerateUri(this.cameraManager.CurrentCamera.SerialNumber);

        #endregion

        #region Commands
        public Command<WrapperCamera> StartPreviewCommand { get; }
        public Command<WrapperCamera> ActivatePreviewCommand { get; }
        public Command<WrapperCamera> StopPreviewCommand { get; }
        public Command StartPreviewCurrentCommand { get; }
        public Command StopPreviewCurrentCommand { get; }
        public Command<INamedCamera> RenameCameraCommand { get; }
        #endregion

        #region Camera Settings
        public ICameraSettingCommand OpenSettingsSetting
        {
            get { return this.openSettingsSetting; }
            private set
            {
                // == on an interface type compares references, so assigning the same setting
                // object again raises no PropertyChanged. This stops
                // RaiseCameraControlStateChanged from notifying the UI about settings that did not
                // change.
                if (this.openSettingsSetting == value)
                {
                    return;
                }

                this.openSettingsSetting = value;
                this.OnPropertyChanged(nameof(this.OpenSettingsSetting));
            }
        }

        public ICameraSettingEnum ResolutionSetting
        {
            get { return this.resolutionSetting; }
            private set
            {
                if (this.resolutionSetting == value)
                {
                    return;
                }

                this.resolutionSetting = value;
                this.OnPropertyChanged(nameof(this.ResolutionSetting));
            }
        }

        public ICameraSettingEnum PixelFormatSetting
        {
            get { return this.pixelFormatSetting; }
            private set
            {
                if (this.pixelFormatSetting == value)
                {
                    return;
                }

                this.pixelFormatSetting = value;
                this.OnPropertyChanged(nameof(this.PixelFormatSetting));
            }
        }

        public ICameraSettingEnum FlipModeSetting
        {
            get { return flipModeSetting; }
            private set
            {
                if (flipModeSetting == value)
                {
                    return;
                }

                flipModeSetting = value;
                OnPropertyChanged(nameof(FlipModeSetting));
            }
        }

        public ICameraSettingCommand AutoAdjustExposureSetting
        {
            get { return this.autoAdjustExposureSetting; }
            private set
            {
                if (this.autoAdjustExposureSetting == value)
                {
                    return;
                }

                this.autoAdjustExposureSetting = value;
                this.OnPropertyChanged(nameof(this.AutoAdjustExposureSetting));
            }
        }

        public ICameraSettingCommand ContinuousAutoExposureSetting
        {
            get { return this.continuousAutoExposureSetting; }
            private set
            {
                if (this.continuousAutoExposureSetting == value)
                {
                    return;
                }

                this.continuousAutoExposureSetting = value;
                this.OnPropertyChanged(nameof(this.ContinuousAutoExposureSetting));
            }
        }

        public ICameraSettingBool IsContinuousAutoExposureEnabledSetting
        {
            get { return this.isContinuousAutoExposureEnabledSetting; }
            private set
            {
                if (this.isContinuousAutoExposureEnabledSetting == value)
                {
                    return;
                }

                this.isContinuousAutoExposureEnabledSetting = value;
                this.OnPropertyChanged(nameof(this.IsContinuousAutoExposureEnabledSetting));
            }
        }

        public ICameraSettingCommand AdjustWhiteBalanceAutomaticallySetting
        {
            get { return this.adjustWhiteBalanceAutomaticallySetting; }
            private set
            {
                if (this.adjustWhiteBalanceAutomaticallySetting == value)
                {
                    return;
                }

                this.adjustWhiteBalanceAutomaticallySetting = value;
                this.OnPropertyChanged(nameof(this.AdjustWhiteBalanceAutomaticallySetting));
            }
        }
        #endregion

        public bool IsPreviewActive
        {
            get { return this.isPreviewActive; }
            private set
            {
                // Repeated assignments from the subscription and the commands are filtered here,
                // so notifications fire only on real transitions.
                if (this.isPreviewActive == value)
                {
                    return;
                }

                this.isPreviewActive = value;
                this.OnPropertyChanged(nameof(this.IsPreviewActive));
            }
        }

        public bool GetIsPreviewActive(ICamera camera)
        {
            Uri uri = uriResolver.GetUriProviderByScheme("videopreview")
                .GenerateUri(this.CurrentCamera.SerialNumber);
            // If the shell has no document for the URI, the cast yields null and the result falls
            // back to false. A document of another type would make the direct cast throw
            // InvalidCastException.
            return ((VideoPreviewPanelViewModel)this.shellService.GetDocumentViewModel(uri))?.IsPreviewActive ?? false;
        }

        #region Commands
        /// <summary>
        /// Raised at the end of each start, stop and current-camera change, and from the preview
        /// subscription. The args carry the camera that was passed in, which may be null.
        /// </summary>
        public event EventHandler<CameraEventArgs> PreviewStateChanged;

        #region StartPreview
        /// <summary>
        /// Unwraps the model. CanExecute returns false for a null wrapper or a null model.
        /// </summary>
        private void StartPreviewCommandExecute(WrapperCamera cameraWrapper)
        {
            StartPreviewCommandExecute(cameraWrapper.Model);
        }

        private void StartPreviewCommandExecute(ICamera camera)
        {

            Uri newUri = uriResolver.GetUriProviderByScheme("videopreview")
                .GenerateUri(camera.SerialNumber);

            // An open panel for this camera is reused by activating it. Otherwise the shell is
            // asked to show a new document for the URI.
            VideoPreviewPanelViewModel panel = (VideoPreviewPanelViewModel)this.shellService.GetDocumentViewModel(newUri);
            if (panel != null)
            {
                this.shellService.ActivateExistingDocument(newUri);
            }
            else
            {
                panel = (VideoPreviewPanelViewModel)this.shellService.ShowDocument(newUri, true);
            }

            // Reaching here with no panel means the shell produced no document for the URI.
            // Execution stops with an exception before any preview or service state is changed.
            if (panel == null)
            {
                throw new Exception("Internal error: videoPreviewPanel can't be null.");
            }

            // Keeps a running preview, reached through ActivatePreviewCommand, from being started
            // a second time.
            if (!panel.IsPreviewActive)
            {
                panel.StartPreview();
            }
            // Read back from the panel, so this service reports whatever state StartPreview left
            // the panel in.
            this.IsPreviewActive = panel.IsPreviewActive;
            this.RaiseCameraControlStateChanged();
            this.OnPreviewStateChanged(camera);
        }

        private bool StartPreviewCommandCanExecute(WrapperCamera cameraWrapper)
        {
            return this.StartPreviewCommandCanExecute(cameraWrapper?.Model);
        }

        private bool StartPreviewCommandCanExecute(ICamera camera)
        {
            // Start is allowed only for a camera whose preview is not already active.
            return camera != null && GetIsPreviewActive(camera) == false;
        }

        private bool ActivatePreviewCommandCanExecute(WrapperCamera cameraWrapper)
        {
            return ActivatePreviewCommandCanExecute(cameraWrapper?.Model);
        }

        private bool ActivatePreviewCommandCanExecute(ICamera camera)
        {
            // No preview-state check here: activation is valid whether or not the panel is
            // running.
            return camera != null;
        }
        #endregion

        #region StopPreview
        private void StopPreviewCommandExecute(WrapperCamera cameraWrapper)
        {
            StopPreviewCommandExecute(cameraWrapper?.Model);
        }

        /// <summary>
        /// The panel is looked up through CurrentCameraUri, not through a URI built from the camera
        /// argument. The argument is only passed on to PreviewStateChanged.
        /// </summary>
        private void StopPreviewCommandExecute(ICamera camera)
        {
            VideoPreviewPanelViewModel panel = (VideoPreviewPanelViewModel)this.shellService.GetDocumentViewModel(this.CurrentCameraUri);
            panel.StopPreview();
            this.IsPreviewActive = panel.IsPreviewActive;
            this.RaiseCameraControlStateChanged();
            this.OnPreviewStateChanged(camera);
        }

        private bool StopPreviewCommandCanExecute(WrapperCamera cameraWrapper)
        {
            return StopPreviewCommandCanExecute(cameraWrapper?.Model);
        }

        private bool StopPreviewCommandCanExecute(ICamera camera)
        {
            // Stop is enabled only while a preview is reported active.
            return camera != null && GetIsPreviewActive(camera);
        }
        #endregion

        #region Current
        private void StartPreviewCurrentCommandExecute()
        {
            StartPreviewCommandExecute(this.CurrentCamera);
        }

        private bool StartPreviewCurrentCommandCanExecute()
        {
            return this.StartPreviewCommandCanExecute(this.CurrentCamera);
        }

        private void StopPreviewCurrentCommandExecute()
        {
            StopPreviewCommandExecute(this.CurrentCamera);
        }

        private bool StopPreviewCurrentCommandCanExecute()
        {
            return this.StopPreviewCommandCanExecute(this.CurrentCamera);
        }
        #endregion

        #region RenameCamera
        /// <summary>
        /// Only sets IsRenamed on the wrapper; no camera setting is written here. Nothing happens
        /// when there is no wrapper or the current camera has no setting list.
        /// </summary>
        private void RenameCameraCommandExecute(INamedCamera wrapCamera)
        {
            if (wrapCamera == null || this.CurrentCamera?.CameraSettingItems == null)
            {
                return;
            }

            wrapCamera.IsRenamed = true;
        }

        private bool RenameCameraCommandCanExecute(INamedCamera wrapCamera)
        {
            if (this.CurrentCamera == null)
            {
                return false;
            }

            // Renaming requires the current camera to expose a string setting under the CameraName
            // identity. The lookup yields null when that setting is absent or has another type.
            return this.TryGetCurrentCameraSetting<ICameraSettingString>(CommonSettingsIdentities.CameraName) != null;
        }
        #endregion
        #endregion

        #region Methods
        private void OnCurrentCameraChanged(object sender, EventArgs eventArgs)
        {
            // With no current camera there is no panel to ask, so the flag is cleared. Otherwise a
            // camera without an open panel also counts as inactive.
            if (CurrentCameraUri == null)
            {
                this.IsPreviewActive = false;
            }
            else
            {
                VideoPreviewPanelViewModel panel = (VideoPreviewPanelViewModel)this.shellService.GetDocumentViewModel(CurrentCameraUri);
                this.IsPreviewActive = panel?.IsPreviewActive ?? false;
            }

            // Commands and setting objects are refreshed for the new camera before listeners hear
            // about it through PreviewStateChanged.
            this.RaiseCameraControlStateChanged();
            this.OnPreviewStateChanged(this.CurrentCamera);
        }

        private void RaiseCameraControlStateChanged()
        {
            // Only the current-camera commands and RenameCameraCommand are re-queried. Each
            // setting is then looked up again and becomes null when the new camera lacks it.
            this.StartPreviewCurrentCommand.RaiseCanExecuteChanged();
            this.StopPreviewCurrentCommand.RaiseCanExecuteChanged();
            this.RenameCameraCommand.RaiseCanExecuteChanged();
            this.OpenSettingsSetting = this.TryGetCurrentCameraSetting<ICameraSettingCommand>(CommonSettingsIdentities.AdvancedSettings);
            this.ResolutionSetting = this.TryGetCurrentCameraSetting<ICameraSettingEnum>(CommonSettingsIdentities.Resolution);
            this.PixelFormatSetting = this.TryGetCurrentCameraSetting<ICameraSettingEnum>(CommonSettingsIdentities.PixelFormat);
            this.AutoAdjustExposureSetting = this.TryGetCurrentCameraSetting<ICameraSettingCommand>(CommonSettingsIdentities.AutoExposure);
            this.ContinuousAutoExposureSetting = this.TryGetCurrentCameraSetting<ICameraSettingCommand>(CommonSettingsIdentities.AutoExposureContinuous);
            this.IsContinuousAutoExposureEnabledSetting = this.TryGetCurrentCameraSetting<ICameraSettingBool>(CommonSettingsIdentities.IsAutoExposureContinuousModeActive);
            this.AdjustWhiteBalanceAutomaticallySetting = this.TryGetCurrentCameraSetting<ICameraSettingCommand>(CommonSettingsIdentities.AutoWhiteBalance);
            this.FlipModeSetting = this.TryGetCurrentCameraSetting<ICameraSettingEnum>(CommonSettingsIdentities.FlipMode);
        }

        private TSetting TryGetCurrentCameraSetting<TSetting>(Guid settingId) where TSetting : class, ICameraSettingItem
        {
            // Null when there is no current camera or no matching item; the as cast also yields
            // null for an item of another setting type. SingleOrDefault throws
            // InvalidOperationException if two items share one SettingId.
            return this.CurrentCamera?.CameraSettingItems.SingleOrDefault(x => x.SettingId.Equals(settingId)) as TSetting;
        }

        private void OnPreviewStateChanged(ICamera camera)
        {
            // The ?. reads the delegate once, so a handler removed between the check and the call
            // does not cause a null invocation.
            this.PreviewStateChanged?.Invoke(this, new CameraEventArgs(camera));
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged == null) return;
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
