/*
 * Runs per-camera video recording from four UI commands that start or resume, pause and stop
 * recording for the current camera, and open its recording settings. Each active recording maps a
 * camera to a recorder fed by the camera's frame stream: every frame is rendered through that
 * camera's renderer and converted to a bitmap. While recording, extra subscriptions on the same
 * frame stream check file size, free disk space and elapsed time on each frame, then use the
 * captured dispatcher to split the file, warn or stop. These watchers are kept per camera and
 * disposed when its recording stops. Command availability is rechecked whenever the current
 * camera, preview state or recording state changes, and losing preview stops that camera's
 * recording.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.UI.Services;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Settings;
using ElveDex.Common.Services.Shell;
using ElveDex.Common.Services.UriResolution;
using ElveDex.VideoRecording.Control;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Camera.Control;
using ElveDex.VideoRecording.UI.ViewModels;

namespace ElveDex.VideoRecording.UI.Services
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reactive.Linq;
	using System.Windows.Threading;
	using Common.Exceptions;
	using Common.Extensions;
	using Common.Models;
	using Hardcodet.Wpf.TaskbarNotification;
	using ElveDex.Camera.Control;
	using ElveDex.Camera.Interfaces;
	using ElveDex.Camera.Rendering;
	using ElveDex.Camera.UI.Services;
	using ElveDex.Camera.UI.ViewModels;

	public class RecordingControlService : IRecordingControlService
	{
		/// <summary>
		/// Static, so file name generation and the optional settings save in CreateRecorder are
		/// serialized across every instance of the service.
		/// </summary>
		private static readonly object GenerateFileNameLock = new object();

		/// <summary>
		/// One recorder per camera. An entry exists while a recording is running or paused, and
		/// StopRecording removes it, so ContainsKey is the test for "recording in progress"
		/// throughout.
		/// </summary>
		private readonly Dictionary<ICamera, IVideoRecorder> activeVideoRecordings;
		/// <summary>
		/// Subscriptions made by the Prepeare* methods, grouped by camera so
		/// DisposeRecordingWatchers can drop all of a recording's watchers at once.
		/// </summary>
		private readonly Dictionary<ICamera, List<IDisposable>> recordingWatchers = new Dictionary<ICamera, List<IDisposable>>();
		/// <summary>
		/// Captured from the constructing thread. Watcher callbacks run on whatever thread the
		/// frame stream emits on, and Invoke moves stop, split and balloon work back onto this
		/// thread.
		/// </summary>
		private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
		private readonly ICameraControlService cameraControlService;
		private readonly ICameraManager cameraManager;
		private readonly ICameraRenderingService cameraRenderingService;
		private readonly IMonitorAndSystemStateService monitorAndSystemStateService;
		private readonly ISessionSettingsService sessionSettingsService;
		private readonly ISettingsService settingsService;
		private readonly IShellService shellService;
		private readonly IUIVisualizerService uiVisualizerService;
		private readonly IUriResolver uriResolver;

		public RecordingControlService(ICameraManager cameraManager, ICameraRenderingService cameraRenderingService, ICameraControlService cameraControlService, ISettingsService settingsService, ISessionSettingsService sessionSettingsService, IShellService shellService, IUIVisualizerService uiVisualizerService, IMonitorAndSystemStateService monitorAndSystemStateService, IUriResolver uriResolver)
		{
			this.cameraManager = cameraManager;
			this.cameraRenderingService = cameraRenderingService;
			this.cameraControlService = cameraControlService;
			this.settingsService = settingsService;
			this.sessionSettingsService = sessionSettingsService;
			this.shellService = shellService;
			this.uiVisualizerService = uiVisualizerService;
			this.monitorAndSystemStateService = monitorAndSystemStateService;
			this.uriResolver = uriResolver;

			this.StartRecordingCommand = new Command(this.StartRecordingCommandExecute, this.StartRecordingCommandCanExecute);
			this.StopRecordingCommand = new Command(this.StopRecordingCommandExecute, this.StopRecordingCommandCanExecute);
			this.PauseRecordingCommand = new Command(this.PauseRecordingCommandExecute, this.PauseRecordingCommandCanExecute);
			this.OpenRecordingSettingsCommand = new Command(this.OpenRecordingSettingsCommandExecute, this.OpenRecordingSettingsCommandCanExecute);

			this.activeVideoRecordings = new Dictionary<ICamera, IVideoRecorder>();

			cameraManager.CurrentCameraChanged += this.OnCurrentCameraChanged;
			cameraControlService.PreviewStateChanged += this.CameraPreviewStateChanged;
		}

		public Command StartRecordingCommand { get; }
		public Command StopRecordingCommand { get; }
		public Command PauseRecordingCommand { get; }
		public Command OpenRecordingSettingsCommand { get; }

		/// <summary>
		/// A camera with no entry reports Stopped. Otherwise the recorder's own state is returned,
		/// which lets a paused recording be told apart from a running one.
		/// </summary>
		public VideoRecordingState GetRecordingState(ICamera camera)
		{
			if (!this.activeVideoRecordings.ContainsKey(camera))
			{
				return VideoRecordingState.Stopped;
			}

			return this.activeVideoRecordings[camera].State;
		}

		/// <summary>
		/// Returns the live dictionary rather than a copy, so its contents change as recordings
		/// start and stop.
		/// </summary>
		public IDictionary<ICamera, IVideoRecorder> GetRecordedCameraList()
		{
			return this.activeVideoRecordings;
		}

		/// <summary>
		/// A per-camera session setting takes precedence. The global "RecordingSettings" value is
		/// used only when the session lookup returns null.
		/// </summary>
		public RecordingSettings GetRecordingSettings(ICamera camera)
		{
			return this.sessionSettingsService.GetSetting<RecordingSettings>(camera)
				?? this.settingsService.GetSetting<RecordingSettings>("RecordingSettings");
		}

		/// <summary>
		/// Encodes to BMP in memory and decodes it with GDI+. The decoded Bitmap is copied because
		/// a Bitmap built from a stream depends on that stream, and the MemoryStream is disposed
		/// when the using block ends.
		/// </summary>
		private static Bitmap ToBitmap(BitmapSource bitmapSource)
		{
			Bitmap frame;

			using (var ms = new MemoryStream())
			{
				var encoder = new BmpBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
				encoder.Save(ms);

				using (var decoded = new Bitmap(ms))
				{
					frame = new Bitmap(decoded);
				}
			}

			return frame;
		}

		private static DriveInfo GetDriveInfo(string path)
		{
			// Null is returned if no drive root prefixes the path, for example with UNC or relative
			// paths. SingleOrDefault throws if more than one drive root matches.
			return DriveInfo.GetDrives()
						.SingleOrDefault(x => path.StartsWith(x.Name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Creates the camera's list on first use, so a camera can hold several watchers: split,
		/// free-space warning, free-space stop and time limit.
		/// </summary>
		private void AddRecordingWatcher(ICamera camera, IDisposable watcher)
		{
			List<IDisposable> watchers;
			if (!this.recordingWatchers.TryGetValue(camera, out watchers))
			{
				watchers = new List<IDisposable>();
				this.recordingWatchers[camera] = watchers;
			}

			watchers.Add(watcher);
		}

		/// <summary>
		/// The entry is removed before disposal, so a later call for the same camera finds nothing
		/// and returns at once.
		/// </summary>
		private void DisposeRecordingWatchers(ICamera camera)
		{
			List<IDisposable> watchers;
			if (!this.recordingWatchers.TryGetValue(camera, out watchers))
			{
				return;
			}

			this.recordingWatchers.Remove(camera);
			foreach (var watcher in watchers)
			{
				watcher?.Dispose();
			}
		}

		/// <summary>
		/// Every command's CanExecute reads the current camera, preview state and recording map, so
		/// all four are re-queried together after any of those changes.
		/// </summary>
		private void RaiseRecordingControlStateChanged()
		{
			this.StartRecordingCommand.RaiseCanExecuteChanged();
			this.StopRecordingCommand.RaiseCanExecuteChanged();
			this.PauseRecordingCommand.RaiseCanExecuteChanged();
			this.OpenRecordingSettingsCommand.RaiseCanExecuteChanged();
		}

		private void OnCurrentCameraChanged(object sender, EventArgs eventArgs)
		{
			this.RaiseRecordingControlStateChanged();
		}

		/// <summary>
		/// Stopping runs before the re-query, so the command states already reflect the removed
		/// recording.
		/// </summary>
		private void CameraPreviewStateChanged(object sender, CameraEventArgs eventArgs)
		{
			this.StopRecordingIfNecessary(eventArgs.Camera);

			this.RaiseRecordingControlStateChanged();
		}

		/// <summary>
		/// Any existing entry for the camera is resumed and keeps its file; a new recorder and file
		/// are created only when the camera has no entry.
		/// </summary>
		private void StartOrResumeRecording(ICamera camera)
		{
			if (this.ResumeIfPauses(camera))
			{
				return;
			}

			this.StartRecording(camera);
		}

		private void StopRecordingIfNecessary(ICamera camera)
		{
			if (camera == null)
			{
				return;
			}

			// Stops only when this camera's preview is off and it is recording. The ContainsKey
			// check is required because StopRecording throws when no recording exists.
			if (!cameraControlService.GetIsPreviewActive(camera))
			{
				if (this.activeVideoRecordings.ContainsKey(camera))
				{
					this.StopRecording(camera);
				}
			}
		}

		private void StartRecording(ICamera camera)
		{
			var renderer = this.cameraRenderingService.GetRenderer(camera);
			// Select runs its selector separately for each subscription, so the recorder and every
			// watcher below each render and convert frames on their own.
			var frameSource = camera.FrameStream.Select(x => this.ToRecorderFrame(x, renderer));
			var recordingSettings = this.GetRecordingSettings(camera);
			// The recorded size is the renderer's viewport when it has one, otherwise the full
			// rendering frame.
			var virtualFrameHeight = renderer.ViewPort?.Height ?? renderer.RenderingFrame.Height;
			var virtualFrameWidth = renderer.ViewPort?.Width ?? renderer.RenderingFrame.Width;

			string outputFileName;
			var recorder = this.CreateRecorder(recordingSettings, frameSource, camera, virtualFrameWidth, virtualFrameHeight, out outputFileName);

			// The split watcher shares this FileInfo and refreshes it on each frame.
			var outputFileInfo = new FileInfo(outputFileName);

			this.PrepeareIfSplit(recordingSettings, camera, frameSource, outputFileInfo);
			this.PrepeareIfWarnFreeSpace(recordingSettings, outputFileName, camera, frameSource);
			this.PrepeareIfStopRecordFreeSpace(recordingSettings, outputFileName, camera, frameSource);

			// Registered before Start so the state queries and commands raised just after see the
			// recording.
			this.activeVideoRecordings[camera] = recorder;

			recorder.Start();

			this.monitorAndSystemStateService.KeepWorkingSystemActive();

			this.RaiseRecordingControlStateChanged();
			this.RecordingStarted?.Invoke(this, new RecordingEventArgs(outputFileName));

			this.SetPreviewPausedIfNecessary(camera, recordingSettings, true);

			// Set up after Start, so the time limit is measured by the recorder that is now
			// running.
			PrepeareIfLimitRecordingTime(recorder, recordingSettings, camera, frameSource);
		}

		/// <summary>
		/// A disabled limit or a duration of zero or less adds no watcher. Otherwise frames are
		/// skipped while RecordingTime is below the limit, and the first frame at or past it stops
		/// recording; with a 10-minute limit, the first frame reporting 10:00 or more triggers the
		/// stop.
		/// </summary>
		private void PrepeareIfLimitRecordingTime(IVideoRecorder videoRecorder, RecordingSettings settings, ICamera camera, IObservable<Frame> frameSource)
		{
			if (!settings.LimitRecordingTime || settings.RecordingTime <= TimeSpan.Zero)
			{
				return;
			}

			IDisposable handler = null;
			handler = frameSource
					.SkipWhile(x => videoRecorder.RecordingTime < settings.RecordingTime)
					.Take(1)
					.Subscribe(x =>
					{
						handler.Dispose();
						// Invoke blocks the emitting thread until StopRecording finishes on the
						// dispatcher thread.
						this.dispatcher.Invoke(new Action(() => { this.StopRecording(camera); }));
					});
			this.AddRecordingWatcher(camera, handler);
		}

		/// <summary>
		/// A threshold of zero or less, or an output path with no matching drive root, adds no
		/// watcher. Take(1) limits the warning to one per recording, and recording continues after
		/// it.
		/// </summary>
		private void PrepeareIfWarnFreeSpace(RecordingSettings settings, string outputFileName, ICamera camera, IObservable<Frame> frameSource)
		{
			if (settings.WarnFreeSpace <= 0)
			{
				return;
			}

			var warnFreeSpaceBytes = settings.GetWarnFreeSpaceBytes();
			var driveInfo = GetDriveInfo(outputFileName);
			if (driveInfo == null)
			{
				return;
			}

			IDisposable handler = null;
			handler = frameSource
					.SkipWhile(x => driveInfo.AvailableFreeSpace > warnFreeSpaceBytes)
					.Take(1)
					.Subscribe(x =>
					{
						handler.Dispose();
						this.dispatcher.Invoke(new Action(() =>
						{
							this.ShowTemplatedSizeBalloonTip(
									warnFreeSpaceBytes,
									settings.WarnFreeSpaceUnits,
									"titleLackOfFreeSpace",
									"messageLackOfFreeSpace");
						}));
					});
			this.AddRecordingWatcher(camera, handler);
		}

		/// <summary>
		/// Works like the warning watcher, except that reaching the threshold stops the recording
		/// before the balloon is shown.
		/// </summary>
		private void PrepeareIfStopRecordFreeSpace(RecordingSettings settings, string outputFileName, ICamera camera, IObservable<Frame> frameSource)
		{
			if (settings.StopRecordFreeSpace <= 0)
			{
				return;
			}

			var stopRecordFreeSpaceBytes = settings.GetStopRecordFreeSpaceBytes();
			var driveInfo = GetDriveInfo(outputFileName);
			if (driveInfo == null)
			{
				return;
			}

			IDisposable handler = null;
			// This watcher is disposed by StopRecording when recording stops for another reason.
			handler = frameSource
					.SkipWhile(x => driveInfo.AvailableFreeSpace > stopRecordFreeSpaceBytes)
					.Take(1)
					.Subscribe(x =>
					{
						this.dispatcher.Invoke(new Action(() =>
						{
							handler.Dispose();

							this.StopRecording(camera);
							this.ShowTemplatedSizeBalloonTip(
									stopRecordFreeSpaceBytes,
									settings.StopRecordFreeSpaceUnits,
									"titleRecordingStopedDueToLackOfFreeSpace",
									"messageRecordingStopedDueToLackOfFreeSpace");
						}));
					});
			this.AddRecordingWatcher(camera, handler);
		}

		/// <summary>
		/// When splitting is on, each frame refreshes the cached FileInfo. A file that does not
		/// exist yet counts as below the limit. The first frame at or past the split size stops
		/// this recording and starts a new one, which gets a new file name from GetRecordingFile
		/// and a fresh set of watchers.
		/// </summary>
		private void PrepeareIfSplit(RecordingSettings settings, ICamera camera, IObservable<Frame> frameSource, FileInfo fileInfo)
		{
			if (!settings.SplitFile)
			{
				return;
			}

			var splitSize = settings.GetSplitSizeBytes();

			IDisposable handler = null;
			handler = frameSource
					.SkipWhile(x =>
					{
						fileInfo.Refresh();
						return !fileInfo.Exists || fileInfo.Length < splitSize;
					})
					.Take(1)
					.Subscribe(x =>
					{
						this.dispatcher.Invoke(new Action(() =>
						{
							handler.Dispose();
							this.StopRecording(camera);
							this.StartRecording(camera);
						}));
					});
			this.AddRecordingWatcher(camera, handler);
		}

		/// <summary>
		/// Finds the camera's preview document through a "videopreview" URI built from its serial
		/// number and sets its paused flag. Nothing happens unless FreezePreviewWhileRecording is
		/// set.
		/// </summary>
		private void SetPreviewPausedIfNecessary(ICamera camera, RecordingSettings settings, bool paused)
		{
			if (!settings.FreezePreviewWhileRecording)
			{
				return;
			}

			var uriWithFrameNum = this.uriResolver.GetUriProviderByScheme("videopreview")
					.GenerateUri(camera.SerialNumber);
			((VideoPreviewPanelViewModel)this.shellService.GetDocumentViewModel(uriWithFrameNum))
					.IsPreviewPaused = paused;
		}

		/// <summary>
		/// Throws when the camera has no recording, so callers check ContainsKey first. Watchers
		/// are disposed first so none of them fires again for this recording, and the output path
		/// is read before the recorder is disposed.
		/// </summary>
		private void StopRecording(ICamera camera)
		{
			if (!this.activeVideoRecordings.ContainsKey(camera))
			{
				throw new InvalidOperationException("No video recording in progress");
			}

			this.DisposeRecordingWatchers(camera);

			var recorder = this.activeVideoRecordings[camera];

			this.activeVideoRecordings.Remove(camera);

			var recordedFilePath = recorder.OutputFileName;

			recorder.Stop();
			recorder.Dispose();

			this.monitorAndSystemStateService.RestoreWorkingSystemSettings();

			this.RaiseRecordingControlStateChanged();
			this.RecordingCompleted?.Invoke(this, new RecordingEventArgs(recordedFilePath));

			// Settings are read again here, since no settings object is kept for the recording.
			var settings = this.GetRecordingSettings(camera);

			this.SetPreviewPausedIfNecessary(camera, settings, false);
		}

		/// <summary>
		/// The message resource is a format string: {0} receives the size divided by the unit
		/// multiplier and {1} receives the localized unit name. A new TaskbarIcon is created for
		/// each call.
		/// </summary>
		private void ShowTemplatedSizeBalloonTip(long size, FileSizeUnits units, string titleKey, string messageKey)
		{
			var icon = new TaskbarIcon(); //from  Hardcodet.Wpf.TaskbarNotification

			var title = this.GetResourceString(titleKey);
			var message = this.GetResourceString(messageKey);

			var fileSizeUnitsString = units.ToLocalizedDescription();
			var bytesAmount = size / units.GetMultiplier();
			var text = string.Format(message, bytesAmount, fileSizeUnitsString);

			icon.ShowBalloonTip(title, text, BalloonIcon.Warning);
		}

		/// <summary>
		/// Builds keys shaped as "AssemblyName:Resources:key" from this class's own assembly name.
		/// </summary>
		private string GetResourceString(string resourceKey)
		{
			var languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
			var currentAssemblyName = this.GetType().Assembly.GetName().Name;
			var key = string.Join(":", currentAssemblyName, "Resources", resourceKey);

			return languageService.GetString(key);
		}

		/// <summary>
		/// Only name generation and the optional session save run under the lock. Recorder
		/// construction runs outside it.
		/// </summary>
		private IVideoRecorder CreateRecorder(RecordingSettings settings, IObservable<Frame> frameSource, ICamera camera, int width, int height, out string outputFile)
		{
			/*
			 * Generating file name as well as output directory existence checking must be synchronized.
			 */
			lock (GenerateFileNameLock)
			{
				bool needToSaveRecordingSettingsAfterUpdatingRecordingNumber;
				outputFile = settings.GetRecordingFile(out needToSaveRecordingSettingsAfterUpdatingRecordingNumber);

				if (needToSaveRecordingSettingsAfterUpdatingRecordingNumber)
				{
					this.sessionSettingsService.SaveSetting(camera, settings);
				}
			}

			// A frame rate of zero or less becomes 1000. The bitrate is multiplied by 1024, so
			// 5000 becomes 5,120,000.
			var frameRate = settings.FrameRate > 0 ? settings.FrameRate : 1000;
			var bitrate = settings.Bitrate * 1024;
			var recorder = new VideoRecorder(frameSource, outputFile, width, height, frameRate, settings.VideoCodec, bitrate);
			return recorder;
		}

		/// <summary>
		/// Returns false only when the camera has no entry. Any existing entry is resumed and
		/// announced through RecordingStarted with the same output file.
		/// </summary>
		private bool ResumeIfPauses(ICamera camera)
		{
			if (!this.activeVideoRecordings.ContainsKey(camera))
			{
				return false;
			}

			var recorder = this.activeVideoRecordings[camera];

			recorder.Resume();

			this.monitorAndSystemStateService.KeepWorkingSystemActive();

			this.RaiseRecordingControlStateChanged();
			this.RecordingStarted?.Invoke(this, new RecordingEventArgs(recorder.OutputFileName));

			return true;
		}

		private void StartRecordingCommandExecute()
		{
			var camera = this.CurrentCamera;

			this.StartOrResumeRecording(camera);
		}

		/// <summary>
		/// Requires active preview. A camera can start when it has no recording or when its
		/// recording is paused.
		/// </summary>
		private bool StartRecordingCommandCanExecute()
		{
			var camera = this.CurrentCamera;

			if (!this.IsPreviewActive)
			{
				return false;
			}

			if (camera == null)
			{
				return true;
			}

			return !this.activeVideoRecordings.ContainsKey(camera) ||
					this.activeVideoRecordings[camera].State == VideoRecordingState.Paused;
		}

		private void StopRecordingCommandExecute()
		{
			var camera = this.CurrentCamera;
			this.StopRecording(camera);
		}

		private bool StopRecordingCommandCanExecute()
		{
			var camera = this.CurrentCamera;
			return this.IsPreviewActive && camera != null && this.activeVideoRecordings.ContainsKey(camera);
		}

		/// <summary>
		/// The indexer throws when the camera has no entry, so this relies on
		/// PauseRecordingCommandCanExecute having allowed it.
		/// </summary>
		private void PauseRecordingCommandExecute()
		{
			var camera = this.CurrentCamera;
			var recorder = this.activeVideoRecordings[camera];
			recorder.Pause();

			// While paused, normal system power settings come back. Resume re-requests
			// KeepWorkingSystemActive.
			this.monitorAndSystemStateService.RestoreWorkingSystemSettings();

			this.RaiseRecordingControlStateChanged();
			this.RecordingPause?.Invoke(this, new RecordingEventArgs(recorder.OutputFileName));
		}

		/// <summary>
		/// Pause is offered only for the current camera while its recording is running, not while
		/// it is paused.
		/// </summary>
		private bool PauseRecordingCommandCanExecute()
		{
			var camera = this.CurrentCamera;
			if (!this.IsPreviewActive)
			{
				return false;
			}

			if (camera == null)
			{
				return false;
			}

			if (!this.activeVideoRecordings.ContainsKey(camera))
			{
				return false;
			}

			return this.activeVideoRecordings[camera].State == VideoRecordingState.Recording;
		}

		/// <summary>
		/// Resolves a new settings view model on every call and binds it to the current camera
		/// before the dialog is shown.
		/// </summary>
		private async void OpenRecordingSettingsCommandExecute()
		{
			var message = ServiceLocator.Default.ResolveType<RecordingSettingsViewModel>();
			message.Camera = this.CurrentCamera;
			await this.uiVisualizerService.ShowDialogAsync(message);
		}

		/// <summary>
		/// Settings cannot be opened while the current camera has a recording, including a paused
		/// one.
		/// </summary>
		private bool OpenRecordingSettingsCommandCanExecute()
		{
			var camera = this.CurrentCamera;
			if (camera == null)
			{
				return false;
			}

			return !this.activeVideoRecordings.ContainsKey(camera);
		}

		/// <summary>
		/// Renders the raw frame through the camera's renderer, converts the result to a GDI+
		/// bitmap and keeps the original frame's timestamp.
		/// </summary>
		private Frame ToRecorderFrame(IFrame frame, IRenderer renderer)
		{
			var renderingFrame = new RenderingFrame(frame);

			BitmapSource rendered;

			renderer.Render(renderingFrame, out rendered);

			var recorderFrame = new Frame(ToBitmap(rendered), frame.TimeStamp);

			return recorderFrame;
		}

		#region IRecordingControlService Members
		private ICamera CurrentCamera
		{
			get
			{
				return this.cameraManager.CurrentCamera;
			}
		}

		private bool IsPreviewActive
		{
			get
			{
				return this.cameraControlService.IsPreviewActive;
			}
		}

		/// <summary>
		/// Raised both for a fresh start and for a resume from pause.
		/// </summary>
		public event EventHandler<RecordingEventArgs> RecordingStarted;
		public event EventHandler<RecordingEventArgs> RecordingCompleted;
		public event EventHandler<RecordingEventArgs> RecordingPause;
		#endregion
	}
}
