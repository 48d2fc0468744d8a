/*
 * Drives one camera's dockable preview panel: it subscribes to the camera's frame stream and hands
 * each frame to a renderer, whose Image changes are relayed to the view. It keeps the panel title
 * and tab icon in step with the recording service's state for that camera, using a one-second
 * timer to refresh elapsed time. While active, the panel publishes its zoom, fit, full-screen and
 * AOI commands through the shared command service and makes its camera current in the camera
 * manager. StopPreview must follow StartPreview, since it disposes the subscription StartPreview
 * creates. OnClosingAsync unhooks events and stops the preview, and CloseAsync disposes the
 * renderer, tools and undo manager.
 */
namespace ElveDex.Camera.UI.ViewModels
{
    using ElveDex.Camera.Control;
    using ElveDex.Camera.Interfaces;
    using Catel.Collections;
    using Catel.Data;
    using Catel.IoC;
    using Catel.MVVM;
    using Catel.Services;
    using ElveDex.Camera.Rendering;
    using Common.Commands;
    using Common.Constants;
    using Common.Messages;
    using Common.Models;
    using Common.Services;
    using Common.Services.Undo;
    using Common.Services.UriResolution;
    using Common.Tools;
    using Common.ViewModels;
    using Services;
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using Tools;
    using VideoRecording;
    using VideoRecording.Control;

    public class VideoPreviewPanelViewModel : DockableViewModelBase
    {
        #region Fields

        /// <summary>
        /// Each of the four command properties has a change callback that publishes the new value
        /// under its shared key, so replacing a command also replaces what the shared command
        /// service exposes.
        /// </summary>
        public static readonly PropertyData ZoomInCommandProperty = RegisterProperty("ZoomInCommand", typeof(ICatelCommand), null, OnZoomInCommandChanged);
        public static readonly PropertyData ZoomOutCommandProperty = RegisterProperty("ZoomOutCommand", typeof(ICatelCommand), null, OnZoomOutCommandChanged);
        public static readonly PropertyData OriginalSizeCommandProperty = RegisterProperty("OriginalSizeCommand", typeof(ICatelCommand), null, OnOriginalSizeCommandChanged);
        public static readonly PropertyData FitToViewCommandProperty = RegisterProperty("FitToViewCommand", typeof(ICatelCommand), null, OnFitToViewCommandChanged);
        public static readonly PropertyData IsAoiModeActiveProperty = RegisterProperty("IsAoiModeActive", typeof(bool));
        /// <summary>
        /// The change callback clears IsPreviewPaused whenever the preview becomes inactive.
        /// </summary>
        public static readonly PropertyData IsPreviewActiveProperty = RegisterProperty("IsPreviewActive", typeof(bool), false, IsPreviewActiveChanged);
        public static readonly PropertyData IsPreviewPausedProperty = RegisterProperty("IsPreviewPaused", typeof(bool));
        public static readonly PropertyData StrokeColorProperty = RegisterProperty("StrokeColor", typeof(Color), Colors.Black);
        public static readonly PropertyData SelectedToolProperty = RegisterProperty("SelectedTool", typeof(ITool<IVideoPreviewEditorToolContext>));
        public static readonly PropertyData IsRulerVisibleProperty = RegisterProperty("IsRulerVisible", typeof(bool), false);
        public static readonly PropertyData ScaleProperty = RegisterProperty("Scale", typeof(double), 1d);
        /// <summary>
        /// Starts at 1 and is copied from the camera after each rendered frame.
        /// </summary>
        public static readonly PropertyData FpsProperty = RegisterProperty("Fps", typeof(float), 1f);

        private readonly ITool<IVideoPreviewEditorToolContext> aoiTool;
        private readonly ICameraControlService cameraControlService;
        private readonly ICameraManager cameraManager;
        private readonly ICameraRenderingService cameraRenderingService;
        private readonly string directoryPath;

