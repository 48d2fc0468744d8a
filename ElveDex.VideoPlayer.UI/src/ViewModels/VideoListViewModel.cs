/*
 * Keeps a dockable, newest-first list of video files from the configured video directory, and
 * drives the video player documents through it. The list is filled on initialization and then kept
 * current from three sources: document-content messages, finished recordings and deletions. Play,
 * pause, stop and info commands map a file path to a document URI through the video URI provider.
 * They then open or reuse the matching player document and address it by its ContentId.
 * Subscriptions made in the constructor keep SelectedVideo in step with whichever player document
 * is active, and the message and recording hooks are released on close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Catel.Data;
using Catel.IoC;
using Catel.Messaging;
using Catel.Services;
using Catel.MVVM;

using Microsoft.WindowsAPICodePack.Shell;

using ElveDex.Common;
using ElveDex.Common.Messages;
using ElveDex.Common.Services;
using ElveDex.Common.Services.FileSystem;
using ElveDex.Common.Services.Settings;
using ElveDex.Common.Services.Shell;
using ElveDex.Common.Services.UriResolution;
using ElveDex.Common.ViewModels;
using ElveDex.VideoPlayer.UI.Messages;
using ElveDex.VideoPlayer.UI.Models;
using ElveDex.VideoRecording;
using ElveDex.VideoRecording.Control;

namespace ElveDex.VideoPlayer.UI.ViewModels
{
    public class VideoListViewModel : DockableViewModelBase
    {
        /// <summary>
        /// Serves as this tool window's ContentId, so it is also the id passed back to the shell
        /// when a finished recording activates the window.
        /// </summary>
        public const string ModelId = "2C7E5520-7BE8-4F9B-8CE7-6712A0C6579C";

        /// <summary>
        /// The default factory gives each instance its own empty ObservableCollection; the setter
        /// is private, so callers and this class only mutate that one collection in place.
        /// </summary>
        public static readonly PropertyData VideoListProperty =
            RegisterProperty("VideoList", typeof(IList<VideoItemViewModel>), () => new ObservableCollection<VideoItemViewModel>(), null, true, true);

        public static readonly PropertyData SelectedVideoProperty =
            RegisterProperty("SelectedVideo", typeof(VideoItemViewModel));

        private Command<IList> deleteCommand;
        private readonly IFileService fileService;
        private readonly IFileSystemService fileSystemService;
        private readonly IMessageMediator messageMediator;
        private readonly IMessageService messageService;
        private Command<string> pauseVideoCommand;
        private Command<string> playVideoCommand;
        private Command raiseVideoCommandsCanExecuteCommand;
        private readonly IRecordingControlService recordingControlService;
        private readonly ISettingsService settingsService;
        private readonly IShellService shellService;
        private Command<string> showInfoCommand;
        private Command<string> stopVideoCommand;
        private readonly IUriProvider videoUriProvider;

        /// <summary>
        /// Dependencies are injected; the uri resolver is only used to obtain the video URI
        /// provider, which every command relies on for path-to-URI mapping.
        /// </summary>
        public VideoListViewModel(ILanguageService languageService, ISettingsService settingsService,
            IShellService shellService, IMessageMediator messageMediator, IMessageService messageService,
            IFileSystemService fileSystemService, IRecordingControlService recordingControlService, 
            IFileService fileService, IUriResolver uriResolver)
            : base(languageService)
        {
            this.settingsService = settingsService;
            this.shellService = shellService;
            this.messageMediator = messageMediator;
            this.messageService = messageService;
            this.fileSystemService = fileSystemService;
            this.fileService = fileService;
            this.recordingControlService = recordingControlService;

            ContentId = ModelId;

            InitializedAsync += OnVideoListViewModelInitialized;

            // Both observables feed the same handler, so the selection follows a player whether it
            // becomes the active document or is explicitly activated.
            shellService.GetActiveDocumentObservable(typeof(VideoPlayerViewModel)).Subscribe(OnActiveVideoPlayerChanged);
            shellService.GetDocumentActivatedObservable(typeof(VideoPlayerViewModel)).Subscribe(OnActiveVideoPlayerChanged);

            messageMediator.Register<DocumentContentChangedMessage>(this, OnDocumentContentChangedMessage);

            recordingControlService.RecordingCompleted += OnRecordingComplete;

            // Resolved once here; each command and handler goes through this provider, so the URI
            // built for a given path stays consistent between opening, querying and closing its
            // document.
            videoUriProvider = uriResolver.GetUriProviderByPerceivedType(PerceivedType.Video);
        }

        public VideoItemViewModel SelectedVideo
        {
            get { return GetValue<VideoItemViewModel>(SelectedVideoProperty); }
            set { SetValue(SelectedVideoProperty, value); }
        }

        public IList<VideoItemViewModel> VideoList
        {
            get { return GetValue<IList<VideoItemViewModel>>(VideoListProperty); }
            private set { SetValue(VideoListProperty, value); }
        }

        public ICommand PlayVideoCommand
        {
            get { return playVideoCommand ?? (playVideoCommand = new Command<string>(PlayVideo, CanPlayVideo)); }
        }

        public ICommand PauseVideoCommand
        {
            get { return pauseVideoCommand ?? (pauseVideoCommand = new Command<string>(PauseVideo, CanPauseVideo)); }
        }

        public ICommand StopVideoCommand
        {
            get { return stopVideoCommand ?? (stopVideoCommand = new Command<string>(StopVideo, CanStopVideo)); }
        }

        public Command RaiseVideoCommandsCanExecuteCommand
        {
            get { return raiseVideoCommandsCanExecuteCommand ?? (raiseVideoCommandsCanExecuteCommand = new Command(RaiseVideoCommandsCanExecute)); }
        }

        public ICommand DeleteCommand
        {
            get { return deleteCommand ?? (deleteCommand = new Command<IList>(Delete)); }
        }

        public ICommand ShowInfoCommand
        {
            get { return showInfoCommand ?? (showInfoCommand = new Command<string>(ShowInfo)); }
        }

        #region Методы

        /// <summary>
        /// Undoes the mediator registration and the RecordingCompleted handler, so a closed list no
        /// longer reacts to messages or inserts recordings.
        /// </summary>
        protected override Task OnClosedAsync(bool? result)
        {
            messageMediator.UnregisterRecipientAndIgnoreTags(this);
            recordingControlService.RecordingCompleted -= OnRecordingComplete;

            return base.OnClosedAsync(result);
        }

        private Task OnVideoListViewModelInitialized(object sender, EventArgs e)
        {
            ReloadVideoList();
            // Returns an already completed task; when the reload was posted to the dispatcher, the
            // list may still be empty at this point.
            return TaskEx.FromResult<object>(null);
        }

        private void ReloadVideoList()
        {
            // Changes to the bound collection must happen on the UI thread, so a call from another
            // thread re-posts itself asynchronously and returns at once.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(ReloadVideoList));
                return;
            }

            // Cleared first so a repeated reload replaces the contents rather than appending
            // duplicates.
            VideoList.Clear();

            string dir = DocumentHelper.GetAbsolutePath(settingsService.GetSetting<string>("VideoDirectoryPath"));
            var supportedExtensions = VideoUriProvider.SupportedFileExtensions.ToArray();
            var di = new DirectoryInfo(dir);
            // The extension match ignores case, so ".MP4" and ".mp4" compare equal; files are
            // ordered by last write time, newest first, which is also why later additions are
            // inserted at index 0.
            var fileInfos = di.EnumerateFiles()
                .Where(x => supportedExtensions.Contains(x.Extension, StringComparer.InvariantCultureIgnoreCase))
                .OrderByDescending(x => x.LastWriteTimeUtc);
            // These are the output files of cameras still recording. They are matched against
            // FullName with the array's default, case-sensitive string equality, and skipped
            // because they are still being written.
            var recordingFiles = recordingControlService.GetRecordedCameraList()
                .Where(x => x.Value.State == VideoRecordingState.Recording)
                .Select(x => x.Value.OutputFileName)
                .ToArray();
            foreach (FileInfo fileInfo in fileInfos)
            {
                if (recordingFiles.Any() && recordingFiles.Contains(fileInfo.FullName))
                {
                    continue;
                }

                VideoList.Add(new VideoItemViewModel(fileInfo.FullName));
            }
        }

        private void OnActiveVideoPlayerChanged(DockableViewModelBase model)
        {
            var player = model as VideoPlayerViewModel;
            if (player == null)
            {
                return;
            }

            // The match ignores case; if the player's path is not in the list, FirstOrDefault
            // yields null and the selection is cleared.
            SelectedVideo = VideoList.FirstOrDefault(x => StringComparer.InvariantCultureIgnoreCase.Equals(player.Path, x.Path));
        }

        [SuppressMessage("ReSharper", "RedundantAssignment")]
        private async void PlayVideo(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            // ShowDocument with true opens the document or reuses an existing one, and the await
            // makes sure the player has finished initializing before the Play message addressed to
            // its ContentId goes out.
            Uri videoUri = videoUriProvider.GenerateUri(path);
            DockableViewModelBase video = shellService.ShowDocument(videoUri, true);
            await video.NotifyInitialized.TaskCompleted;

            VideoPlayerActionMessage.SendWith(VideoPlayerAction.Play, video.ContentId);
        }

        /// <summary>
        /// Playing is allowed when no player document exists for the path or when the existing one
        /// is not playing; the comparison with true makes a null player count as "can play".
        /// </summary>
        private bool CanPlayVideo(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            Uri videoUri = videoUriProvider.GenerateUri(path);
            var video = shellService.GetDocumentViewModel(videoUri) as VideoPlayerViewModel;
            return video?.IsPlayingVideo != true;
        }

        [SuppressMessage("ReSharper", "RedundantAssignment")]
        private async void PauseVideo(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            Uri videoUri = videoUriProvider.GenerateUri(path);
            DockableViewModelBase video = shellService.ActivateExistingDocument(videoUri);
            if (video != null)
            {
                await video.NotifyInitialized.TaskCompleted;

                VideoPlayerActionMessage.SendWith(VideoPlayerAction.Pause, video.ContentId);
            }
        }

        /// <summary>
        /// Pause is offered only when a player for the path is open and currently playing; a
        /// missing player gives false.
        /// </summary>
        private bool CanPauseVideo(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            Uri videoUri = videoUriProvider.GenerateUri(path);
            var video = shellService.GetDocumentViewModel(videoUri) as VideoPlayerViewModel;
            return video?.IsPlayingVideo ?? false;
        }

        [SuppressMessage("ReSharper", "RedundantAssignment")]
        private async void StopVideo(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            Uri videoUri = videoUriProvider.GenerateUri(path);
            DockableViewModelBase video = shellService.ActivateExistingDocument(videoUri);
            if (video != null)
            {
                await video.NotifyInitialized.TaskCompleted;

                VideoPlayerActionMessage.SendWith(VideoPlayerAction.Stop, video.ContentId);
            }
        }

        /// <summary>
        /// Same condition as CanPauseVideo: an open, playing player is required.
        /// </summary>
        private bool CanStopVideo(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            Uri videoUri = videoUriProvider.GenerateUri(path);
            var video = shellService.GetDocumentViewModel(videoUri) as VideoPlayerViewModel;
            return video?.IsPlayingVideo ?? false;
        }

        /// <summary>
        /// The commands are created lazily, so only those a binding has already requested are told
        /// to re-query their CanExecute; the null-conditional calls skip the rest.
        /// </summary>
        private void RaiseVideoCommandsCanExecute()
        {
            playVideoCommand?.RaiseCanExecuteChanged();
            pauseVideoCommand?.RaiseCanExecuteChanged();
            stopVideoCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Adds the player's file at the top only when no listed item has the same path, compared
        /// ignoring case, so repeated messages for one file do not duplicate it.
        /// </summary>
        private void OnDocumentContentChangedMessage(DocumentContentChangedMessage message)
        {
            var playerViewModel = message?.Data as VideoPlayerViewModel;
            if (playerViewModel != null && VideoList.All(x => !StringComparer.InvariantCultureIgnoreCase.Equals(x.Path, playerViewModel.Path)))
            {
                VideoList.Insert(0, new VideoItemViewModel(playerViewModel.Path));
            }
        }

        [SuppressMessage("ReSharper", "RedundantAssignment")]
        private async void Delete(IList e)
        {
            if (e == null)
            {
                return;
            }

            List<VideoItemViewModel> list = e.OfType<VideoItemViewModel>().ToList();
            if (!list.Any())
            {
                return;
            }

            // The singular or plural resource keys are chosen by count, and the count is formatted
            // into the message; for example 3 items use the "Files" texts with 3 inserted.
            MessageResult mbResult = await messageService.ShowAsync(string.Format(LanguageService.GetString<VideoListViewModel>(list.Count == 1 ? "DeleteFileMessageBoxMessage" : "DeleteFilesMessageBoxMessage"), list.Count),
                                                                  LanguageService.GetString<VideoListViewModel>(list.Count == 1 ? "DeleteFileMessageBoxCaption" : "DeleteFilesMessageBoxCaption"),
                                                                  MessageButton.YesNo, MessageImage.Question);
            if (mbResult == MessageResult.Yes)
            {
                // Files are deleted one at a time. A failure shows its error and the loop moves
                // on, and a player document is closed only for a file that was actually deleted.
                foreach (VideoItemViewModel item in list)
                {
                    if (item?.Path == null)
                    {
                        continue;
                    }

                    bool deleted = await TryDeleteFile(item);

                    if (deleted)
                    {
                        Uri uri = videoUriProvider.GenerateUri(item.Path);
                        shellService.CloseDocument(uri);
                    }
                }
            }
        }

        [SuppressMessage("ReSharper", "RedundantAssignment")]
        private async Task<bool> TryDeleteFile(VideoItemViewModel item)
        {
            bool deleted;
            try
            {
                await fileSystemService.DeleteAsync(item.Path);
                VideoList.Remove(item);
                deleted = true;
            }
            catch (Exception ex)
            {
                await messageService.ShowErrorAsync(ex);
                deleted = false;
            }

            return deleted;
        }

        /// <summary>
        /// Sends an info request typed to VideoPlayerViewModel with the file's URI rather than
        /// opening a document itself.
        /// </summary>
        private void ShowInfo(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            Uri videoUri = videoUriProvider.GenerateUri(path);
            ShowInfoMessage.SendWith<VideoPlayerViewModel>(videoUri);
        }

        private void OnRecordingComplete(object sender, RecordingEventArgs e)
        {
            // Ignores recordings whose output file is missing, and does nothing once the
            // dispatcher is shutting down.
            if (File.Exists(e.FileName) && !Application.Current.Dispatcher.HasShutdownStarted)
            {
                // Brings this list into view, puts the new recording at the top to match the
                // newest-first order, and opens it in a player document.
                shellService.ActivateToolWindow(ContentId);
                var videoItemViewModel = new VideoItemViewModel(e.FileName);
                VideoList.Insert(0, videoItemViewModel);
                shellService.ShowDocument(videoUriProvider.GenerateUri(e.FileName), true);
            }
        }

        #endregion
    }
}
