/*
 * Keeps a WPF list of image files in sync with open image editor documents. On initialization it
 * fills Images from the configured image directory, newest file first, with thumbnails loaded
 * lazily. Mediator messages add or remove entries as editors change or close. Shell observables
 * select the entry that matches the active editor, and selecting an entry activates that editor
 * again. Commands save an open editor's image or delete files after confirmation, closing their
 * documents. WrapperImageSource holds a path plus a downscaled frozen thumbnail, or reads the
 * image through IImageService when no bitmap was given.
 */
namespace ElveDex.Imaging.UI.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Catel.Data;
    using Catel.MVVM;
    using Catel.Messaging;
    using Catel.Services;
    using Common;
    using Common.Messages;
    using Common.Services;
    using Common.Services.FileSystem;
    using Common.Services.Shell;
    using Common.Services.Settings;
    using Common.Services.UriResolution;
    using Common.ViewModels;
    using ElveDex.Imaging.Models;
    using Nito.AsyncEx;

    public class ImageListViewModel : DockableViewModelBase
    {
        /// <summary>
        /// Assigned to ContentId in the constructor, so the docking shell sees one fixed identifier
        /// for this panel.
        /// </summary>
        public const string ModelId = "BEB6E997-6E63-461B-A174-2F6467F15E83";

        #region Fields

        private readonly IFileSystemService fileSystemService;
        private readonly IImageService imageService;
        private readonly IUriProvider imageUriProvider;
        private readonly IMessageMediator messageMediator;
        private readonly IMessageService messageService;
        private readonly ISettingsService settingsService;
        private readonly IShellService shellService;

        #endregion
        #region Properties

        public Command<Uri> OpenImage { get; set; }

        /// <summary>
        /// Gets the DeleteCommand command.
        /// </summary>
        public Command<IList> DeleteCommand
        {
            get { return deleteCommand ?? (deleteCommand = new Command<IList>(DeleteCommandExcecute)); }
        }

        /// <summary>
        /// Gets the SaveAsCommand command.
        /// </summary>
        public Command<WrapperImageSource> SaveAsCommand
        {
            get
            {
                return saveAsCommand ??
                    (saveAsCommand = new Command<WrapperImageSource>(SaveAsCommandExcecute, CanSaveAsCommandExecute));
            }
        }

        /// <summary>
        /// Gets the SaveCommand command.
        /// </summary>
        public Command<WrapperImageSource> SaveCommand
        {
            get { return saveCommand ?? (saveCommand = new Command<WrapperImageSource>(SaveCommandExcecute)); }
        }

        /// <summary>
        /// Gets or sets the WrapperSelectedImage value.
        /// </summary>
        public WrapperImageSource WrapperSelectedImage
        {
            get { return GetValue<WrapperImageSource>(WrapperSelectedImageProperty); }
            set { SetValue(WrapperSelectedImageProperty, value); }
        }

        public ObservableCollection<WrapperImageSource> Images { get; }

        #endregion
        #region Constructors

        public ImageListViewModel(ILanguageService languageService, IMessageMediator messageMediator,
            ISettingsService settingsService, IShellService shellService, IImageService imageService,
            IMessageService messageService, IFileSystemService fileSystemService, IUriResolver uriResolver)
            : base(languageService)
        {
            this.messageMediator = messageMediator;
            this.settingsService = settingsService;
            this.shellService = shellService;
            this.imageService = imageService;
            this.messageService = messageService;
            this.fileSystemService = fileSystemService;
            // Every document URI this view model builds for the shell comes from this
            // image-specific provider, so paths are turned into image editor URIs.
            imageUriProvider = uriResolver.GetUriProviderByPerceivedType(PerceivedType.Image);

            ContentId = ModelId;
            messageMediator.Register<DocumentContentChangedMessage>(this, UpdateDocumentContent);
            messageMediator.Register<DocumentClosedMessage>(this, OnDocumentClosed);

            OpenImage = new Command<Uri>(OnOpenImage);
            InitializedAsync += ImageListViewModelOnInitialized;

            // ActiveImageChanged reads Images, so the collection exists before the subscriptions
            // that call it.
            Images = new ObservableCollection<WrapperImageSource>();

            // Both the active-document and document-activated streams feed ActiveImageChanged;
            // models of other types are ignored there.
            shellService.GetActiveDocumentObservable(typeof(ImageEditorViewModel)).Subscribe(ActiveImageChanged);
            shellService.GetDocumentActivatedObservable(typeof(ImageEditorViewModel)).Subscribe(ActiveImageChanged);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles content changes from an editor: an image not yet listed is inserted at the top,
        /// and the entry matching the editor is then selected.
        /// </summary>
        public void UpdateDocumentContent(DocumentContentChangedMessage message)
        {
            if (message != null)
            {
                var image = message.Data as ImageEditorViewModel;
                if (image != null && image.Image != null)
                {
                    // True when no listed entry has the same relative path, which stops an editor
                    // that reports changes repeatedly from adding duplicates.
                    var wrap =
                        Images.All(x => x.Path != new Uri(image.ImagePath, UriKind.Relative));

                    if (wrap)
                    {
                        Images.Insert(
                            0,
                            new WrapperImageSource(
                                imageService, image.Image.ImageLayer, new Uri(image.ImagePath, UriKind.Relative)));
                    }

                    ActiveImageChanged(image);
                    RaisePropertyChanged("Images");
                }
            }
        }

        /// <summary>
        /// Unregisters both mediator handlers so messages sent after the panel closes no longer
        /// reach this instance.
        /// </summary>
        protected override Task OnClosedAsync(bool? result)
        {
            messageMediator.Unregister<DocumentContentChangedMessage>(
                this, UpdateDocumentContent);
            messageMediator.Unregister<DocumentClosedMessage>(this, OnDocumentClosed);

            return base.OnClosedAsync(result);
        }

        /// <summary>
        /// Catel property-changed callback for WrapperSelectedImage; a null new value returns
        /// early, so clearing the selection activates nothing.
        /// </summary>
        private static void WrapperSelectedImageChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            var model = sender as ImageListViewModel;
            var image = advancedPropertyChangedEventArgs.NewValue as WrapperImageSource;
            if (image == null)
            {
                return;
            }

            model.WrapperSelectedImageChanged(image.Path);
        }

        /// <summary>
        /// Selects the entry whose path text equals the editor's ImagePath; if none matches,
        /// FirstOrDefault yields null and the selection is cleared.
        /// </summary>
        private void ActiveImageChanged(DockableViewModelBase model)
        {
            var ieModel = model as ImageEditorViewModel;
            if (ieModel == null)
            {
                return;
            }

            WrapperSelectedImage = Images.FirstOrDefault(x => x.Path != null && x.Path.OriginalString == ieModel.ImagePath);
        }

        /// <summary>
        /// Maps the file path to an image document URI and asks the shell to show it; a null URI
        /// does nothing.
        /// </summary>
        private void OnOpenImage(Uri imageUri)
        {
            if (imageUri != null)
            {
                var uri = imageUriProvider.GenerateUri(imageUri.OriginalString);
                shellService.ShowDocument(uri, true);
            }
        }

        /// <summary>
        /// Loads the directory listing first, then selects whichever image editor is already active
        /// when the panel starts.
        /// </summary>
        private Task ImageListViewModelOnInitialized(object sender, EventArgs e)
        {
            ReloadImages();

            var activeImageEditor = shellService.GetActiveDocument(typeof(ImageEditorViewModel)) as ImageEditorViewModel;

            ActiveImageChanged(activeImageEditor);
            return TaskEx.FromResult((object)null);
        }

        private void OnDocumentClosed(DocumentClosedMessage obj)
        {
            if (obj != null)
            {
                var image = obj.Data as ImageEditorViewModel;
                if (image != null && image.Image != null)
                {
                    // If no entry matches, toRemove is null and Remove simply returns false,
                    // leaving the list unchanged.
                    var toRemove = Images.FirstOrDefault(x => x.Path == new Uri(image.ImagePath, UriKind.Relative));
                    Images.Remove(toRemove);
                }

                RaisePropertyChanged("Images");
            }
        }

        public static readonly PropertyData WrapperSelectedImageProperty =
            RegisterProperty("WrapperSelectedImage", typeof(WrapperImageSource), null, WrapperSelectedImageChanged);

        private Command<IList> deleteCommand;
        private Command<WrapperImageSource> saveAsCommand;
        private Command<WrapperImageSource> saveCommand;
        
        /// <summary>
        /// Fills Images from the image directory setting; when called off the UI thread it reposts
        /// itself to the dispatcher and returns, because the collection is bound to WPF views.
        /// </summary>
        private void ReloadImages()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke((Action)ReloadImages);
                return;
            }

            var imagePath = DocumentHelper.GetAbsolutePath(settingsService.GetSetting<string>("ImageDirectoryPath"));
            var extensions = ImageUriProvider.SupportedFileExtensions.ToArray();
       
            var di = new DirectoryInfo(imagePath);
            // Extension matching ignores case, so ".PNG" passes when ".png" is supported; files
            // are ordered newest first by UTC last write time.
            var files = di.EnumerateFiles().Where(x => extensions.Contains(x.Extension, StringComparer.InvariantCultureIgnoreCase)).OrderByDescending(x => x.LastWriteTimeUtc);
            foreach (var file in files)
            {
                // No bitmap is passed, so each thumbnail is read later through
                // WrapperImageSource.Image.
                Images.Add(new WrapperImageSource(imageService, null, new Uri(file.FullName, UriKind.Relative)));
            }

            RaisePropertyChanged("Images");
        }

        /// <summary>
        /// Saves the image of the editor open for the selected entry; if no matching document is
        /// open, nothing is written.
        /// </summary>
        private async void SaveCommandExcecute(WrapperImageSource e)
        {
            if (e != null && e.Path != null)
            {
                var document = shellService.GetDocumentViewModel(imageUriProvider.GenerateUri(e.Path.OriginalString));
                var model = (ImageEditorViewModel)document;
                if (model != null)
                {
                    // The next revision number is one above the model's current revision and goes
                    // to the writer as an extra parameter.
                    var additionalParameters = new Dictionary<string, object> { { "Revision", model.Image.Revision + 1 } };

                    var image = model.Image;
                    // Author and time are set on the model before writing, so they are part of the
                    // saved data.
                    image.LastModifiedBy = await UserHelper.GetUserDisplayNameAsync();
                    model.Image.LastModified = DateTime.Now;

                    try
                    {
                        await imageService.WriteImageAsync(model.Image, model.ImagePath, null, additionalParameters);
                        // IsNew is cleared only after a successful write; any failure is shown to
                        // the user instead and the flag stays as it was.
                        model.Image.IsNew = false;
                    }
                    catch (Exception ex)
                    {
                        await messageService.ShowErrorAsync(ex);
                    }
                }
            }
        }

        private void SaveAsCommandExcecute(WrapperImageSource e)
        {
        }

        /// <summary>
        /// Returning false keeps SaveAsCommand disabled in any control bound to it.
        /// </summary>
        private bool CanSaveAsCommandExecute(WrapperImageSource e)
        {
            return false;
        }

        /// <summary>
        /// Deletes the selected entries after one Yes/No prompt; items that are not
        /// WrapperImageSource are skipped by OfType.
        /// </summary>
        private async void DeleteCommandExcecute(IList e)
        {
            if (e == null)
            {
                return;
            }

            var imagesToDelete = e.OfType<WrapperImageSource>().ToList();
            if (imagesToDelete.Any())
            {
                // One item picks the singular message and caption, more pick the plural; the count
                // is passed as the first format argument.
                var filesMsg = imagesToDelete.Count == 1
                         ? LanguageService.GetString<ImageListViewModel>("DeleteFileMessageBoxMessage")
                         : LanguageService.GetString<ImageListViewModel>("DeleteFilesMessageBoxMessage");

                var caption = imagesToDelete.Count == 1
                                  ? LanguageService.GetString<ImageListViewModel>("DeleteFileMessageBoxCaption")
                                  : LanguageService.GetString<ImageListViewModel>("DeleteFilesMessageBoxCaption");

                var msgResult =
                    await
                    messageService.ShowAsync(string.Format(filesMsg, imagesToDelete.Count), caption, MessageButton.YesNo,
                        MessageImage.Question);
                if (msgResult == MessageResult.Yes)
                {
                    // Files are deleted one at a time; a failure shows an error and moves on to
                    // the next item.
                    foreach (var item in imagesToDelete)
                    {
                        if (item?.Path != null)
                        {
                            var deleted = await TryDeleteFile(item);

                            if (deleted)
                            {
                                // The editor document for a deleted file is closed only when its
                                // deletion succeeded.
                                var uri = imageUriProvider.GenerateUri(item.Path.OriginalString);
                                shellService.CloseDocument(uri);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the entry from Images only after the file is deleted, so a file that cannot be
        /// deleted stays listed and the caller gets false.
        /// </summary>
        private async Task<bool> TryDeleteFile(WrapperImageSource item)
        {
            try
            {
                await fileSystemService.DeleteAsync(item.Path.OriginalString);
                Images.Remove(item);
                return true;
            }
            catch (Exception ex)
            {
                await messageService.ShowErrorAsync(ex);
                return false;
            }
        }

        /// <summary>
        /// Activates the editor already open for the selected path; no new document is created
        /// here.
        /// </summary>
        private void WrapperSelectedImageChanged(Uri imageSourcePath)
        {
            if (imageSourcePath != null)
            {
                var uri = imageUriProvider.GenerateUri(imageSourcePath.ToString());
                shellService.ActivateExistingDocument(uri);
            }
        }
        #endregion
    }

    /// <summary>
    /// Pairs a file URI with an asynchronously available ImageModel for binding in the list.
    /// </summary>
    public class WrapperImageSource
    {
        /// <summary>
        /// Thumbnail bound in pixels: neither side of a supplied bitmap stays above 300.
        /// </summary>
        public const int MaxImageSize = 300;

        private INotifyTaskCompletion<ImageModel> image;
        private readonly IImageService imageService;

        public WrapperImageSource(IImageService imageService, WriteableBitmap im, Uri uri)
        {
            this.imageService = imageService;
            Path = uri;
            if (im != null)
            {
                WriteableBitmap bmp;

                // For a 600x400 bitmap the ratios are 0.5 and 0.75; the smaller, 0.5, scales it to
                // 300x200 and keeps the aspect ratio.
                if (im.PixelWidth > MaxImageSize || im.PixelHeight > MaxImageSize)
                {
                    double width = (double)MaxImageSize / im.PixelWidth;
                    double height = (double)MaxImageSize / im.PixelHeight;

                    var scale = Math.Min(width, height);
                    TransformedBitmap transform = new TransformedBitmap(im, new ScaleTransform(scale, scale));
                    bmp = new WriteableBitmap(transform);
                }
                else
                {
                    // Smaller bitmaps are cloned, so freezing below does not touch the editor's
                    // own writable bitmap.
                    bmp = im.Clone();
                }

                // Freezing makes the bitmap read-only, so WPF can use it from threads other than
                // the one that made it.
                bmp.Freeze();

                // The result is already known, so a completed task wraps it and the binding sees
                // it as loaded at once.
                var tcs = new TaskCompletionSource<ImageModel>();
                tcs.SetResult(new ImageModel
                {
                    ImageLayer = bmp
                });
                image = NotifyTaskCompletion.Create(tcs.Task);
            }
        }

        public Uri Path { get; }

        public INotifyTaskCompletion<ImageModel> Image
        {
            // With no supplied bitmap, each read of this property starts a new ReadImageAsync for
            // the path and returns a new wrapper.
            get { return image ?? NotifyTaskCompletion.Create(imageService.ReadImageAsync(Path.OriginalString)); }

            private set { image = value; }
        }
    }
}
