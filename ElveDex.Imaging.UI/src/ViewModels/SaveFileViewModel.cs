namespace ElveDex.Imaging.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Media;

    using ElveDex.Common;
    using ElveDex.Common.Commands;
    using ElveDex.Common.Messages;
    using ElveDex.Common.Models;
    using ElveDex.Common.Services;
    using ElveDex.Common.Services.FileSystem;
    using ElveDex.Common.Services.Settings;
    using ElveDex.Common.Services.Shell;
    using ElveDex.Common.Services.UriResolution;
    using ElveDex.Common.Settings;
    using ElveDex.Common.ViewModels;
    using ElveDex.Imaging.Models;
    using ElveDex.Imaging.UI.ViewModels.FileTypeOptions;

    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.Messaging;
    using Catel.MVVM;
    using Catel.Services;

    using System.Windows.Shell;

    /// <summary>
    /// Save file view model.
    /// </summary>
    public class SaveFileViewModel : ViewModelBase
    {
        /// <summary>
        /// The save file view model selected file type options property data.
        /// </summary>
        public static readonly PropertyData SelectedFileTypeOptionsProperty = RegisterProperty(
            "SelectedFileTypeOptions", typeof(FileTypeOptionsViewModel));

        /// <summary>
        /// The save file view model is enabled property data.
        /// </summary>
        public static readonly PropertyData IsEnabledProperty = RegisterProperty("IsEnabled", typeof(bool));

        /// <summary>
        /// The log.
        /// </summary>
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The color depth map.
        /// </summary>
        private static readonly IDictionary<PixelFormat, ColorDepth> ColorDepthMap =
            new Dictionary<PixelFormat, ColorDepth>
            {
                 { PixelFormats.Bgr101010, ColorDepth.Rgb48 }, 
                 { PixelFormats.Bgr24, ColorDepth.Rgb24 }, 
                 { PixelFormats.Bgr32, ColorDepth.Rgba32 }, 
                 { PixelFormats.Bgr555, ColorDepth.Rgb24 }, 
                 { PixelFormats.Bgr565, ColorDepth.Rgb24 }, 
                 { PixelFormats.Bgra32, ColorDepth.Rgba32 }, 
                 { PixelFormats.BlackWhite, ColorDepth.Grayscale8 }, 
                 { PixelFormats.Cmyk32, ColorDepth.Rgb24 }, 
                 { PixelFormats.Gray16, ColorDepth.Grayscale16 }, 
                 { PixelFormats.Gray2, ColorDepth.Grayscale8 }, 
                 { PixelFormats.Gray32Float, ColorDepth.Grayscale16 }, 
                 { PixelFormats.Gray4, ColorDepth.Grayscale8 }, 
                 { PixelFormats.Gray8, ColorDepth.Grayscale8 }, 
                 { PixelFormats.Indexed1, ColorDepth.Rgb24 }, 
                 { PixelFormats.Indexed2, ColorDepth.Rgb24 }, 
                 { PixelFormats.Indexed4, ColorDepth.Rgb24 }, 
                 { PixelFormats.Indexed8, ColorDepth.Rgb24 }, 
                 { PixelFormats.Pbgra32, ColorDepth.Rgba32 }, 
                 { PixelFormats.Prgba128Float, ColorDepth.Rgba64 }, 
                 { PixelFormats.Prgba64, ColorDepth.Rgba64 }, 
                 { PixelFormats.Rgb128Float, ColorDepth.Rgb48 }, 
                 { PixelFormats.Rgb24, ColorDepth.Rgb24 }, 
                 { PixelFormats.Rgb48, ColorDepth.Rgb48 }, 
                 { PixelFormats.Rgba128Float, ColorDepth.Rgba64 }, 
                 { PixelFormats.Rgba64, ColorDepth.Rgba64 }
             };

        /// <summary>
        /// The save file view model is tab selected property data.
        /// </summary>
        public static readonly PropertyData IsSelectedProperty = RegisterProperty(
            "IsSelected", typeof(bool), null, IsSelectedPropertyChanged);

        /// <summary>
        /// The active image editor.
        /// </summary>
        private ImageEditorViewModel activeImageEditor;

        /// <summary>
        /// The file service.
        /// </summary>
        private readonly IFileService fileService;

        /// <summary>
        /// The image service.
        /// </summary>
        private readonly IImageService imageService;

        /// <summary>
        /// The language service.
        /// </summary>
        private readonly ILanguageService languageService;

        /// <summary>
        /// The message service.
        /// </summary>
        private readonly IMessageService messageService;

        /// <summary>
        /// The save command.
        /// </summary>
        private AsyncCommand saveCommand;

        /// <summary>
        /// The save file service.
        /// </summary>
        private readonly ISaveFileService saveFileService;

        /// <summary>
        /// The settings service.
        /// </summary>
        private readonly ISettingsService settingsService;

        /// <summary>
        /// The session bag container.
        /// </summary>
        private IPropertyBagContainer<Guid, string> sessionBagContainer = new PropertyBagContainer<Guid, string>();

        /// <summary>
        /// The image URI provider.
        /// </summary>
        private readonly IUriProvider imageUriProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveFileViewModel" /> class.
        /// </summary>
        /// <param name="saveFileService">
        /// The save file service.
        /// </param>
        /// <param name="languageService">
        /// The language service.
        /// </param>
        /// <param name="shellService">
        /// The shell service.
        /// </param>
        /// <param name="settingsService">
        /// The settings service.
        /// </param>
        /// <param name="messageService">
        /// The message service.
        /// </param>
        /// <param name="imageService">
        /// The image service.
        /// </param>
        /// <param name="fileService">
        /// The file service.
        /// </param>
        /// <param name="uriResolver">
        /// The URI resolver.
        /// </param>
        public SaveFileViewModel(
            ISaveFileService saveFileService, 
            ILanguageService languageService, 
            IShellService shellService, 
            ISettingsService settingsService, 
            IMessageService messageService, 
            IImageService imageService, 
            IFileService fileService, 
            IUriResolver uriResolver)
        {
            this.saveFileService = saveFileService;
            this.languageService = languageService;
            this.settingsService = settingsService;
            this.messageService = messageService;
            this.imageService = imageService;
            this.fileService = fileService;

            // Only the image URI provider is kept, because saved files are reopened as images.
            this.imageUriProvider = uriResolver.GetUriProviderByPerceivedType(PerceivedType.Image);

            // The first entry is the default selection and must stay the Mvisx options, and each
            // options type must appear only once because preselection calls Single on it.
            this.FileTypeOptions = new List<FileTypeOptionsViewModel>
                                   {
                                       new MvisxOptionsViewModel(shellService, this.sessionBagContainer, imageService),
                                       new JpegOptionsViewModel(shellService, this.sessionBagContainer, imageService),
                                       new PngOptionsViewModel(shellService, this.sessionBagContainer, imageService),
                                       new TiffOptionsViewModel(shellService, this.sessionBagContainer, imageService),
                                       new BmpOptionsViewModel(shellService, this.sessionBagContainer, imageService)
                                   };

            // A selection always exists from construction on, so CanSave is true until something
            // sets the selection to null.
            this.SelectedFileTypeOptions = this.FileTypeOptions[0];

            // The active document stream drives which editor is saved, whether the panel is
            // enabled and which format is preselected.
            shellService.GetActiveDocumentObservable().Subscribe(this.OnActiveDocumentChanged);
        }

        /// <summary>
        /// Gets or sets a value indicating whether is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.GetValue<bool>(IsEnabledProperty);
            }

            set
            {
                this.SetValue(IsEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets the file type options.
        /// </summary>
        public IList<FileTypeOptionsViewModel> FileTypeOptions { get; private set; }

        /// <summary>
        /// Gets or sets the selected file type options.
        /// </summary>
        public FileTypeOptionsViewModel SelectedFileTypeOptions
        {
            get
            {
                return this.GetValue<FileTypeOptionsViewModel>(SelectedFileTypeOptionsProperty);
            }

            set
            {
                this.SetValue(SelectedFileTypeOptionsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.GetValue<bool>(IsSelectedProperty);
            }

            set
            {
                this.SetValue(IsSelectedProperty, value);
            }
        }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        public ICommand SaveCommand
        {
            // The command is created on first access, and its can-execute check is CanSave.
            get { return this.saveCommand ?? (this.saveCommand = new AsyncCommand(this.SaveAsync, this.CanSave)); }
        }

        /// <summary>
        /// The pixel format to default color depth.
        /// </summary>
        /// <param name="pixelFormat">
        /// The pixel format.
        /// </param>
        /// <returns>
        /// The <see cref="ColorDepth"/>.
        /// </returns>
        private static ColorDepth PixelFormatToDefaultColorDepth(PixelFormat pixelFormat)
        {
            ColorDepth colorDepth;

            // Pixel formats missing from the map fall back to 24-bit RGB rather than failing.
            if (!ColorDepthMap.TryGetValue(pixelFormat, out colorDepth))
            {
                return ColorDepth.Rgb24;
            }

            return colorDepth;
        }

        /// <summary>
        /// Save the image to file.
        /// </summary>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        private async Task SaveAsync()
        {
            // With no image editor active or no image loaded, the command does nothing and shows
            // no dialog.
            if (this.activeImageEditor == null || this.activeImageEditor.Image == null)
            {
                return;
            }

            this.saveFileService.AddExtension = true;
            this.saveFileService.CheckPathExists = true;
            this.saveFileService.ValidateNames = true;

            // The filter label comes from a localized key made of the enum type name and value,
            // for example "FileType_Png".
            var filter = this.languageService.GetString<SaveFileViewModel>(
                string.Format("{0}_{1}", typeof(FileType).Name, this.SelectedFileTypeOptions.FileType));
            // Each extension gets a wildcard prefix, so ".tif" and ".tiff" become "*.tif;*.tiff".
            var extensions = 
                string.Join(";", this.SelectedFileTypeOptions.AllExtensions.Select(x => "*" + x));
            this.saveFileService.Filter = filter + "|" + extensions;

            var path = this.activeImageEditor.ImagePath;
            // The initial folder and file name are set only when the current path exists on disk.
            // Otherwise the dialog keeps whatever values it already had.
            if (File.Exists(path))
            {
                // A new image starts in the configured image directory, and an image already saved
                // starts beside its own file. In both cases the extension is switched to the
                // selected format.
                if (this.activeImageEditor.Image.IsNew)
                {
                    var directoryPath =
                        DocumentHelper.GetAbsolutePath(
                            this.settingsService.GetSetting<string>("ImageDirectoryPath"));

                    this.saveFileService.InitialDirectory = directoryPath;
                    this.saveFileService.FileName = Path.ChangeExtension(
                        Path.GetFileName(path), this.SelectedFileTypeOptions.Extension);
                }
                else
                {
                    this.saveFileService.InitialDirectory = Path.GetDirectoryName(this.activeImageEditor.ImagePath);
                    this.saveFileService.FileName = Path.ChangeExtension(
                        Path.GetFileName(this.activeImageEditor.ImagePath), this.SelectedFileTypeOptions.Extension);
                }
            }

            // A cancelled dialog ends the save, and nothing is written.
            if (!this.saveFileService.DetermineFile())
            {
                return;
            }

            // The path comes from the dialog's FileName after DetermineFile, not from the editor's
            // original path.
            await
                this.SaveFileAsync(
                    this.activeImageEditor.Image, 
                    this.activeImageEditor.ContentId, 
                    this.saveFileService.FileName, 
                    this.SelectedFileTypeOptions);
        }

        /// <summary>
        /// The save file and load to img editor.
        /// </summary>
        /// <param name="image">
        /// The image.
        /// </param>
        /// <param name="contentId">
        /// The content id.
        /// </param>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <param name="options">
        /// The options.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        private async Task SaveFileAsync(
            ImageModel image, string contentId, string path, FileTypeOptionsViewModel options)
        {
            Exception exception = null;

            try
            {
                // A single timestamp is used for both created and last modified, so the two values
                // are equal in the written file.
                var saveTimeDate = DateTime.Now;
                var userName = await UserHelper.GetUserDisplayNameAsync();

                // The author and time entries are added after the user's options. Add fails if the
                // options bag already holds any of these keys.
                var optionsBag = options.GetOptions();
                optionsBag.Add("Mvisx.Creator", userName);
                optionsBag.Add("Mvisx.Created", saveTimeDate);
                optionsBag.Add("Mvisx.LastModifiedBy", userName);
                optionsBag.Add("Mvisx.LastModified", saveTimeDate);

                await this.imageService.WriteImageAsync(
                    image, path, options.MimeType, optionsBag);
            }
            catch (Exception ex)
            {
                // The error is logged here but shown to the user only after the try block.
                Log.ErrorWithData(ex, "Failed to save file " + path);

                exception = ex;
            }

            // Close, reload and recent-file updates happen only after a successful write, so a
            // failed save leaves the backstage open.
            if (exception != null)
            {
                await this.messageService.ShowErrorAsync(exception);
            }
            else
            {
                CloseBackstageMessage.SendWith(this);
                // The same content id is reloaded from the new URI, so the open document now
                // points to the saved file.
                ReloadDocumentMessage.SendWith(this.imageUriProvider.GenerateUri(path, null), contentId);
                this.AddToRecentFiles(path);
            }
        }

        /// <summary>
        /// The add to recent files.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        private void AddToRecentFiles(string path)
        {
            // The file goes both to the Windows jump list and to the application's own recent
            // images list.
            JumpList.AddToRecentCategory(path);
            fileService.UpdateRecentImagesList(
                new FileModel { Name = Path.GetFileName(path), Path = path, RecentType = RecentType.File }, true);
        }

        /// <summary>
        /// Whether can execute save command or not.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool CanSave()
        {
            // Having no active editor does not disable the command, and SaveAsync handles that
            // case itself.
            return this.SelectedFileTypeOptions != null;
        }

        /// <summary>
        /// Called when active document changed.
        /// </summary>
        /// <param name="viewModel">
        /// The dockable view model base.
        /// </param>
        private void OnActiveDocumentChanged(DockableViewModelBase viewModel)
        {
            this.activeImageEditor = viewModel as ImageEditorViewModel;
            // This forces WPF to check CanExecute again once the active document changes.
            CommandManager.InvalidateRequerySuggested();
            this.IsEnabled = this.activeImageEditor != null;

            if (this.activeImageEditor != null)
            {
                // The format is preselected first, so the colour depth below is written to the
                // newly selected options and not to the previous ones.
                this.PreselectFileType(this.activeImageEditor.ImagePath);

                if (this.activeImageEditor.Image != null)
                {
                    // The colour depth is preset from the pixel format of the image layer. For
                    // example, Gray16 gives Grayscale16.
                    this.SelectedFileTypeOptions.ColorDepth =
                        PixelFormatToDefaultColorDepth(this.activeImageEditor.Image.ImageLayer.Format);
                }
            }
        }

        /// <summary>
        /// The preselect file type.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        private void PreselectFileType(string path)
        {
            // An image with no path yet defaults to the Mvisx format.
            if (string.IsNullOrWhiteSpace(path))
            {
                this.SelectedFileTypeOptions =
                    this.FileTypeOptions.OfType<MvisxOptionsViewModel>().Single();
                return;
            }

            // The extension is lowercased before matching. A file with an unknown extension, or
            // none, falls back to Mvisx.
            var extension = Path.GetExtension(path).ToLowerInvariant();

            this.SelectedFileTypeOptions =
                this.FileTypeOptions.FirstOrDefault(x => x.AllExtensions.Contains(extension)) ??
                this.FileTypeOptions.OfType<MvisxOptionsViewModel>().Single();
        }

        /// <summary>
        /// Is selected property changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void IsSelectedPropertyChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            var viewModel = (SaveFileViewModel)sender;
            // Any change in backstage tab selection clears the shared session bag that all the
            // format options view models use.
            viewModel.sessionBagContainer.Clear();
        }
    }
}
