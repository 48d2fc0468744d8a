/*
 * Coordinates snapshot capture for the current camera through three commands: a single snapshot, a
 * timed sequence, and opening the snapshot settings dialog. Their can-execute state follows the
 * preview state and whether a camera is present. When the camera changes, the service moves its
 * hardware button subscription to the new camera and selects that camera's SnapshotingState. Each
 * capture takes frames from the camera's FrameStream, renders them, optionally scales and
 * grayscales them, and writes them to a generated file. The file is then added to the recent
 * images list and can be opened as a document. Settings come from the per-camera session settings
 * and fall back to global ones, and the preview panel's scale travels along in SnapshotingParams.
 */
namespace ElveDex.Snapshoting.UI.Services
{
  using ElveDex.Camera.Control;
  using ElveDex.Camera.Interfaces;
  using ElveDex.Camera.Rendering;
  using ElveDex.Camera.UI.Services;
  using ElveDex.Camera.UI.ViewModels;
  using ElveDex.Common;
  using ElveDex.Common.Extensions;
  using ElveDex.Common.Models;
  using ElveDex.Common.Services;
  using ElveDex.Common.Services.FileSystem;
  using ElveDex.Common.Services.Settings;
  using ElveDex.Common.Services.Shell;
  using ElveDex.Common.Services.UriResolution;
  using ElveDex.Imaging;
  using ElveDex.Imaging.Models;
  using ElveDex.Snapshoting.Control;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.IO;
  using System.Reactive.Disposables;
  using System.Reactive.Linq;
  using System.Reactive.Subjects;
  using System.Reactive.Threading.Tasks;
  using System.Runtime.CompilerServices;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;
  using Catel;
  using Catel.IoC;
  using Catel.Logging;
  using Catel.MVVM;
  using Catel.Services;

  public class SnapshotingControlService : ISnapshotingControlService, INotifyPropertyChanged
  {
    #region Fields

    private readonly ICameraControlService cameraControlService;

    private readonly ICameraManager cameraManager;

    private readonly ICameraRenderingService cameraRenderingService;

    private readonly IDependencyResolver dependencyResolver;

    private readonly IMessageService messageService;

    private readonly ILanguageService languageService;

    private readonly IDispatcherService dispatcherService;

    private readonly IFileService fileService;

    private readonly IImageService imageService;

    private readonly ISessionSettingsService sessionSettingsService;

    private readonly ISettingsService settingsService;

    private readonly IShellService shellService;

    /// <summary>
    /// Backing field for SnapshotingState, which is null while no camera is current.
    /// </summary>
    private SnapshotingState snapshotingState;

    /// <summary>
    /// Holds one state per camera object, so a camera's sequence interval and duration and its
    /// DoSequenceSnapshots flag are kept across camera switches. Entries are only added, never
    /// removed.
    /// </summary>
    private readonly Dictionary<ICamera, SnapshotingState> snapshotingStates;

    private readonly IUIVisualizerService uiVisualizerService;

    private readonly IUriResolver uriResolver;

    /// <summary>
    /// Keeps _snapshotingParams in step with the Scale of the active video preview panel.
    /// </summary>
    private readonly IDisposable videoPreviewSubscription;

    /// <summary>
    /// Synchronizes filename generation inside the class.
    /// </summary>
    private static readonly object GenerateSnapshotFileNameLock = new();

    /// <summary>
    /// current snapshot params
    /// </summary>
    private SnapshotingParams _snapshotingParams;

    /// <summary>
    /// current camera from the camera manager
    /// </summary>
    private ICamera _currentCamera;

    /// <summary>
    /// The logging service
    /// </summary>
    private readonly ILog log = LogManager.GetCurrentClassLogger();

    #endregion