        /// <summary>
        /// Set by StartPreview and by a camera replacement while previewing. It is null before the
        /// first start and after StopPreview.
        /// </summary>
        private IDisposable frameSubscription;
        private BitmapSource image;
        private bool isPreviewActive;
        private readonly ISharedCommandService sharedCommandService;
        /// <summary>
        /// Localized " [..]" suffix shown after the camera name while previewing with no recording
        /// in progress.
        /// </summary>
        private readonly string streamingTitle;
        private string title;
        private readonly ToggleCommand toggleAoiModeCommand;
        private readonly string videoDirectoryPath;
        private readonly IUriProvider videoPreviewUriProvider;
        private readonly IRecordingControlService recordingControlService;
        /// <summary>
        /// Ticks once a second only while this camera is recording. UpdateTitle starts and stops
        /// it, and closing stops it and unhooks it.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer timerRefreshTitle;
        /// <summary>
        /// Either empty or "/" plus the recording time limit, set by UpdateTitle and reused by
        /// TimerTick so each tick does not re-read the settings.
        /// </summary>
        private string limitedTime;

        #endregion

        #region Constructors

        public VideoPreviewPanelViewModel(ICamera camera, ILanguageService languageService, ICameraManager cameraManager,
            ICameraControlService cameraControlService, ICameraRenderingService cameraRenderingService,
            IRecordingControlService recordingControlService, ISharedCommandService sharedCommandService,
            IUndoService undoService, IUriResolver uriResolver)
            : base(languageService)
        {
            Camera = camera;
            this.cameraManager = cameraManager;
            this.cameraControlService = cameraControlService;
            this.cameraRenderingService = cameraRenderingService;
            this.recordingControlService = recordingControlService;
            this.sharedCommandService = sharedCommandService;

            // The shell finds an open preview document by its ContentId, the camera's
            // videopreview URI.
            videoPreviewUriProvider = uriResolver.GetUriProviderByScheme(UriSchemes.VideoPreview);
            ContentId = videoPreviewUriProvider.GenerateUri(camera.SerialNumber).ToString();
            // Built once here, so the suffix keeps the UI culture that was current at
            // construction.
            streamingTitle = " [" + languageService.GetString(GetType(), "StreamingTitle", CultureInfo.CurrentUICulture) + "]";

            // The camera's renderer from the rendering service, so a recording renders through the
            // same viewport as the preview.
            Renderer = cameraRenderingService.GetRenderer(camera) ?? new WriteableBitmapRenderer { IsVisible = true };
            // Unhooked in OnClosingAsync, before CloseAsync disposes the renderer.
            Renderer.PropertyChanged += OnVideoStreamRendererPropertyChanged;

            UndoManager = undoService.CreateUndoManager();
            aoiTool = new AoiTool();
            ToolManager = RegisterTools();
            // The AOI toggle can run only while the camera is streaming. Its CanExecute is
            // re-queried on each PreviewStateChanged.
            toggleAoiModeCommand = new ToggleCommand(ToggleAoiModeCommandExecute, ToggleAoiModeCommandCanExecute);
            FullScreenCommand = new ToggleCommand(FullScreen);

            // A DispatcherTimer raises Tick on its dispatcher thread, so TimerTick can set Title
            // directly.
            timerRefreshTitle = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            timerRefreshTitle.Tick += TimerTick;

            Camera.ResolutionChanged += CameraOnResolutionChanged;
            ((INotifyCollectionChanged)cameraManager.Cameras).CollectionChanged += OnCamerasCollectionChanged;
            cameraManager.CurrentCameraChanged += CameraManagerOnCurrentCameraChanged;
            cameraControlService.PreviewStateChanged += CameraControlService_PreviewStateChanged;
            recordingControlService.RecordingStarted += OnRecordingStarte;
            recordingControlService.RecordingCompleted += OnRecordingComplete;
            recordingControlService.RecordingPause += OnRecordingPause;

            // The preview is not active yet, so the title is just the camera name, but this call
            // still starts the timer if the camera is already recording.
            UpdateTitle();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the panel whose camera matches the current camera by serial number keeps the AOI
        /// toggle registered; every other panel unregisters its own. With no current camera, the
        /// null-conditional yields null and this panel unregisters unless its own serial number is
        /// null.
        /// </summary>
        private void CameraManagerOnCurrentCameraChanged(object sender, EventArgs eventArgs)
        {
            if (Camera.SerialNumber == cameraManager.CurrentCamera?.SerialNumber)
            {
                sharedCommandService.RegisterCommand(CommandKeys.ToggleAoiCommand, toggleAoiModeCommand);
            }
            else
            {
                sharedCommandService.UnregisterCommand(CommandKeys.ToggleAoiCommand, toggleAoiModeCommand);
            }
        }

        #endregion

        #region Properties

        public double Scale
        {
            get { return GetValue<double>(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public ICamera Camera { get; private set; }

        /// <summary>
        /// Read fresh from the renderer on every get. The view learns of changes through
        /// OnVideoStreamRendererPropertyChanged.
        /// </summary>
        public BitmapSource Image
        {
            get
            {
                image = (BitmapSource) Renderer.Image;

                return image;
            }
        }

        public IRenderer Renderer { get; private set; }

        public ToggleCommand FullScreenCommand { get; }

        /// <summary>
        /// Passes through to the camera. CameraOnResolutionChanged raises its change notification.
        /// </summary>
        public IResolution Resolution
        {
            get { return Camera.Resolution; }
        }

        public float Fps
        {
            get { return (float) GetValue(FpsProperty); }
            set { SetValue(FpsProperty, value); }
        }

        public bool IsPreviewActive
        {
            get { return GetValue<bool>(IsPreviewActiveProperty); }
            set { SetValue(IsPreviewActiveProperty, value); }
        }

        public bool IsPreviewPaused
        {
            get { return GetValue<bool>(IsPreviewPausedProperty); }
            set { SetValue(IsPreviewPausedProperty, value); }
        }

        /// <summary>
        /// Kept in a plain field instead of a registered property, so the change notification is
        /// raised by hand.
        /// </summary>
        public override string Title
        {
            get { return title; }
            protected set
            {
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public Color StrokeColor
        {
            get { return GetValue<Color>(StrokeColorProperty); }
            set { SetValue(StrokeColorProperty, value); }
        }

        public ITool<IVideoPreviewEditorToolContext> SelectedTool
        {
            get { return GetValue<ITool<IVideoPreviewEditorToolContext>>(SelectedToolProperty); }
            set { SetValue(SelectedToolProperty, value); }
        }

        public bool IsRulerVisible
        {
            get { return GetValue<bool>(IsRulerVisibleProperty); }
            set { SetValue(IsRulerVisibleProperty, value); }
        }

        public IUndoManager UndoManager { get; }

        public ICatelCommand ZoomInCommand
        {
            get { return (ICatelCommand) GetValue(ZoomInCommandProperty); }
            set { SetValue(ZoomInCommandProperty, value); }
        }

        public ICatelCommand ZoomOutCommand
        {
            get { return (ICatelCommand) GetValue(ZoomOutCommandProperty); }
            set { SetValue(ZoomOutCommandProperty, value); }
        }

        public ICatelCommand OriginalSizeCommand
        {
            get { return (ICatelCommand) GetValue(OriginalSizeCommandProperty); }
            set { SetValue(OriginalSizeCommandProperty, value); }
        }

        public ICatelCommand FitToViewCommand
        {
            get { return (ICatelCommand) GetValue(FitToViewCommandProperty); }
            set { SetValue(FitToViewCommandProperty, value); }
        }

        public IToolManager<IVideoPreviewEditorToolContext> ToolManager { get; }

        #endregion

        #region IObserver Implementation

        /// <summary>
        /// Frames that arrive while paused are dropped, not queued, so resuming shows the next
        /// frame that arrives and Fps stays at its last value.
        /// </summary>
        public void OnNext(IFrame frame)
        {
            if (IsPreviewPaused)
            {
                return;
            }

            Renderer.Render(frame);

            Fps = Camera.Fps;
        }

        #endregion

        #region Methods

        /// <summary>
        /// IsPreviewActive is set before UpdateTitle because the title shows its suffix only while
        /// the preview is active.
        /// </summary>
        public void StartPreview()
        {
            frameSubscription = Camera.FrameStream.Subscribe(OnNext);
            Renderer.StartRendering();
            IsPreviewActive = true;
            UpdateTitle();
        }

        /// <summary>
        /// Must follow StartPreview, since the subscription is disposed without a null check.
        /// Setting IsPreviewActive to false also clears IsPreviewPaused, and UpdateTitle then drops
        /// the suffix.
        /// </summary>
        public void StopPreview()
        {
            Renderer.StopRendering();
            frameSubscription.Dispose();
            frameSubscription = null;
            IsPreviewActive = false;
            UpdateTitle();
        }

        /// <summary>
        /// The preview is stopped only when it is active, because StopPreview needs a live
        /// subscription. The timer is stopped and unhooked so no tick can rewrite the title after
        /// closing.
        /// </summary>
        protected override Task OnClosingAsync()
        {
            Camera.ResolutionChanged -= CameraOnResolutionChanged;

            sharedCommandService.UnregisterCommand(CommandKeys.ToggleAoiCommand, toggleAoiModeCommand);

            if (IsPreviewActive)
            {
                StopPreview();
            }

            Renderer.PropertyChanged -= OnVideoStreamRendererPropertyChanged;

            recordingControlService.RecordingStarted -= OnRecordingStarte;
            recordingControlService.RecordingCompleted -= OnRecordingComplete;
            recordingControlService.RecordingPause -= OnRecordingPause;

            timerRefreshTitle.Stop();
            timerRefreshTitle.Tick -= TimerTick;

            return base.OnClosingAsync();
        }

        /// <summary>
        /// Removing the resolution handler again is harmless, because removing a handler that is
        /// not attached changes nothing. The null-conditional dispose covers a subscription that
        /// StopPreview has already disposed and set to null.
        /// </summary>
        protected override Task CloseAsync()
        {
            if (Camera != null)
            {
                Camera.ResolutionChanged -= CameraOnResolutionChanged;
            }

            var cameras = cameraManager?.Cameras;
            if (cameras != null)
            {
                ((INotifyCollectionChanged)cameras).CollectionChanged -= OnCamerasCollectionChanged;
            }

            if (cameraControlService != null)
            {
                cameraControlService.PreviewStateChanged -= CameraControlService_PreviewStateChanged;
            }

            frameSubscription?.Dispose();

            UndoManager.Dispose();
            ToolManager.Dispose();

            if (Renderer != null)
            {
                Renderer.Dispose();
                Renderer = null;
            }

            return base.CloseAsync();
        }

        /// <summary>
        /// All six commands are published on activation. CurrentCamera is then set to this panel's
        /// camera.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();

            sharedCommandService.RegisterCommand(CommandKeys.ZoomInCommand, ZoomInCommand);
            sharedCommandService.RegisterCommand(CommandKeys.ZoomOutCommand, ZoomOutCommand);
            sharedCommandService.RegisterCommand(CommandKeys.OriginalSizeCommand, OriginalSizeCommand);
            sharedCommandService.RegisterCommand(CommandKeys.FitToViewCommand, FitToViewCommand);
            sharedCommandService.RegisterCommand(CommandKeys.FullScreenCommand, FullScreenCommand);
            sharedCommandService.RegisterCommand(CommandKeys.ToggleAoiCommand, toggleAoiModeCommand);

            cameraManager.CurrentCamera = Camera;
        }

        /// <summary>
        /// Five keys are cleared by registering null. The AOI toggle is left alone, because its
        /// registration follows CurrentCameraChanged instead.
        /// </summary>
        protected override void OnDeactivated()
        {
            sharedCommandService.RegisterCommand(CommandKeys.ZoomInCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.ZoomOutCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.OriginalSizeCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.FitToViewCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.FullScreenCommand, null);

            base.OnDeactivated();
        }

        /// <summary>
        /// Passing null to BeginAnimation removes the blinking animation from the old icon's brush,
        /// so a replaced recording icon does not keep animating.
        /// </summary>
        protected override void OnIconSourceChanged(AdvancedPropertyChangedEventArgs args)
        {
            base.OnIconSourceChanged(args);
            var image = args.OldValue as DrawingImage;
            var drawing = image?.Drawing as GeometryDrawing;
            drawing?.Brush?.BeginAnimation(SolidColorBrush.ColorProperty, null);
        }

        /// <summary>
        /// Registered property callbacks are static, so each one casts the sender and forwards to
        /// its instance handler.
        /// </summary>
        private static void IsPreviewActiveChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((VideoPreviewPanelViewModel) sender).IsPreviewActiveChanged(e);
        }

        private static void OnZoomInCommandChanged(object sender,
                                            AdvancedPropertyChangedEventArgs e)
        {
            ((VideoPreviewPanelViewModel) sender).OnZoomInCommandChanged(e);
        }

        private static void OnZoomOutCommandChanged(object sender,
                                             AdvancedPropertyChangedEventArgs e)
        {
            ((VideoPreviewPanelViewModel) sender).OnZoomOutCommandChanged(e);
        }

        private static void OnOriginalSizeCommandChanged(object sender,
                                                  AdvancedPropertyChangedEventArgs e)
        {
            ((VideoPreviewPanelViewModel) sender).OnOriginalSizeCommandChanged(e);
        }

        private static void OnFitToViewCommandChanged(object sender,
                                               AdvancedPropertyChangedEventArgs e)
        {
            ((VideoPreviewPanelViewModel) sender).OnFitToViewCommandChanged(e);
        }

        /// <summary>
        /// Example: active false gives paused = paused &amp; false = false; active true leaves
        /// paused as it was.
        /// </summary>
        private void IsPreviewActiveChanged(AdvancedPropertyChangedEventArgs e)
        {
            IsPreviewPaused &= IsPreviewActive;
        }

        /// <summary>
        /// Example: with a five-minute limit and 1m23s recorded, limitedTime is "/00:05:00.000" and
        /// the suffix is " [00:01:23/00:05:00.000]". A Paused entry keeps the suffix but neither
        /// starts nor stops the timer; its ticks then find no Recording entry and change nothing.
        /// </summary>
        private void UpdateTitle()
        {
            var suffix = streamingTitle;

            limitedTime = string.Empty;
            var recordingSettings = recordingControlService.GetRecordingSettings(Camera);

            if (recordingSettings.LimitRecordingTime)
            {
                limitedTime = "/" + recordingSettings.RecordingTime.ToString(@"hh\:mm\:ss\.fff");
            }

            // When no entry matches, FirstOrDefault returns a default pair whose Key and Value are
            // null, which the next check detects.
            var current =
                recordingControlService
                    .GetRecordedCameraList()
                    .FirstOrDefault(x => Equals(x.Key, Camera) && (x.Value.State == VideoRecordingState.Recording || x.Value.State == VideoRecordingState.Paused));

            if (current.Key != null && current.Value != null)
            {
                suffix = " [" + current.Value.RecordingTime.ToString(@"hh\:mm\:ss") + limitedTime + "]";
                if (current.Value.State == VideoRecordingState.Recording)
                {
                    timerRefreshTitle.Start();
                }
            }
            else
            {
                timerRefreshTitle.Stop();
            }

            // With the preview inactive the title is the bare camera name, even during a
            // recording.
            Title = IsPreviewActive ? Camera.Name + suffix : Camera.Name;
        }

        /// <summary>
        /// Only the elapsed time is rebuilt here; the limit text comes from the last UpdateTitle
        /// call. Entries that are Paused are skipped.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            var current =
                recordingControlService
                    .GetRecordedCameraList()
                    .FirstOrDefault(x => Equals(x.Key, Camera) && x.Value.State == VideoRecordingState.Recording);
            if (current.Key == null || current.Value == null)
            {
                return;
            }

            var suffix = " [" + current.Value.RecordingTime.ToString(@"hh\:mm\:ss") + limitedTime + "]";

            Title = IsPreviewActive ? Camera.Name + suffix : Camera.Name;
        }

        /// <summary>
        /// Sends the enter or exit full-screen message according to the command's toggle state.
        /// </summary>
        private void FullScreen()
        {
            if (FullScreenCommand.Toggled)
            {
                FullScreenMessage.SendWith(this, null);
            }
            else
            {
                ExitFullScreenMessage.SendWith(this, null);
            }
        }

        private void OnZoomInCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.ZoomInCommand, ZoomInCommand);
        }

        private void OnZoomOutCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.ZoomOutCommand, ZoomOutCommand);
        }

