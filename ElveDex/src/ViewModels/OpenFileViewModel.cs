/*
 * Backs the backstage page for opening images. It exposes the file service's recent images and
 * recent folders, and splits each list into pinned and unpinned filtered views. The user can open
 * a recent image, browse from a recent folder, or browse for new files. Every open goes through
 * OpenDocument, which builds a file URI and hands it to the shell service. Browsing first adds
 * unseen paths and their folders to the recent lists. Two dirty flags record which list changed,
 * and SaveRecent writes only those lists to settings: after an open, after a browse, and when the
 * view closes.
 */
using Catel.Data;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM;
using ElveDex.Common.Models;
using Catel.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace ElveDex.ViewModels
{
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Threading;
    using ElveDex.Common.Services;
    using ElveDex.Common.Services.FileSystem;
    using ElveDex.Common.Services.Ribbon;
    using ElveDex.Common.Services.Settings;
    using ElveDex.Common.Services.Shell;

    /// <summary>
    /// Openfile view model.
    /// </summary>
    public class OpenFileViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Also used by UpdateRecentItems and OnOpenFile to add or update entries in the shared
        /// recent lists.
        /// </summary>
        private readonly IFileService fileService;
        /// <summary>
        /// True once RecentFolders has gained an entry, been updated, or been re-filtered by a pin
        /// change; SaveRecent persists that list and resets the flag.
        /// </summary>
        private bool isFoldersChanged = false;
        /// <summary>
        /// Same as isFoldersChanged, but for RecentImages and the "RecentImages" setting.
        /// </summary>
        private bool isImagesChanged = false;
        #endregion
        #region Constructors




        /// <summary>
        /// Initializes a new instance of the <see cref="OpenFileViewModel"/> class.
        /// </summary>
        /// <param name="settingsService">The setting service.</param>
        /// <param name="openFileService">The open file service.</param>
        /// <param name="shellService">The shell service.</param>
        /// <param name="fileService">The file service.</param>
        /// <param name="openFileDialogProvider">The open file dialog provider.</param>
        /// <param name="ribbonService">The ribbon service.</param>
        /// <param name="messageService">The message service.</param>
        /// <param name="languageService">The language service.</param>
        public OpenFileViewModel(ISettingsService settingsService, IOpenFileService openFileService,
            IShellService shellService, IFileService fileService, IOpenFileDialogProvider openFileDialogProvider,
            IRibbonService ribbonService, IMessageService messageService, ILanguageService languageService)
        {
            this.settingsService = settingsService;
            this.openFileService = openFileService;
            this.shellService = shellService;
            this.fileService = fileService;
            this.ribbonService = ribbonService;
            this.messageService = messageService;
            this.languageService = languageService;
            // The filter is set only when the open file service also implements IFileSupport;
            // otherwise the dialog keeps its own filter.
            var openFileServiceFile = openFileService as IFileSupport;
            if (openFileServiceFile != null)
            {
                openFileServiceFile.Filter = openFileDialogProvider.GetFilter();
            }

            // Multi-select lets FileNames hold several paths after DetermineFile, and
            // UpdateRecentItems opens each one in turn.
            openFileService.IsMultiSelect = true;
            this.RecentImagesOpen = new Command(this.OnRecentImagesOpen);
            this.LocalFilesOpen = new Command(this.OnLocalFilesOpen);
            this.Browse = new Command(this.OnBrowse);
            this.OpenFile = new Command<FileModel>(this.OnOpenFile);
            this.RefreshRecent = new Command<FileModel>(this.OnRefreshRecent);
            // These are the file service's own collection instances, so entries it adds show up in
            // the views built on them below.
            this.RecentImages = fileService.RecentImages;
            this.RecentFolders = fileService.RecentFolders;
            // Both views wrap the same collection and split it by FileModel.Pin. A WPF collection
            // view does not re-filter when an item's property changes, so OnRefreshRecent calls
            // Refresh after a pin toggle.
            this.pinnedRecentImages = new ListCollectionView(this.RecentImages) { Filter = PinnedFileFilter };
            this.unPinnedRecentImages = new ListCollectionView(this.RecentImages) { Filter = UnPinnedFileFilter };
            // The separator shows only when both groups have items; for example, 2 pinned and 0
            // unpinned images gives false.
            this.IsPinnedImageSeparatorVisible = !this.PinnedRecentImages.IsEmpty && !this.UnPinnedRecentImages.IsEmpty;

            // Folders get the same pinned/unpinned split and separator rule as images.
            this.PinnedRecentFolders = new ListCollectionView(this.RecentFolders) { Filter = PinnedFileFilter };
            this.UnPinnedRecentFolders = new ListCollectionView(this.RecentFolders) { Filter = UnPinnedFileFilter };
            this.IsPinnedFolderSeparatorVisible = !this.PinnedRecentFolders.IsEmpty &&
                                                  !this.UnPinnedRecentFolders.IsEmpty;
        }
        #endregion


        #region Commands
        /// <summary>
        /// Gets the RecentImagesOpen command.
        /// </summary>
        public Command RecentImagesOpen { get; set; }

        /// <summary>
        /// Gets the LocalFilesOpen command.
        /// </summary>
        public Command LocalFilesOpen { get; set; }

        /// <summary>
        /// Gets the Browse command.
        /// </summary>
        public Command Browse { get; set; }

        /// <summary>
        /// Gets the RefreshRecent command.
        /// </summary>
        public Command<FileModel> RefreshRecent { get; set; }

        /// <summary>
        /// Gets the OpenFile command.
        /// </summary>
        public Command<FileModel> OpenFile { get; set; }
        #endregion

        #region Properties


        /// <summary>
        /// Register the IsPinnedImageSeparatorVisible property so it is known in the class.
        /// </summary>
        public static readonly PropertyData IsPinnedImageSeparatorVisibleProperty =
            RegisterProperty(nameof(IsPinnedImageSeparatorVisible), typeof(bool));

        /// <summary>
        /// Register the IsPinnedFolderSeparatorVisible property so it is known in the class.
        /// </summary>
        public static readonly PropertyData IsPinnedFolderSeparatorVisibleProperty =
            RegisterProperty(nameof(IsPinnedFolderSeparatorVisible), typeof(bool));

        /// <summary>
        /// Register the PinnedRecentFolders property so it is known in the class.
        /// </summary>
        public static readonly PropertyData PinnedRecentFoldersProperty =
            RegisterProperty(nameof(PinnedRecentFolders), typeof(ICollectionView));

        /// <summary>
        /// Register the UnPinnedRecentFolders property so it is known in the class.
        /// </summary>
        public static readonly PropertyData UnPinnedRecentFoldersProperty =
            RegisterProperty(nameof(UnPinnedRecentFolders), typeof(ICollectionView));

        /// <summary>
        /// Gets or sets the value of the IsPinnedImageSeparatorVisible property. This is a dependency property.
        /// </summary>
        public bool IsPinnedImageSeparatorVisible
        {
            get { return GetValue<bool>(IsPinnedImageSeparatorVisibleProperty); }
            set { SetValue(IsPinnedImageSeparatorVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the IsPinnedFolderSeparatorVisible property. This is a dependency property.
        /// </summary>
        public bool IsPinnedFolderSeparatorVisible
        {
            get { return GetValue<bool>(IsPinnedFolderSeparatorVisibleProperty); }
            set { SetValue(IsPinnedFolderSeparatorVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the PinnedRecentFolders property. This is a dependency property.
        /// </summary>
        public ICollectionView PinnedRecentFolders
        {
            get { return GetValue<ICollectionView>(PinnedRecentFoldersProperty); }
            set { SetValue(PinnedRecentFoldersProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the UnPinnedRecentFolders property. This is a dependency property.
        /// </summary>
        public ICollectionView UnPinnedRecentFolders
        {
            get { return GetValue<ICollectionView>(UnPinnedRecentFoldersProperty); }
            set { SetValue(UnPinnedRecentFoldersProperty, value); }
        }

        /// <summary>
        /// Yields File and then Folder, the two choices offered for SelectedRecentType.
        /// </summary>
        public IEnumerable<RecentType> RecentTypes
        {
            get
            {
                yield return RecentType.File;
                yield return RecentType.Folder;
            }
        }

        /// <summary>
        /// The page starts on the recent images list.
        /// </summary>
        private RecentType selectedRecentType = RecentType.File;

        /// <summary>
        /// Switching back to File also raises a change for RecentImages so bindings re-read
        /// it. Folder raises nothing extra.
        /// </summary>
        public RecentType SelectedRecentType
        {
            get => selectedRecentType;
            set
            {
                if (selectedRecentType == value)
                    return;

                selectedRecentType = value;
                this.RaisePropertyChanged(() => this.SelectedRecentType);
                switch (selectedRecentType)
                {
                    case RecentType.File:
                        this.RaisePropertyChanged(() => this.RecentImages);
                        break;
                    case RecentType.Folder:
                        break;
                }
            }
        }

        /// <summary>
        /// The constructor assigns this field directly, so no change notification is raised for the
        /// first view.
        /// </summary>
        private ICollectionView pinnedRecentImages;

        public ICollectionView PinnedRecentImages
        {
            get => pinnedRecentImages;
            set
            {
                if (pinnedRecentImages == value)
                    return;

                pinnedRecentImages = value;
                this.RaisePropertyChanged(() => this.PinnedRecentImages);
            }
        }

        private ICollectionView unPinnedRecentImages;

        public ICollectionView UnPinnedRecentImages
        {
            get => unPinnedRecentImages;
            set
            {
                if (unPinnedRecentImages == value)
                    return;

                unPinnedRecentImages = value;
                this.RaisePropertyChanged(() => this.UnPinnedRecentImages);
            }
        }

        /// <summary>
        /// Assigned from the file service in the constructor; the two image views and the duplicate
        /// check in UpdateRecentItems read it.
        /// </summary>
        public ObservableCollection<FileModel> RecentImages { get; set; }

        public ObservableCollection<FileModel> RecentFolders { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// The constructor configures it (filter, multi-select), and OnOpenFile sets
        /// InitialDirectory before browsing from a recent folder.
        /// </summary>
        private readonly Catel.Services.IOpenFileService openFileService;

        private readonly IRibbonService ribbonService;
        private readonly IMessageService messageService;
        private readonly ILanguageService languageService;
        private readonly ISettingsService settingsService;
        private readonly IShellService shellService;

        /// <summary>
        /// Called when the view is closed.
        /// </summary>
        /// <param name="result">Result which has been set when calling the Close method.</param>
        protected override Task OnClosedAsync(bool? result)
        {
            // Persists any pending list changes, such as a pin toggle that had no later open,
            // before the base close runs.
            this.SaveRecent();
            return base.OnClosedAsync(result);
        }

        /// <summary>
        /// Objects that are not a FileModel fail both this filter and UnPinnedFileFilter, so
        /// neither view shows them.
        /// </summary>
        private static bool PinnedFileFilter(object o)
        {
            return o is FileModel file && file.Pin;
        }

        private static bool UnPinnedFileFilter(object o)
        {
            return o is FileModel file && !file.Pin;
        }

        /// <summary>
        /// Builds a file-scheme URI with an empty host and the given path, the form ShowDocument
        /// takes.
        /// </summary>
        private static Uri GenerateUri(string path)
        {
            var uriBuilder = new UriBuilder(Uri.UriSchemeFile, string.Empty) { Path = path };
            return uriBuilder.Uri;
        }


        /// <summary>
        /// Re-applies the pin filters for the list matching the item's RecentType and recomputes
        /// that list's separator. It also marks the list dirty, so the next SaveRecent stores the
        /// new pin state. A null item does nothing.
        /// </summary>
        private void OnRefreshRecent(FileModel fileInfo)
        {
            if (fileInfo != null)
            {
                switch (fileInfo.RecentType)
                {
                    case RecentType.File:
                        {
                            this.PinnedRecentImages.Refresh();
                            this.UnPinnedRecentImages.Refresh();
                            this.IsPinnedImageSeparatorVisible = !this.PinnedRecentImages.IsEmpty && !this.UnPinnedRecentImages.IsEmpty;
                            isImagesChanged = true;
                        }
                        break;
                    case RecentType.Folder:
                        {
                            this.PinnedRecentFolders.Refresh();
                            this.UnPinnedRecentFolders.Refresh();
                            this.IsPinnedFolderSeparatorVisible = !this.PinnedRecentFolders.IsEmpty && !this.UnPinnedRecentFolders.IsEmpty;
                            isFoldersChanged = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// For an image, the entry is updated in the recent list and saved, and then the document
        /// is opened. For a folder, the open dialog starts in that folder.
        /// </summary>
        private void OnOpenFile(FileModel fileInfo)
        {
            if (fileInfo == null)
                return;

            switch (fileInfo.RecentType)
            {
                case RecentType.File:
                    {
                        // Passes false for an existing entry, while UpdateRecentItems passes true
                        // for entries it has just created.
                        fileService.UpdateRecentImagesList(fileInfo, false);
                        isImagesChanged = true;
                        // Saving comes before OpenDocument, so the updated list is stored whatever
                        // the open returns.
                        SaveRecent();
                        OpenDocument(fileInfo.Path);
                        // The backstage close goes through the current dispatcher at Background
                        // priority, so queued work of higher priority is handled first.
                        Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                            new Action(() =>
                            {
                                shellService.CloseBackstage(this);
                            }));
                        break;
                    }

                case RecentType.Folder:
                    {
                        // Must be set before OnBrowse so the dialog opens in the chosen folder. If
                        // the dialog is cancelled, nothing is saved here; the flag stays set until
                        // a later SaveRecent, for example on close.
                        openFileService.InitialDirectory = fileInfo.Path;
                        fileService.UpdateRecentFoldersList(fileInfo, false);
                        isFoldersChanged = true;
                        OnBrowse();
                        break;
                    }
            }
        }

        /// <summary>
        /// A null return from ShowDocument counts as failure and shows a localized error; any other
        /// return counts as success.
        /// </summary>
        private void OpenDocument(string fileName)
        {
            var fileUri = GenerateUri(fileName);

            if (shellService.ShowDocument(fileUri, true) == null)
                ShowCantOpenFileMessage();

        }
        /// <summary>
        /// async void, so OpenDocument returns without waiting for the error dialog to be
        /// dismissed.
        /// </summary>
        private async void ShowCantOpenFileMessage()
        {
            var error = languageService.GetString<OpenFileViewModel>("FileFormatNotSupportedExceptionMessage");
            await messageService.ShowErrorAsync(error);
        }

        /// <summary>
        /// DetermineFile returns true only when the user confirms the dialog; only then are the
        /// chosen paths processed.
        /// </summary>
        private void OnBrowse()
        {
            if (openFileService.DetermineFile())
            {
                UpdateRecentItems(openFileService.FileNames);
            }
        }

        /// <summary>
        /// A path already in RecentImages (compared case-insensitively) is not added again. Only a
        /// new path is added, and it also adds its folder if that folder is missing. Every path is
        /// opened either way, then the lists are saved once and the backstage is closed.
        /// </summary>
        private void UpdateRecentItems(string[] filePaths)
        {
            foreach (var fileName in filePaths)
            {
                if (!RecentImages.Any(x => StringComparer.OrdinalIgnoreCase.Equals(x.Path, fileName)))
                {
                    isImagesChanged = true;
                    var fileModel = new FileModel() { Name = Path.GetFileName(fileName), Path = fileName, RecentType = RecentType.File };
                    fileService.UpdateRecentImagesList(fileModel, true);

                    var folder = Path.GetDirectoryName(fileName);
                    if (!RecentFolders.Any(x => StringComparer.OrdinalIgnoreCase.Equals(x.Path, folder)))
                    {
                        // GetDirectoryName can return null or empty, and then no folder entry is
                        // made.
                        if (!String.IsNullOrEmpty(folder))
                        {
                            isFoldersChanged = true;
                            // The display name is the last backslash segment. For a root, e.g.
                            // "C:\" from "C:\a.png", splitting gives "C:" and "", so the name is
                            // empty and the fallback below turns "C:\" into "C".
                            var displayName = folder.Split('\\').LastOrDefault();
                            if (string.IsNullOrEmpty(displayName))
                            {
                                displayName = folder.Replace(":\\", string.Empty);
                            }

                            var folderModel = new FileModel() { Name = displayName, Path = folder, RecentType = RecentType.Folder };
                            fileService.UpdateRecentFoldersList(folderModel, true);
                        }
                    }
                }


                // Outside the "new path" check, so a path already in the recent list is still
                // opened.
                OpenDocument(fileName);

            }

            // One save after the loop covers every path added above.
            SaveRecent();

            Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                 new Action(() =>
                 {
                     shellService.CloseBackstage(this);
                 }));
        }

        /// <summary>
        /// Switches the page to the recent folders list.
        /// </summary>
        private void OnLocalFilesOpen()
        {
            SelectedRecentType = RecentType.Folder;
        }

        /// <summary>
        /// Switches the page back to the recent images list.
        /// </summary>
        private void OnRecentImagesOpen()
        {
            SelectedRecentType = RecentType.File;
        }


        /// <summary>
        /// Only lists whose flag is set are written, each copied into a RecentFilesList under its
        /// own setting key. An empty list is not written, but its flag is still cleared, so the
        /// stored setting keeps its earlier value.
        /// </summary>
        private void SaveRecent()
        {

            if (isFoldersChanged)
            {
                if (this.RecentFolders.Any())
                {
                    var list = new RecentFilesList();
                    list.AddRange(RecentFolders);
                    this.settingsService.SaveSetting("RecentFolders", list);
                }
                isFoldersChanged = false;
            }

            if (isImagesChanged)
            {
                if (this.RecentImages.Any())
                {
                    var list = new RecentFilesList();
                    list.AddRange(RecentImages);
                    this.settingsService.SaveSetting("RecentImages", list);
                }
                isImagesChanged = false;
            }
        }
        #endregion
    }
}