    #region Constructors
    public SnapshotingControlService(ISettingsService settingsService, ICameraManager cameraManager, ICameraRenderingService cameraRenderingService,
     ICameraControlService cameraControlService, ISessionSettingsService sessionSettingsService, IShellService shellService, IUIVisualizerService uiVisualizerService,
     IFileService fileService, IImageService imageService, IDispatcherService dispatcherService, IUriResolver uriResolver, IDependencyResolver dependencyResolver, IMessageService messageService, ILanguageService languageService)
    {
      this.settingsService = settingsService;
      this.cameraManager = cameraManager;
      this.cameraRenderingService = cameraRenderingService;
      this.cameraControlService = cameraControlService;
      this.sessionSettingsService = sessionSettingsService;
      this.shellService = shellService;
      this.uiVisualizerService = uiVisualizerService;
      this.fileService = fileService;
      this.imageService = imageService;
      this.dispatcherService = dispatcherService;
      this.uriResolver = uriResolver;
      this.dependencyResolver = dependencyResolver;
      this.messageService = messageService;
      this.languageService = languageService;

      // Starts empty; UpdateSnapshotingState fills it lazily, one entry for each camera that
      // becomes current.
      this.snapshotingStates = new Dictionary<ICamera, SnapshotingState>();

      this.CaptureSnapshotCommand = new Command<SnapshotingParams>(this.CaptureSnapshotCommandExecute, this.CaptureSnapshotCommandCanExecute);
      this.StartCaptureSnapshotSequenceCommand =
        new Command<SnapshotingParams>(this.StartCaptureSnapshotSequenceCommandExecute, this.StartCaptureSnapshotSequenceCommandCanExecute);
      this.OpenSnapshotSettingsCommand = new Command(this.OpenSnapshotSettingsCommandExecute, this.OpenSnapshotSettingsCommandCanExecute);

      // Each Scale value emitted by the active VideoPreviewPanelViewModel replaces
      // _snapshotingParams. The camera button path relies on this field because, unlike the
      // commands, it receives no parameter.
      this.videoPreviewSubscription = this.shellService.GetActiveDocumentObservable(typeof(VideoPreviewPanelViewModel))
        .OfType<VideoPreviewPanelViewModel>()
        .PropertyChanged(x => x.Scale, true, 1.0).Subscribe(x => { this._snapshotingParams = new SnapshotingParams(x); });

      // These two events are the only triggers that refresh the button subscription, the
      // per-camera state and the commands' can-execute.
      this.cameraManager.CurrentCameraChanged += this.OnCurrentCameraChanged;
      this.cameraControlService.PreviewStateChanged += this.CameraPreviewStateChanged;
    }
    #endregion

    #region ISnapshotingControlService Members

    public Command<SnapshotingParams> CaptureSnapshotCommand { get; }

    public Command<SnapshotingParams> StartCaptureSnapshotSequenceCommand { get; }

    public Command OpenSnapshotSettingsCommand { get; }

    public SnapshotingState SnapshotingState
    {
      get => this.snapshotingState;
      private set
      {
        // Skips the notification when the new state equals the current one, so switching back to
        // the same camera does not raise PropertyChanged.
        if (this.snapshotingState == value) return;

        this.snapshotingState = value;
        this.OnPropertyChanged();
      }
    }

    private ICamera CurrentCamera => this._currentCamera;

    private bool HasCurrentCamera => this._currentCamera != null;

    private bool IsPreviewActive => this.cameraControlService.IsPreviewActive;

    public SnapshotSettings GetSnapshotSettings()
    {
      // A setting saved for this camera in the session wins. When that lookup yields null, the
      // global "SnapshotSettings" value is used instead.
      return this.sessionSettingsService.GetSetting<SnapshotSettings>(this.CurrentCamera) ?? this.settingsService.GetSetting<SnapshotSettings>("SnapshotSettings");
    }
    #endregion

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    #region Private methods
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private static BitmapSource ScaleImage(BitmapSource bitmap, int targetWidth, int targetHeight)
    {
      // Uses one uniform factor for both axes, so the aspect ratio is kept and the result fits
      // inside the target box.
      var scale = CalcScale(bitmap.PixelWidth, bitmap.PixelHeight, targetWidth, targetHeight);
      return new TransformedBitmap(bitmap, new ScaleTransform(scale, scale));
    }

