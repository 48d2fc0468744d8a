using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shell;
using Catel;
using Catel.Data;
using Catel.Messaging;
using Catel.Services;
using MediaToolkit;
using ElveDex.Common;
using ElveDex.Common.Behaviors;
using ElveDex.Common.Commands;
using ElveDex.Common.Constants;
using ElveDex.Common.Extensions;
using ElveDex.Common.Messages;
using ElveDex.Common.Models;
using ElveDex.Common.Services.FileSystem;
using ElveDex.Common.Services.Settings;
using ElveDex.Common.Services.Shell;
using ElveDex.Common.Services.UriResolution;
using ElveDex.Common.ViewModels;
using ElveDex.VideoPlayer.UI.Messages;
using ElveDex.VideoPlayer.UI.Models;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using IShellService = ElveDex.Common.Services.Shell.IShellService;
using System.Threading.Tasks;
using Catel.MVVM;
using ElveDex.Camera;
using ElveDex.Common.Services;
using ElveDex.Imaging;
using ElveDex.Imaging.Models;
using Microsoft.Runtime.CompilerServices;

#pragma warning disable 1998

namespace ElveDex.VideoPlayer.UI.ViewModels
{
    /// <summary>
    /// A document pane that plays one video file. It also shares its zoom and full screen commands
    /// while active and turns captured frames into image documents.
    /// </summary>
    public class VideoPlayerViewModel : DockableViewModelBase, IMediaElementManager
    {
        #region Constant and Static Fields

        /// <summary>
        /// Register the VideoFile property so it is known in the class.
        /// </summary>
        public static readonly PropertyData VideoFileProperty = RegisterProperty("VideoFile", typeof(Uri));

        /// <summary>
        /// Register the Scale property so it is known in the class.
        /// </summary>
        public static readonly PropertyData ScaleProperty = RegisterProperty("Scale", typeof(double), 1.0d);

        /// <summary>
        /// Register the FullScreenCommand property so it is known in the class.
        /// </summary>
        public static readonly PropertyData FullScreenCommandProperty = RegisterProperty("FullScreenCommand",
            typeof (ToggleCommand));

        /// <summary>
        /// Register the CurrentPosition property so it is known in the class.
        /// </summary>
        public static readonly PropertyData CurrentPositionProperty = RegisterProperty("CurrentPosition", typeof (TimeSpan));

        /// <summary>
        /// Register the TimelinePosition property so it is known in the class.
        /// </summary>
        public static readonly PropertyData TimelinePositionProperty = RegisterProperty("TimelinePosition", 
            typeof (double), 0d, OnTimelinePositionChanged);

       /// <summary>
        /// Register the DeltaFrame property so it is known in the class.
        /// </summary>
        public static readonly PropertyData DeltaFrameProperty = RegisterProperty("DeltaFrame", typeof(double), 40d);

        /// <summary>
        /// Register the IsPlayingVideo property so it is known in the class.
        /// </summary>
        public static readonly PropertyData IsPlayingVideoProperty = RegisterProperty("IsPlayingVideo",
            typeof (bool), false, OnIsPlayingVideoChanged);

        /// <summary>
        /// Register the VideoDuration property so it is known in the class.
        /// </summary>
        public static readonly PropertyData VideoDurationProperty = RegisterProperty("VideoDuration", typeof (TimeSpan));

        /// <summary>
        /// Register the Frame property so it is known in the class.
        /// </summary>
        public static readonly PropertyData FrameProperty = RegisterProperty("Frame", typeof(BitmapSource), null ,OnFrameChanged);

        /// <summary>
        /// Register the PlayCommand property so it is known in the class.
        /// </summary>
        public static readonly PropertyData PlayCommandProperty = RegisterProperty("PlayCommand", typeof (TunnelCommand), () => new TunnelCommand());

        /// <summary>
        /// Register the StopCommand property so it is known in the class.
        /// </summary>
        public static readonly PropertyData StopCommandProperty = RegisterProperty("StopCommand", typeof (TunnelCommand), () => new TunnelCommand());

        /// <summary>
        /// Register the PauseCommand property so it is known in the class.
        /// </summary>
        public static readonly PropertyData PauseCommandProperty = RegisterProperty("PauseCommand", typeof (TunnelCommand), () => new TunnelCommand());