        private void OnOriginalSizeCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.OriginalSizeCommand, OriginalSizeCommand);
        }

        private void OnFitToViewCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.FitToViewCommand, FitToViewCommand);
        }

        /// <summary>
        /// Only the renderer's Image change is forwarded; other renderer properties are ignored.
        /// </summary>
        private void OnVideoStreamRendererPropertyChanged(object sender,
                                                   PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Image":
                    RaisePropertyChanged("Image");
                    break;
            }
        }

        private void CameraOnResolutionChanged(object sender, EventArgs eventArgs)
        {
            RaisePropertyChanged(nameof(Resolution));
        }

        /// <summary>
        /// OldItems or NewItems is null for actions that carry no such items, and then no camera is
        /// found. Cameras match by serial number, not by reference.
        /// </summary>
        private ICamera FindCamera(IEnumerable source, string serialNumber)
        {
            if (source == null)
            {
                return null;
            }

            return source
                .OfType<ICamera>()
                .FirstOrDefault(x => x.SerialNumber.Equals(serialNumber));
        }

        /// <summary>
        /// A Replace that carries this serial number in both lists swaps in the new camera object.
        /// Otherwise a removal stops the preview and an addition adopts the new object. Example:
        /// Add with this serial gives isOldFound false and isNewFound true, so only CameraConnected
        /// runs.
        /// </summary>
        private void OnCamerasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var oldCamera = FindCamera(e.OldItems, Camera.SerialNumber);
            var isOldFound = oldCamera != null;
            var newCamera = FindCamera(e.NewItems, Camera.SerialNumber);
            var isNewFound = newCamera != null;

            if (e.Action == NotifyCollectionChangedAction.Replace && isOldFound && isNewFound)
            {
                Camera = newCamera;
                // The frame stream belongs to the camera object, so a running preview must
                // subscribe again to the replacement.
                if (IsPreviewActive)
                {
                    frameSubscription?.Dispose();
                    frameSubscription = Camera.FrameStream.Subscribe(OnNext);
                }
            }
            else
            {
                if (isOldFound)
                {
                    CameraDisconnected();
                }

                if (isNewFound)
                {
                    CameraConnected(newCamera);
                }
            }
        }

        /// <summary>
        /// The preview is not restarted here; only the camera reference is replaced.
        /// </summary>
        private void CameraConnected(ICamera camera)
        {
            // Update the camera to get the new state
            Camera = camera;
        }

        /// <summary>
        /// The renderer is cleared after stopping so the last frame of a disconnected camera does
        /// not stay on screen.
        /// </summary>
        private void CameraDisconnected()
        {
            if (IsPreviewActive)
            {
                StopPreview();
            }

            Renderer.Clear();
        }

        /// <summary>
        /// The toggle state decides the active tool: the AOI tool when toggled, and none otherwise.
        /// </summary>
        private void ToggleAoiModeCommandExecute()
        {
            ToolManager.ActiveTool = toggleAoiModeCommand.Toggled ? aoiTool : null;
        }

        private bool ToggleAoiModeCommandCanExecute()
        {
            return Camera.IsVideoStreamingOn;
        }

        /// <summary>
        /// RegisterTool's return value is the manager that becomes ToolManager.
        /// </summary>
        private IToolManager<IVideoPreviewEditorToolContext> RegisterTools()
        {
            var toolManager = new ToolManager<IVideoPreviewEditorToolContext>(false);

            return toolManager.RegisterTool(aoiTool, "AOI");
        }

        /// <summary>
        /// CanExecute depends on Camera.IsVideoStreamingOn, so each preview state change re-queries
        /// it.
        /// </summary>
        private void CameraControlService_PreviewStateChanged(object sender, EventArgs e)
        {
            toggleAoiModeCommand?.RaiseCanExecuteChanged();
        }

        #endregion

        /// <summary>
        /// Each recording handler re-reads this camera's state from the sending service and returns
        /// unless that state matches the event. The pause icon is two red 4-by-8 bars, at x 2–6 and
        /// 10–14, in a 16-unit box.
        /// </summary>
        private void OnRecordingPause(object sender, RecordingEventArgs e)
        {
            var state = ((IRecordingControlService) sender).GetRecordingState(Camera);
            if (state != VideoRecordingState.Paused)
            {
                return;
            }

            UpdateTitle();

            var color = new SolidColorBrush(Colors.Red);
            var rect1 = new RectangleGeometry(new Rect(new Point(2, 2), new Point(6, 10)));
            var rect2 = new RectangleGeometry(new Rect(new Point(10, 2), new Point(14, 10)));
            var gd = new CombinedGeometry(rect1, rect2);

            var image = new DrawingImage
            {
                Drawing = new GeometryDrawing(color, new Pen(color, 1), gd)
            };

            IconSource = image;
        }

        /// <summary>
        /// The icon is a red dot of radius 6 at (8,8) whose brush fades from red to white every
        /// second, forever. OnIconSourceChanged stops that animation when the icon is replaced.
        /// </summary>
        private void OnRecordingStarte(object sender, RecordingEventArgs e)
        {
            var state = ((IRecordingControlService) sender).GetRecordingState(Camera);
            if (state != VideoRecordingState.Recording)
            {
                return;
            }

            UpdateTitle();

            var color = new SolidColorBrush(Colors.Red);
            var gd = new GeometryDrawing
            (
                color,
                new Pen(color, 1),
                new EllipseGeometry(new Point(8, 8), 6, 6)
            );

            var cAnim = new ColorAnimation
            {
                From = Colors.Red,
                To = Colors.White,
                RepeatBehavior = RepeatBehavior.Forever,
                Duration = TimeSpan.FromSeconds(1)
            };

            gd.Brush.BeginAnimation(SolidColorBrush.ColorProperty, cAnim);

            var image = new DrawingImage
            {
                Drawing = gd
            };

            IconSource = image;
        }

        /// <summary>
        /// Clearing the icon also stops any blinking animation through OnIconSourceChanged.
        /// UpdateTitle finds no active recording, drops the time suffix and stops the timer.
        /// </summary>
        private void OnRecordingComplete(object sender, RecordingEventArgs e)
        {
            var state = ((IRecordingControlService) sender).GetRecordingState(Camera);
            if (state != VideoRecordingState.Stopped)
            {
                return;
            }

            UpdateTitle();

            IconSource = null;
        }
    }
}