    private static float CalcScale(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
    {
      // The float cast avoids integer division. Example: 1920x1080 into 800x600 gives 800/1920 ≈
      // 0.417 and 600/1080 ≈ 0.556. The smaller factor, 0.417, wins, so the output is 800x450.
      var scaleWidth = targetWidth / (float)sourceWidth;
      var scaleHeight = targetHeight / (float)sourceHeight;

      return Math.Min(scaleWidth, scaleHeight);
    }

    private void InitSnapshoting(SnapshotingState state)
    {
      // Copies the global sequence defaults into a newly created per-camera state. Later changes
      // to the state do not write back to these settings.
      state.SnapshotInterval = this.settingsService.GetSetting<int>("SequenceSnapshotsInterval");
      state.SnapshotIntervalTimeUnit = this.settingsService.GetSetting<SnapshotTimeIntervalUnit>("SequenceSnapshotIntervalTimeUnit");
      state.SnapshotDuration = this.settingsService.GetSetting<int>("SequenceSnapshotsDuration");
      state.SnapshotDurationTimeUnit = this.settingsService.GetSetting<SnapshotTimeIntervalUnit>("SequenceSnapshotDurationTimeUnit");
    }

    private void OnCurrentCameraChanged(object sender, EventArgs eventArgs)
    {
      // Must run before UpdateSnapshotingState, because that method reads CurrentCamera, which is
      // only updated here.
      this.SubscribeCameraEvents();
      this.UpdateSnapshotingState();
      this.RaiseSnapshotingControlStateChanged();
    }

    private void SubscribeCameraEvents()
    {
      // Detaches from the previous camera first so its button presses no longer trigger captures.
      if (this._currentCamera != null) this._currentCamera.ButtonPressed -= this.CurrentCameraOnButtonPressed;

      this._currentCamera = this.cameraManager.CurrentCamera;

      if (this._currentCamera != null) this._currentCamera.ButtonPressed += this.CurrentCameraOnButtonPressed;
    }

    private void CurrentCameraOnButtonPressed(object sender, ButtonPressedEventArgs e)
    {
      // Camera events may arrive off the UI thread. In that case the handler reposts itself to the
      // application dispatcher with the same arguments and returns, so the switch below only runs
      // on the UI thread.
      if (!Application.Current.CheckAccess())
      {
        Application.Current.Dispatcher.BeginInvoke(new EventHandler<ButtonPressedEventArgs>(this.CurrentCameraOnButtonPressed), sender, e);
        return;
      }

      switch (e.Button)
      {
        case CameraButtons.Snapshot:
          // The returned task is not awaited. Errors inside the frame callback are caught and
          // reported there.
          this.GetSnapshotFromStream(this._snapshotingParams);
          break;
        // Only the capture button is handled. Any other button is ignored.
        default:
          break;
      }
    }

    private void CameraPreviewStateChanged(object sender, EventArgs eventArgs)
    {
      this.RaiseSnapshotingControlStateChanged();
    }

    private void UpdateSnapshotingState()
    {
      var camera = this.CurrentCamera;
      if (camera == null)
      {
        this.SnapshotingState = null;
        return;
      }

      SnapshotingState state;
      // Reuses an existing state so the camera's sequence settings and running flag survive
      // switching away and back.
      if (this.snapshotingStates.ContainsKey(camera))
      {
        state = this.snapshotingStates[camera];
      }
      else
      {
        state = new SnapshotingState();
        this.InitSnapshoting(state);
        this.snapshotingStates.Add(camera, state);
      }

      this.SnapshotingState = state;
    }

    private void RaiseSnapshotingControlStateChanged()
    {
      // Asks bound controls to re-query CanExecute, which depends on the preview state and the
      // current camera.
      this.CaptureSnapshotCommand.RaiseCanExecuteChanged();
      this.StartCaptureSnapshotSequenceCommand.RaiseCanExecuteChanged();
      this.OpenSnapshotSettingsCommand.RaiseCanExecuteChanged();
    }

    #region Snapshoting
    private async Task OnNextSnapshot(IRenderingFrame renderingFrame, SnapshotingParams parameters,
      SnapshotSettings settings, ICamera camera)
    {
      // The file is written first, and its path is then used to build the document URI.
      var imagePath = await this.MakeSnapshotFile(renderingFrame, camera);

      if (settings.OpenNewSnapshotsAfterSnap)
      {
        // Passes the preview scale into the image URI so the opened document can use the same
        // scale.
        var imageUrl = this.uriResolver
          .GetUriProviderByPerceivedType(PerceivedType.Image)
          .GenerateUri(path: imagePath,
            parameters: new Dictionary<string, object>
            {
              ["scale"] = parameters.Scale
            });

        this.shellService.ShowDocument(imageUrl);
      }
      // Called whether or not a new document was opened.
      this.shellService.UpdateDocumentContent();
    }

    private async Task<string> MakeSnapshotFile(IRenderingFrame renderingFrame, ICamera camera)
    {
      // Rendering, encoding and writing run on a worker thread. Only the recent-list update that
      // follows runs back on the caller's context.
      var imagePath = await TaskEx.Run(() => this.SaveSnapshot(renderingFrame, camera));

      // Registers the saved file as an unpinned recent file entry named after its file name.
      this.fileService.UpdateRecentImagesList(new()
      {
        Name = Path.GetFileName(imagePath),
        Path = imagePath,
        Pin = false,
        RecentType = RecentType.File,
      }, true);

      return imagePath;
    }

    private bool AutoSaveSnapshotDirectoryExists
    {
      // Re-reads the settings on every access, so it reflects the current camera's session
      // override.
      get { return Directory.Exists(this.GetSnapshotSettings().FilePath); }
    }

    private void DisableAutoSaveSnapshotToFile(ICamera camera)
    {
      var setting = this.GetSnapshotSettings();
      // Mutates the resolved settings object and stores it as this camera's session setting.
      // GetSnapshotSettings then returns this copy, with auto-save off, for this camera.
      setting.AutoSaveSnapshotToFile = false;
      this.sessionSettingsService.SaveSetting(camera, setting);
    }

    private async Task<string> SaveSnapshot(IRenderingFrame renderingFrame, ICamera camera)
    {
      var settings = this.GetSnapshotSettings();

      var renderer = this.cameraRenderingService.Renderer;
      if (renderer == null) return null;

      BitmapSource image = null;
      // The renderer fills the image through the out parameter.
      renderer.Render(renderingFrame, out image);

      // Resizing happens only when original size is off and both Width and Height are set.
      // Otherwise the rendered size is kept.
      if (!settings.OriginalSize)
      {
        if (settings is { Width: not null, Height: not null })
          image = ScaleImage(image, settings.Width.Value, settings.Height.Value);
      }

      if (settings.SaveSnapshotAsGrayscale)
      {
        // Converts to 8-bit grayscale after scaling, so the smaller image is the one converted.
        image = new FormatConvertedBitmap(image, PixelFormats.Gray8, null, 0);
      }

      string snapshotFile;
      bool updateNextSnapshotIndex = false;
      // The lock is static, so it is shared by every instance. Generating the name and saving the
      // advanced index happen as one step, which keeps overlapping sequence captures from reusing
      // a file name.
      lock (GenerateSnapshotFileNameLock)
      {
        snapshotFile = settings.GetSnapshotFile(out updateNextSnapshotIndex);

        if (updateNextSnapshotIndex)
        {
          // Persists the settings only when GetSnapshotFile reports that the next index advanced,
          // so the following capture continues the numbering.
          this.sessionSettingsService.SaveSetting<SnapshotSettings>(camera, settings);
        }
      }

      // One timestamp and one author value are used for both the creation and the last-modified
      // metadata.
      var imageCreated = DateTime.Now;
      var author = await UserHelper.GetUserDisplayNameAsync();
      // The rendered source is wrapped in a WriteableBitmap as the image layer, with the
      // resolution fixed at 96.
      var snapshotImage = new ImageModel
      {
        ImageLayer = new WriteableBitmap(image),
        Resolution = 96,
        Created = imageCreated,
        Creator = author,
        LastModified = imageCreated,
        LastModifiedBy = author
      };

      var options = this.GetOptions(settings);

      await this.imageService.WriteImageAsync(snapshotImage, snapshotFile, options: options);

      return snapshotFile;
    }

    private IDictionary<string, object> GetOptions(SnapshotSettings settings)
    {
      // NoLinkedMetadata is always set. Mvisx, Jpeg and Tiff each add their own compression or
      // quality entry, and any other file type gets only this key.
      var options = new Dictionary<string, object>() { { "NoLinkedMetadata", true } };

      switch (settings.FileType)
      {
        case SnapshotImageTypes.Mvisx:
          options["Mvisx.Compression"] = settings.MvisxCompression;
          options["Revision"] = 1;
          break;
        case SnapshotImageTypes.Jpeg:
          options["Jpeg.Quality"] = settings.JpegCompression;
          break;
        case SnapshotImageTypes.Tiff:
          options["Tiff.Compression"] = settings.TiffCompression;
          break;
      }

      return options;
    }

    /// <summary>
    /// Converts a value and unit pair from the sequence state, for example 5 with Sec giving
    /// 00:00:05. Any unit not listed throws NotImplementedException.
    /// </summary>
    private TimeSpan GetTimeSpan(int value, SnapshotTimeIntervalUnit unit)
    {
      switch (unit)
      {
        case SnapshotTimeIntervalUnit.Msec:
          return TimeSpan.FromMilliseconds(value);
        case SnapshotTimeIntervalUnit.Sec:
          return TimeSpan.FromSeconds(value);
        case SnapshotTimeIntervalUnit.Min:
          return TimeSpan.FromMinutes(value);
        case SnapshotTimeIntervalUnit.Hour:
          return TimeSpan.FromHours(value);
        default:
          throw new NotImplementedException();
      }
    }

    private async Task<bool> CanStartSnapshot()
    {
      var camera = this.CurrentCamera;
      // Asks the user only when auto-save is on and its target directory is missing. Otherwise the
      // capture may start at once.
      if (this.GetSnapshotSettings().AutoSaveSnapshotToFile && !this.AutoSaveSnapshotDirectoryExists)
      {
        var message = this.languageService.GetAssemblyResourcesString("AutoSaveSnapshotDirectoryNotFoundContinuePrompt");
        var result = await this.messageService.ShowAsync(message, "", MessageButton.YesNo, MessageImage.Question);
        // The prompt offers Yes and No, and any answer other than Yes aborts here. Yes turns off
        // auto-save for this camera and goes on with the capture.
        if (result != MessageResult.Yes) return false;

        this.DisableAutoSaveSnapshotToFile(camera);
      }

      return true;
    }

    private async Task GetSnapshotFromStream(SnapshotingParams parameters)
    {
      // Stops when the user declines to continue without the auto-save directory.
      if (!await this.CanStartSnapshot()) return;

      // Settings and camera are read now, before the frame arrives, so a camera switch during the
      // wait does not redirect this capture.
      var settings = this.GetSnapshotSettings();
      var camera = this.CurrentCamera;
      // Skip(1) discards the first frame delivered after subscribing, and Take(1) ends the
      // subscription after the next one. The callback runs on the dispatcher, and failures are
      // logged and shown to the user instead of propagating.
      _ = camera.FrameStream
        .Skip(1)
        .Take(1)
        .Select(x => new RenderingFrame(x))
        .ObserveOnDispatcher()
        .Subscribe(async x =>
        {
          try
          {
            await this.OnNextSnapshot(x, parameters, settings, camera);
          }
          catch (Exception exception)
          {
            this.log.ErrorWithData(exception, "Capture snapshot failed.");
            await this.messageService.ShowErrorAsync(this.languageService.GetAssemblyResourcesString("InternalErrorSnapshotOperationFailed"));
          }
        });
    }

    private void CaptureSnapshotCommandExecute(SnapshotingParams parameters)
    {
      this.GetSnapshotFromStream(parameters);
    }

    private bool CaptureSnapshotCommandCanExecute(SnapshotingParams parameters)
    {
      return this.IsPreviewActive;
    }

    private async void StartCaptureSnapshotSequenceCommandExecute(SnapshotingParams parameters)
    {
      var currentSnapshotingState = this.SnapshotingState;
      // The directory prompt runs only while the state's sequence flag is set. If the user
      // declines, the flag is cleared and nothing starts.
      if (currentSnapshotingState.DoSequenceSnapshots)
      {
        if (!await this.CanStartSnapshot())
        {
          this.OnCompletedSnapshot(currentSnapshotingState);
          return;
        }
      }


      var camera = this.CurrentCamera;
      var settings = this.GetSnapshotSettings();

      var duration = this.GetTimeSpan(currentSnapshotingState.SnapshotDuration, currentSnapshotingState.SnapshotDurationTimeUnit);
      var interval = this.GetTimeSpan(currentSnapshotingState.SnapshotInterval, currentSnapshotingState.SnapshotIntervalTimeUnit);

      var obs = camera.FrameStream.Select(x => new RenderingFrame(x));

      // Number of snapshots is duration divided by interval, rounded up. For example, 10 s over 3
      // s is 3 remainder 1, giving 4, while 9 s over 3 s gives exactly 3.
      var count = (int)(duration.Ticks / interval.Ticks + (duration.Ticks % interval.Ticks == 0 ? 0 : 1));
      var snapshotObs = obs.SampleEach(interval);
      if (settings.CaptureAdditionalSnapshotInTheLastSecond)
      {
        // Sample(duration) emits the latest frame at the end of each duration period. The extra
        // count lets Take pass this additional snapshot.
        snapshotObs = snapshotObs.Merge(obs.Sample(duration));
        count++;
      }

      // Passed to Subscribe so that cancelling it on a failure ends the subscription and stops
      // further captures.
      var cts = new CancellationTokenSource();

      // Take caps the number of captures, while TakeWhile stops early once the flag is cleared or
      // preview on this camera ends. Completion then clears the flag through OnCompletedSnapshot.
      snapshotObs.ObserveOnDispatcher()
        .Take(count)
        .TakeWhile(x => currentSnapshotingState.DoSequenceSnapshots && this.cameraControlService.GetIsPreviewActive(camera))
        .Subscribe(async x =>
        {
          try
          {
            await this.OnNextSnapshot(x, parameters, settings, camera);
          }
          catch (Exception exception)
          {
            this.log.ErrorWithData(exception, "Capture snapshot sequence failed.");
            // Cancelling stops the sequence, and the flag is reset before the error message is
            // shown.
            cts.Cancel();
            this.OnCompletedSnapshot(currentSnapshotingState);
            await this.messageService.ShowErrorAsync(this.languageService.GetAssemblyResourcesString("InternalErrorSnapshotOperationFailed"));
          }
        }, () => this.OnCompletedSnapshot(currentSnapshotingState), cts.Token);
    }

    private bool StartCaptureSnapshotSequenceCommandCanExecute(SnapshotingParams parameters)
    {
      return this.IsPreviewActive;
    }


    private async void OpenSnapshotSettingsCommandExecute()
    {
      var uiVisualizerService = this.uiVisualizerService;

      // The view model comes from the default service locator. Assigning the camera lets the
      // dialog work on the current camera's settings.
      var vm = ServiceLocator.Default.ResolveType<SnapshotSettingsViewModel>();
      vm.Camera = this.CurrentCamera;
      await uiVisualizerService.ShowDialogAsync(vm);
    }

    private bool OpenSnapshotSettingsCommandCanExecute()
    {
      return this.HasCurrentCamera;
    }

    private void OnCompletedSnapshot(SnapshotingState state)
    {
      // Clears the sequence flag on the UI thread, marshalling the change there if called from
      // another thread.
      this.dispatcherService.BeginInvokeIfRequired(() => { state.DoSequenceSnapshots = false; });
    }
    #endregion
    #endregion
  }
}