        /// <summary>
        /// Register the GetFrameCommand property so it is known in the class.
        /// </summary>
        public static readonly PropertyData GetFrameCommandProperty = RegisterProperty("GetFrameCommand", typeof (TunnelCommand), () => new TunnelCommand());

        /// <summary>
        /// Register the ZoomInCommand property so it is known in the class.
        /// </summary>
        public static readonly PropertyData ZoomInCommandProperty = RegisterProperty("ZoomInCommand", typeof (ICatelCommand), null, OnZoomInCommandChanged);

        /// <summary>
        /// Register the ZoomOutCommand property so it is known in the class.
        /// </summary>
        public static readonly PropertyData ZoomOutCommandProperty = RegisterProperty("ZoomOutCommand", typeof(ICatelCommand), null, OnZoomOutCommandChanged);

        /// <summary>
        /// Register the OriginalSizeCommand property so it is known in the class.
        /// </summary>
        public static readonly PropertyData OriginalSizeCommandProperty = RegisterProperty("OriginalSizeCommand", typeof(ICatelCommand), null, OnOriginalSizeCommandChanged);

        /// <summary>
        /// Register the FitToViewCommand property so it is known in the class.
        /// </summary>
        public static readonly PropertyData FitToViewCommandProperty = RegisterProperty("FitToViewCommand", typeof(ICatelCommand), null, OnFitToViewCommandChanged);


        #endregion

        #region Fields
        private readonly string path;
        private readonly IMessageMediator messageMediator;
        private readonly IMonitorAndSystemStateService monitorAndSystemStateService;
        private readonly IFileService fileService;
        private readonly IUriProvider videoUriProvider;
        private readonly ISettingsService settingsService;
        private readonly IImageService imageService;
        private readonly IUriResolver uriResolver;
        private readonly IShellService shellService;
        private readonly ISharedCommandService sharedCommandService;
        private Command snapshotCommand;

        #endregion

        public double DeltaFrame
        {
            get { return GetValue<double>(DeltaFrameProperty); }

            set { SetValue(DeltaFrameProperty, value); }
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public double TimelinePosition
        {
            get { return GetValue<double>(TimelinePositionProperty); }
            set { SetValue(TimelinePositionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public TimeSpan CurrentPosition
        {
            get { return GetValue<TimeSpan>(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public bool IsPlayingVideo
        {
            get { return GetValue<bool>(IsPlayingVideoProperty); }
            set { SetValue(IsPlayingVideoProperty, value); }
        }

        /// <summary>
        /// Gets or sets the VideoFile value.
        /// </summary>
        public Uri VideoFile
        {
            get { return GetValue<Uri>(VideoFileProperty); }
            set { SetValue(VideoFileProperty, value); }
        }

        public double Scale
        {
            get { return GetValue<double>(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the VideoDuration value.
        /// </summary>
        public TimeSpan VideoDuration
        {
            get { return GetValue<TimeSpan>(VideoDurationProperty); }
            set { SetValue(VideoDurationProperty, value); }
        }

        public BitmapSource Frame
        {
            get { return GetValue<BitmapSource>(FrameProperty); }
            set { SetValue(FrameProperty, value); }
        }

        /// <summary>
        /// Gets or sets the FullScreenCommand value.
        /// </summary>
        public ToggleCommand FullScreenCommand
        {
            get { return GetValue<ToggleCommand>(FullScreenCommandProperty); }
            set { SetValue(FullScreenCommandProperty, value); }
        }

        public Command SnapshotCommand
        {
            // The command is created lazily on first use and the same instance is reused after
            // that.
            get { return snapshotCommand ?? (snapshotCommand = new Command(SnapshotCommandExecute)); }
        }

        public ICommand PlayCommand
        {
            get { return GetValue<ICommand>(PlayCommandProperty); }
        }

        public ICommand StopCommand
        {
            get { return GetValue<ICommand>(StopCommandProperty); }
        }

        public ICommand PauseCommand
        {
            get { return GetValue<ICommand>(PauseCommandProperty); }
        }

        public ICommand GetFrameCommand
        {
            get { return GetValue<ICommand>(GetFrameCommandProperty); }
        }

        public ICatelCommand ZoomInCommand
        {
            get { return (ICatelCommand)GetValue(ZoomInCommandProperty); }

            set { SetValue(ZoomInCommandProperty, value); }
        }

        public ICatelCommand ZoomOutCommand
        {
            get { return (ICatelCommand)GetValue(ZoomOutCommandProperty); }

            set { SetValue(ZoomOutCommandProperty, value); }
        }

        public ICatelCommand OriginalSizeCommand
        {
            get { return (ICatelCommand)GetValue(OriginalSizeCommandProperty); }

            set { SetValue(OriginalSizeCommandProperty, value); }
        }

        public ICatelCommand FitToViewCommand
        {
            get { return (ICatelCommand)GetValue(FitToViewCommandProperty); }

            set { SetValue(FitToViewCommandProperty, value); }
        }

        /// <summary>
        /// The full file path given to the constructor. It never changes after construction.
        /// </summary>
        public string Path
        {
            get { return path; }
        }

        public VideoPlayerViewModel(string path, ILanguageService languageService,
            IMessageMediator messageMediator,
            IMonitorAndSystemStateService monitorAndSystemStateService,
            IFileService fileService,
            IUriResolver uriResolver,
            ISettingsService settingsService,
            IImageService imageService,
            IShellService shellService,
            ISharedCommandService sharedCommandService) : base(languageService)
        {
            this.path = path;
            this.messageMediator = messageMediator;
            this.monitorAndSystemStateService = monitorAndSystemStateService;
            this.fileService = fileService;
            this.settingsService = settingsService;
            this.imageService = imageService;
            this.uriResolver = uriResolver;
            this.shellService = shellService;
            this.sharedCommandService = sharedCommandService;

            // The video provider is fetched before the null check on path. It is needed to build
            // the ContentId, which also serves as the message tag.
            videoUriProvider = uriResolver.GetUriProviderByPerceivedType(PerceivedType.Video);

            // The null check comes before any use of path. GenerateUri, new Uri and the fps lookup
            // all depend on it.
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            var virtualChildPath = videoUriProvider.GenerateUri(path);

            ContentId = virtualChildPath.ToString();
            Title = System.IO.Path.GetFileName(path);
            VideoFile = new Uri(path);
            FullScreenCommand = new ToggleCommand(FullScreen);

            var fps = GetFpsFromVideo(path);

            // Both fps lookups return 0 when the rate cannot be read, so a rate of 0.1 or less
            // counts as unknown. This check also keeps the division from producing infinity or a
            // huge step.
            if (Math.Abs(fps) > 0.1)
            {
                // Frame step in milliseconds from frames per second. For example, 25 fps gives
                // 1000 / 25 = 40 ms and 29.97 fps gives about 33.37 ms. The default of 40
                // therefore matches 25 fps and stays in place whenever no rate is found.
                DeltaFrame = 1000.0 / fps;
            }

            AddToRecent(path);

            // The registration uses ContentId as its tag, so Play, Pause and Stop messages reach
            // only the player for this file when several videos are open.
            messageMediator.Register<VideoPlayerActionMessage>(this, OnVideoPlayerActionMessage, ContentId);
        }

        /// <summary>
        /// Send the content changed message only after base initialization, so listeners see a pane
        /// that is fully set up.
        /// </summary>
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            DocumentContentChangedMessage.SendWith(this);
        }

        /// <summary>
        /// Register the zoom and full screen commands as the shared ones while this pane is active,
        /// so global toolbar buttons and shortcuts drive this pane.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();

            sharedCommandService.RegisterCommand(CommandKeys.ZoomInCommand, ZoomInCommand);
            sharedCommandService.RegisterCommand(CommandKeys.ZoomOutCommand, ZoomOutCommand);
            sharedCommandService.RegisterCommand(CommandKeys.OriginalSizeCommand, OriginalSizeCommand);
            sharedCommandService.RegisterCommand(CommandKeys.FitToViewCommand, FitToViewCommand);
            sharedCommandService.RegisterCommand(CommandKeys.FullScreenCommand, FullScreenCommand);
        }

        /// <summary>
        /// Clear the shared registrations when the pane loses focus, so shared buttons do not act
        /// on a pane that is not active. This runs before the base call, which mirrors OnActivated.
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
        /// Files that no longer exist are skipped, so neither the jump list nor the recent list
        /// gets a dead entry. The video is listed under RecentType.Image.
        /// </summary>
        private void AddToRecent(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }

            JumpList.AddToRecentCategory(path);

            var fileModel = new FileModel
            {
                Path = path,
                Name = System.IO.Path.GetFileName(path),
                Pin = false,
                RecentType = RecentType.Image
            };

            fileService.UpdateRecentImagesList(fileModel);
        }

        private void OnVideoPlayerActionMessage(VideoPlayerActionMessage message)
        {
            switch (message.Data)
            {
                case VideoPlayerAction.Play:
                    {
                        // Each action runs only if the command exists and can execute now. A
                        // message that arrives before the view has set up its tunnel commands, or
                        // in the wrong state, is ignored instead of throwing.
                        if (PlayCommand?.CanExecute(null) ?? false)
                        {
                            PlayCommand.Execute(null);
                        }
                    }
                    break;

                case VideoPlayerAction.Pause:
                    {
                        if (PauseCommand?.CanExecute(null) ?? false)
                        {
                            PauseCommand.Execute(null);
                        }
                    }
                    break;

                case VideoPlayerAction.Stop:
                    {
                        if (StopCommand?.CanExecute(null) ?? false)
                        {
                            StopCommand.Execute(null);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Playing a video changes nothing that needs saving, so saving always reports success.
        /// </summary>
        protected override Task<bool> SaveAsync()
        {
            return TaskEx.FromResult(true);
        }

        /// <summary>
        /// Unregister from every message tag and release the monitor state service when the pane
        /// closes, so no messages reach a closed pane and the display settings stay in this pane's
        /// hands no longer.
        /// </summary>
        protected override Task OnClosedAsync(bool? result)
        {
            messageMediator.UnregisterRecipientAndIgnoreTags(this);
            monitorAndSystemStateService.Dispose();

            return base.OnClosedAsync(result);
        }

        /// <summary>
        /// The command has already flipped Toggled when this runs, so true means full screen is
        /// being entered.
        /// </summary>
        private void FullScreen()
        {
            if (FullScreenCommand.Toggled)
            {
                FullScreenMessage.SendWith(this);
            }
            else
            {
                ExitFullScreenMessage.SendWith(this);
            }
        }

        /// <summary>
        /// The snapshot goes through the view's frame command. The view then sets Frame, which
        /// triggers OnFrameChanged to save and open the image.
        /// </summary>
        private void SnapshotCommandExecute()
        {
            GetFrameCommand.Execute(null);
        }

        #region Video Metadata Methods
        private double GetFpsFromVideo(string path)
        {
            // If the OS is XP or below then get the Fps avoiding the PropertySystem API.
            if (Environment.OSVersion.Version.Major < 6)
            {
                // We are using the old system
                return GetFpsWinXP(path);
            }

            return GetFps(path);
        }

        private double GetFps(string path)
        {
            // Return 0 instead of throwing for a missing file. The caller treats 0 as an unknown
            // rate and keeps the default step.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return 0; // Indicates not found. Cannot throw exception as we do not know if this is called by the user or internally by the system as it would cause CA1065.
            }

            try
            {
                // The collection is enumerated and matched on the canonical name instead of asking
                // for the property directly, so a file without a frame rate ends in "not found"
                // rather than an exception.
                using (var properties = new ShellPropertyCollection(path))
                {
                    // See if we can find the FrameRate property
                    foreach (var property in properties)
                    {
                        // Only continue if we have found the FrameRate property
                        if (!string.Equals(property.CanonicalName, "System.Video.FrameRate", StringComparison.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }

                        var valueObject = property.ValueAsObject;
                        // A property that is present but has no value is treated the same as an
                        // unknown rate.
                        if (valueObject == null)
                        {
                            return 0;
                        }

                        // Return the video frame rate from the property:
                        // "A UInt32 that specifies the frame rate of the video in this item (1000 * Frames/Second)"
                        return Convert.ToUInt32(valueObject) / 1000.0;

                    }
                }
            }
            catch (FormatException)
            {
                return 0;
            }
            catch (InvalidCastException)
            {
                // Convert.ToUInt32 throws InvalidCastException or FormatException for a value it
                // cannot convert. Any other failure also ends in 0 through the general catch
                // below.
                return 0;
            }
            catch (Exception)
            {
                // For the sake of simplicity, and because this function returns nothing if unsuccessful, we will catch any exception
                return 0;
            }

            // The file has no frame rate property.
            return 0; // Not found
        }

        private double GetFpsWinXP(string filePath)
        {       
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return 0; // Indicates not found. Cannot throw exception as we do not know if this is called by the user or internally by the system as it would cause CA1065.
            }

            try
            {
                var mediaFile = new MediaToolkit.Model.MediaFile { Filename = filePath };
                using (var engine = new Engine())
                {
                    engine.GetMetadata(mediaFile);
                }

                // The rate is read after the engine is disposed. GetMetadata has already filled
                // mediaFile.Metadata by then.
                return mediaFile.Metadata.VideoData.Fps;
            }
            catch (Exception ex)
            {
                // The error is shown through BeginInvoke so that the message box is queued on the
                // UI thread and this method returns 0 without waiting for the user.
                Application.Current.Dispatcher.BeginInvoke((Func<MessageBoxResult>)(() => (MessageBox.Show(ex.Message))));
                return 0; // Indicates not found.
            }
        }
        #endregion

        /// <summary>
        /// Method to invoke when the IsPlaying property changes.
        /// </summary>
        /// <param name="e">The <see cref="Catel.Data.AdvancedPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnIsPlayingVideoChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            var viewModel = (VideoPlayerViewModel)sender;

            viewModel.OnIsPlayingVideoChanged(e);
        }

        /// <summary>
        /// Method to invoke when the IsPlaying property changes.
        /// </summary>
        /// <param name="e">The <see cref="Catel.Data.AdvancedPropertyChangedEventArgs" /> instance containing the event data.</param>
        private void OnIsPlayingVideoChanged(AdvancedPropertyChangedEventArgs e)
        {
            // While playing, the monitor is kept awake. On pause or stop, the saved power settings
            // are restored.
            if ((bool)e.NewValue)
            {
                monitorAndSystemStateService.KeepMonitorActive();
            }
            else
            {
                monitorAndSystemStateService.RestoreMonitorSettings();
            }
        }

        /// <summary>
        /// Method to invoke when the TimelinePosition property changes.
        /// </summary>
        /// <param name="e">The <see cref="Catel.Data.AdvancedPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnTimelinePositionChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            var viewModel = (VideoPlayerViewModel)sender;

            viewModel.OnTimelinePositionChanged(e);
        }

        /// <summary>
        /// Method to invoke when the TimelinePosition property changes.
        /// </summary>
        /// <param name="args">The <see cref="Catel.Data.AdvancedPropertyChangedEventArgs" /> instance containing the event data.</param>
        private void OnTimelinePositionChanged(AdvancedPropertyChangedEventArgs args)
        {
            // TimelinePosition is read as milliseconds. Convert.ToInt32 rounds the double to the
            // nearest integer, so 1234.6 gives 00:00:01.235. Values outside the Int32 range throw
            // OverflowException.
            CurrentPosition = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(args.NewValue));
        }

        /// <summary>
        /// Method to invoke when the Frame property changes.
        /// </summary>
        /// <param name="e">The <see cref="Catel.Data.AdvancedPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnFrameChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            var viewModel = (VideoPlayerViewModel)sender;

            viewModel.OnFrameChanged(e);
        }

        /// <summary>
        /// Method to invoke when the Frame property changes.
        /// </summary>
        /// <param name="e">The <see cref="Catel.Data.AdvancedPropertyChangedEventArgs" /> instance containing the event data.
        /// </param>
        private void OnFrameChanged(AdvancedPropertyChangedEventArgs e)
        {
            // Setting Frame is what takes a snapshot. Each non-null value writes a new image file
            // and opens it as a document. Setting the same frame again raises no change, and null
            // only clears the value.
            if (Frame != null)
            {
                var snapshotFile = GetSnapshotFileName();

                MakeSnapshot(Frame, snapshotFile);
            }
        }
        
        /// <summary>
        /// This is async void, so callers do not wait for it. UpdateRecentImagesListAndShowDocument
        /// runs only after the write has finished. Errors from the write are shown to the user.
        /// </summary>
        private async void MakeSnapshot(BitmapSource bitmap, string snapshotFile)
        {
            // One timestamp is used for both Created and LastModified so that a new snapshot shows
            // no edits.
            var started = DateTime.Now;
            var author = await UserHelper.GetUserDisplayNameAsync();
            var imageModel = new ImageModel
            {
                ImageLayer = new WriteableBitmap(bitmap),
                Resolution = 96d,
                Created = started,
                Creator = author,
                LastModified = started,
                LastModifiedBy = author
            };

            var options = GetOptions();

            try
            {
                await imageService.WriteImageAsync(imageModel, snapshotFile, null, options);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            UpdateRecentImagesListAndShowDocument(snapshotFile);
        }

        private IDictionary<string, object> GetOptions()
        {
            // NoLinkedMetadata is set so the snapshot document carries its own metadata. It is
            // saved as revision 1 with normal package compression.
            var options = new Dictionary<string, object>
            {
                {"NoLinkedMetadata", true}
            };

            options["Mvisx.Compression"] = CompressionOption.Normal;
            options["Revision"] = 1;

            return options;
        }

        private string GetSnapshotFileName()
        {
            var extension = ".mvisx";
            // The target folder comes from the ImageDirectoryPath setting on every call, so
            // changing the setting affects the next snapshot without a restart.
            var root = DocumentHelper.GetAbsolutePath(settingsService.GetSetting<string>("ImageDirectoryPath"));
            var snapshotNameTemplate = "{Prefix}_{DateTime:yyyyMMddHHmmss}";
            var name = System.IO.Path.GetFileNameWithoutExtension(this.Title);
            // The template gets the video title without its extension as the prefix and a
            // timestamp with one-second resolution. Dots are removed so that ChangeExtension below
            // does not cut off part of a name such as "clip.v2". Two snapshots taken in the same
            // second get the same path.
            var snapshotName = snapshotNameTemplate.GetSnapshotName(name, 0).Replace(".", "");
            var fileName = System.IO.Path.ChangeExtension(snapshotName, extension);
            var snapshotPath = System.IO.Path.Combine(root, fileName);

            return snapshotPath;
        }

        private void UpdateRecentImagesListAndShowDocument(string snapshotFile)
        {
            var file = new FileModel
            {
                Name = System.IO.Path.GetFileName(snapshotFile),
                Path = snapshotFile,
                Pin = false,
                RecentType = RecentType.Image
            };

            fileService.UpdateRecentImagesList(file, true);

            var uriProvider = uriResolver.GetUriProviderByPerceivedType(PerceivedType.Image);
            var parameters = new Dictionary<string, object>
            {
                {"scale", Scale}
            };

            // The player's current Scale goes into the image URI, so the snapshot opens at the
            // zoom level used while watching.
            var uri = uriProvider.GenerateUri(snapshotFile, parameters);

            shellService.ShowDocument(uri);
        }

        /// <summary>
        /// The zoom commands are set later by the view, possibly while the pane is already active.
        /// Each change re-registers the new command so the shared slot does not keep the old one.
        /// This also registers if the pane is inactive.
        /// </summary>
        private static void OnZoomOutCommandChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            var viewModel = (VideoPlayerViewModel) sender;

            viewModel.OnZoomOutCommandChanged(e);
        }

        private void OnZoomOutCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.ZoomOutCommand, ZoomOutCommand);
        }

        private static void OnZoomInCommandChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            var viewModel = (VideoPlayerViewModel) sender;

            viewModel.OnZoomInCommandChanged(e);
        }

        private void OnZoomInCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.ZoomInCommand, ZoomInCommand);
        }

        private static void OnOriginalSizeCommandChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            var viewModel = (VideoPlayerViewModel) sender;

            viewModel.OnOriginalSizeCommandChanged(e);
        }

        private void OnOriginalSizeCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.OriginalSizeCommand, OriginalSizeCommand);
        }

        private static void OnFitToViewCommandChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            var viewModel = (VideoPlayerViewModel) sender;

            viewModel.OnFitToViewCommandChanged(e);
        }

        private void OnFitToViewCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.FitToViewCommand, FitToViewCommand);

        }
    }
}
