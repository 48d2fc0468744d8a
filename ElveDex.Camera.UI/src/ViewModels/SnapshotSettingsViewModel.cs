/*
 * A view model for a dialog that edits the snapshot settings of one camera. Assigning Camera loads
 * that camera's session settings, or the stored defaults when it has none, into bindable
 * properties. Change callbacks on FileType, Format, Prefix and InitialCounterValue keep the
 * derived CompressionSettingVisible and Sample values current. The commands then write the edited
 * values back: Ok saves to the camera's session only, Set as default saves to both the defaults
 * and the session, and Set to default reloads the defaults without saving. Camera must be assigned
 * before Title or AvailableFileTypes are read, because both read from it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Camera.Interfaces;
using ElveDex.Common.Extensions;
using ElveDex.Common.Models;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Settings;

namespace ElveDex.Camera.UI.ViewModels
{
    /// <summary>
    /// Values are stored through Catel's registered property data, so each setter raises change
    /// notification and runs any callback registered for that property further down.
    /// </summary>
    public class SnapshotSettingsViewModel : ViewModelBase
    {
        public static readonly string ViewModelUriScheme = "snapshotsettings";

        /// <summary>
        /// A plain field rather than a registered property, so it is only changed through the
        /// Camera setter, which also reloads every editable value.
        /// </summary>
        private ICamera camera;
        private readonly ILanguageService languageService;
        private readonly IMessageService messageService;
        private readonly ISelectDirectoryService selectDirectoryService;
        private readonly ISessionSettingsService sessionSettingsService;
        private readonly ISettingsService settingsService;

        public SnapshotSettingsViewModel(ISelectDirectoryService selectDirectoryService, ISettingsService settingsService, IMessageService messageService, ILanguageService languageService, ISessionSettingsService sessionSettingsService)
        {
            this.selectDirectoryService = selectDirectoryService;
            this.settingsService = settingsService;
            this.messageService = messageService;
            this.languageService = languageService;
            this.sessionSettingsService = sessionSettingsService;

            // The commands are created once and stored through registered properties, so bindings
            // can see them as soon as the view model exists.
            BrowseCommand = new Command(BrowseCommandExecute);
            OkCommand = new Command(OkCommandExecute);
            CancelCommand = new Command(CancelCommandExecute);
            SetToDefaultCommand = new Command(SetToDefaultCommandExecute);
            SetAsDefaultCommand = new Command(SetAsDefaultCommandExecute);
        }

        public ICamera Camera
        {
            get { return camera; }
            set
            {
                // Without this guard, assigning the same camera again would reload the stored
                // settings and discard any unsaved edits in the dialog.
                if (camera == value)
                    return;

                camera = value;
                LoadSettings();
            }
        }

        public Array AvailableFileTypes
        {
            get
            {
                // For a Gray8 camera the Bmp entry is removed from the offered list. If the enum
                // has four values, a Gray8 camera is offered three and any other camera all four.
                if (camera.PixelFormat == PixelFormats.Gray8)
                {
                    List<SnapshotImageTypes> snapshotImageTypes = Enum.GetValues(typeof(SnapshotImageTypes)).Cast<SnapshotImageTypes>().ToList();
                    snapshotImageTypes.Remove(SnapshotImageTypes.Bmp);
                    return snapshotImageTypes.ToArray();
                }

                // The list is rebuilt on every read from the current camera, so it does not depend
                // on the registered AvailableFileTypesProperty.
                return Enum.GetValues(typeof(SnapshotImageTypes));
            }
        }

        public SnapshotImageTypes FileType
        {
            get { return GetValue<SnapshotImageTypes>(FileTypeProperty); }
            set { SetValue(FileTypeProperty, value); }
        }

        /// <summary>
        /// Loaded from the stored settings, but SetCalculatedFields then recomputes it from
        /// FileType, so the computed value wins.
        /// </summary>
        public bool CompressionSettingVisible
        {
            get { return GetValue<bool>(CompressionSettingVisibleProperty); }
            set { SetValue(CompressionSettingVisibleProperty, value); }
        }

        public Array AvailableMvisxCompressions
        {
            // Offers every value of System.IO.Packaging.CompressionOption, with no filtering by
            // camera or file type.
            get { return Enum.GetValues(typeof(CompressionOption)); }
        }

        public CompressionOption MvisxCompression
        {
            get { return GetValue<CompressionOption>(MvisxCompressionProperty); }
            set { SetValue(MvisxCompressionProperty, value); }
        }

        public int JpegCompression
        {
            get { return GetValue<int>(JpegCompressionProperty); }
            set { SetValue(JpegCompressionProperty, value); }
        }

        public bool TiffCompression
        {
            get { return GetValue<bool>(TiffCompressionProperty); }
            set { SetValue(TiffCompressionProperty, value); }
        }

        public bool SaveSnapshotAsGrayscale
        {
            get { return GetValue<bool>(SaveSnapshotAsGrayscaleProperty); }
            set { SetValue(SaveSnapshotAsGrayscaleProperty, value); }
        }

        public bool CaptureAdditionalSnapshotInTheLastSecond
        {
            get { return GetValue<bool>(CaptureAdditionalSnapshotInTheLastSecondProperty); }
            set { SetValue(CaptureAdditionalSnapshotInTheLastSecondProperty, value); }
        }

        public bool AutoSaveSnapshotToFile
        {
            get { return GetValue<bool>(AutoSaveSnapshotToFileProperty); }
            set { SetValue(AutoSaveSnapshotToFileProperty, value); }
        }

        public string FilePath
        {
            get { return GetValue<string>(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        public bool OpenNewSnapshotsAfterSnap
        {
            get { return GetValue<bool>(OpenNewSnapshotsAfterSnapProperty); }
            set { SetValue(OpenNewSnapshotsAfterSnapProperty, value); }
        }

        public bool OriginalSize
        {
            get { return GetValue<bool>(OriginalSizeProperty); }
            set { SetValue(OriginalSizeProperty, value); }
        }

        /// <summary>
        /// Width and Height are nullable, and a null value is copied unchanged to and from
        /// SnapshotSettings.
        /// </summary>
        public int? Width
        {
            get { return GetValue<int?>(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public int? Height
        {
            get { return GetValue<int?>(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public string Format
        {
            get { return GetValue<string>(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        public string Prefix
        {
            get { return GetValue<string>(PrefixProperty); }
            set { SetValue(PrefixProperty, value); }
        }

        public int InitialCounterValue
        {
            get { return GetValue<int>(InitialCounterValueProperty); }
            set { SetValue(InitialCounterValueProperty, value); }
        }

        public bool SaveRestoreCounterValueAfterClosingApplication
        {
            get { return GetValue<bool>(SaveRestoreCounterValueAfterClosingApplicationProperty); }
            set { SetValue(SaveRestoreCounterValueAfterClosingApplicationProperty, value); }
        }

        /// <summary>
        /// A preview of the generated file name. It is recomputed whenever Format, Prefix or
        /// InitialCounterValue changes, and it is never written back to the settings.
        /// </summary>
        public string Sample
        {
            get { return GetValue<string>(SampleProperty); }
            set { SetValue(SampleProperty, value); }
        }

        public ICatelCommand BrowseCommand
        {
            get { return GetValue<ICatelCommand>(BrowseCommandProperty); }
            set { SetValue(BrowseCommandProperty, value); }
        }

        public ICatelCommand OkCommand
        {
            get { return GetValue<ICatelCommand>(OkCommandProperty); }
            set { SetValue(OkCommandProperty, value); }
        }

        public ICatelCommand CancelCommand
        {
            get { return GetValue<ICatelCommand>(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public ICatelCommand SetToDefaultCommand
        {
            get { return GetValue<ICatelCommand>(SetToDefaultCommandProperty); }
            set { SetValue(SetToDefaultCommandProperty, value); }
        }

        public ICatelCommand SetAsDefaultCommand
        {
            get { return GetValue<ICatelCommand>(SetAsDefaultCommandProperty); }
            set { SetValue(SetAsDefaultCommandProperty, value); }
        }

        public override string Title
        {
            get
            {
                // Builds a resource key of the form "<assembly name>:<class name without
                // ViewModel>:<Title>". For this class the middle part is "SnapshotSettings".
                // Replace removes every occurrence of "ViewModel", and GetType returns the runtime
                // type, so a subclass would look up its own key.
                string resourceString = string.Join(":", Assembly.GetExecutingAssembly().GetName().Name, GetType().Name.Replace("ViewModel", string.Empty), "Title");
                // Shows the localized title followed by the camera name, for example "<localized
                // title> - <camera name>".
                return string.Format("{0} - {1}", languageService.GetString(resourceString, CultureInfo.CurrentUICulture), Camera.Name);
            }
        }

        public static readonly PropertyData AvailableFileTypesProperty = RegisterProperty("AvailableFileTypes", typeof(Array));
        /// <summary>
        /// The callback keeps the compression controls in step with the chosen file type whenever
        /// FileType is changed.
        /// </summary>
        public static readonly PropertyData FileTypeProperty = RegisterProperty("FileType", typeof(SnapshotImageTypes), null, OnFileTypePropertyChanged);

        public static readonly PropertyData CompressionSettingVisibleProperty = RegisterProperty("CompressionSettingVisible", typeof(bool));
        public static readonly PropertyData AvailableMvisxCompressionsProperty = RegisterProperty("AvailableMvisxCompressions", typeof(Array));
        public static readonly PropertyData MvisxCompressionProperty = RegisterProperty("MvisxCompression", typeof(CompressionOption));
        public static readonly PropertyData JpegCompressionProperty = RegisterProperty("JpegCompression", typeof(int));
        public static readonly PropertyData TiffCompressionProperty = RegisterProperty("TiffCompression", typeof(bool));

        public static readonly PropertyData SaveSnapshotAsGrayscaleProperty = RegisterProperty("SaveSnapshotAsGrayscale", typeof(bool));
        public static readonly PropertyData CaptureAdditionalSnapshotInTheLastSecondProperty = RegisterProperty("CaptureAdditionalSnapshotInTheLastSecond", typeof(bool));
        public static readonly PropertyData AutoSaveSnapshotToFileProperty = RegisterProperty("AutoSaveSnapshotToFile", typeof(bool));
        public static readonly PropertyData FilePathProperty = RegisterProperty("FilePath", typeof(string), null, OnFilePathPropertyChanged);
        public static readonly PropertyData OpenNewSnapshotsAfterSnapProperty = RegisterProperty("OpenNewSnapshotsAfterSnap", typeof(bool));
        public static readonly PropertyData OriginalSizeProperty = RegisterProperty("OriginalSize", typeof(bool));
        public static readonly PropertyData WidthProperty = RegisterProperty("Width", typeof(int?));
        public static readonly PropertyData HeightProperty = RegisterProperty("Height", typeof(int?));
        /// <summary>
        /// Format, Prefix and InitialCounterValue all register callbacks that refresh Sample,
        /// because the preview is built from all three.
        /// </summary>
        public static readonly PropertyData FormatProperty = RegisterProperty("Format", typeof(string), null, OnFormatPropertyChanged);
        public static readonly PropertyData PrefixProperty = RegisterProperty("Prefix", typeof(string), null, OnPrefixPropertyChanged);
        public static readonly PropertyData InitialCounterValueProperty = RegisterProperty("InitialCounterValue", typeof(int), null, OnInitialCounterValueChanged);
        public static readonly PropertyData SaveRestoreCounterValueAfterClosingApplicationProperty = RegisterProperty("SaveRestoreCounterValueAfterClosingApplication", typeof(bool));
        public static readonly PropertyData SampleProperty = RegisterProperty("Sample", typeof(string));

        public static readonly PropertyData BrowseCommandProperty = RegisterProperty("BrowseCommand", typeof(ICatelCommand));
        public static readonly PropertyData OkCommandProperty = RegisterProperty("OkCommand", typeof(ICatelCommand));
        public static readonly PropertyData CancelCommandProperty = RegisterProperty("CancelCommand", typeof(ICatelCommand));
        public static readonly PropertyData SetToDefaultCommandProperty = RegisterProperty("SetToDefaultCommand", typeof(ICatelCommand));
        public static readonly PropertyData SetAsDefaultCommandProperty = RegisterProperty("SetAsDefaultCommand", typeof(ICatelCommand));

        #region Callbacks

        /// <summary>
        /// Catel passes the instance whose property changed as sender, so this cast reaches the
        /// right view model.
        /// </summary>
        private static void OnFileTypePropertyChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            var model = (SnapshotSettingsViewModel) sender;
            model.UpdateCompressionSettingVisibleProperty();
        }

        private static void OnFilePathPropertyChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            var model = (SnapshotSettingsViewModel) sender;
        }

        private static void OnFormatPropertyChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            var model = (SnapshotSettingsViewModel) sender;
            model.UpdateSampleProperty();
        }

        private static void OnPrefixPropertyChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            var model = (SnapshotSettingsViewModel) sender;
            model.UpdateSampleProperty();
        }

        private static void OnInitialCounterValueChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            var model = (SnapshotSettingsViewModel) sender;
            model.UpdateSampleProperty();
        }

        #endregion

        #region Command callbacks

        /// <summary>
        /// The folder dialog opens at the current FilePath. FilePath is replaced only when the user
        /// confirms a folder; if the dialog is cancelled, the old path is kept.
        /// </summary>
        private void BrowseCommandExecute()
        {
            selectDirectoryService.InitialDirectory = FilePath;
            selectDirectoryService.ShowNewFolderButton = true;

            if (selectDirectoryService.DetermineDirectory())
                FilePath = selectDirectoryService.DirectoryName;
        }

        private bool IsDataValid()
        {
            // The folder is checked only when auto-save is on. With auto-save off, any path,
            // including one that does not exist, is accepted.
            if (AutoSaveSnapshotToFile && !IsFilePathPropertyValid())
            {
                string message = languageService.GetString(GetType(), "BadFolderPathErrorMessage", CultureInfo.CurrentUICulture);
                // The warning task is not awaited, so the method returns false straight away and
                // the dialog stays open.
                messageService.ShowWarningAsync(message, string.Empty);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs as async void because it is a command handler. If validation fails, nothing is
        /// saved and the view model stays open.
        /// </summary>
        private async void OkCommandExecute()
        {
            if (!IsDataValid())
                return;

            // The session settings are stored before the view model closes with a true result, so
            // they are already saved when the close completes.
            SaveSessionSettings();

            await CloseViewModelAsync(true);
        }

        private async void CancelCommandExecute()
        {
            // Closes with a false result and saves nothing. Edits live only in this view model, so
            // the stored settings stay unchanged.
            await CloseViewModelAsync(false);
        }

        private void SetToDefaultCommandExecute()
        {
            // Reads only the stored defaults and ignores the camera's session settings. Nothing is
            // saved or closed here, so the user must still press Ok to keep the values.
            SnapshotSettings snapshotSettings = settingsService.GetSetting<SnapshotSettings>(nameof(SnapshotSettings));
            LoadSettings(snapshotSettings);
            // This step is needed because LoadSettings copies CompressionSettingVisible after
            // FileType, which overwrites whatever the FileType callback computed.
            SetCalculatedFields();
        }

        private async void SetAsDefaultCommandExecute()
        {
            // Unlike Ok, this runs no folder check before saving.
            SaveSettings();

            await CloseViewModelAsync(true);
        }

        #endregion

        private void LoadSettings()
        {
            // Settings saved for this camera in the session take priority. Only when the session
            // has none does the lookup fall back to the defaults stored under the key
            // "SnapshotSettings".
            SnapshotSettings snapshotSettings = sessionSettingsService.GetSetting<SnapshotSettings>(Camera) ?? settingsService.GetSetting<SnapshotSettings>(nameof(SnapshotSettings));
            LoadSettings(snapshotSettings);
            SetCalculatedFields();
        }

        /// <summary>
        /// Fields are copied one by one, and each assignment runs its callback. Format, Prefix and
        /// InitialCounterValue each rebuild Sample from a partly updated set of values. Because
        /// InitialCounterValue is assigned last, the final Sample uses all three new values.
        /// </summary>
        private void LoadSettings(SnapshotSettings settings)
        {
            FileType = settings.FileType;
            CompressionSettingVisible = settings.CompressionSettingVisible;
            MvisxCompression = settings.MvisxCompression;
            JpegCompression = settings.JpegCompression;
            TiffCompression = settings.TiffCompression;
            SaveSnapshotAsGrayscale = settings.SaveSnapshotAsGrayscale;
            CaptureAdditionalSnapshotInTheLastSecond = settings.CaptureAdditionalSnapshotInTheLastSecond;
            AutoSaveSnapshotToFile = settings.AutoSaveSnapshotToFile;
            FilePath = settings.FilePath;
            OpenNewSnapshotsAfterSnap = settings.OpenNewSnapshotsAfterSnap;
            OriginalSize = settings.OriginalSize;
            Width = settings.Width;
            Height = settings.Height;
            Format = settings.Format;
            Prefix = settings.Prefix;
            InitialCounterValue = settings.InitialCounterValue;
        }

        private void SaveSettings()
        {
            // The same snapshot of values goes to the defaults store under "SnapshotSettings" and
            // to the current camera's session. This means the camera uses it right away, not only
            // cameras loaded later.
            SnapshotSettings settings = CreateAndLoadSettings();
            settingsService.SaveSetting(nameof(SnapshotSettings), settings);
            sessionSettingsService.SaveSetting(Camera, settings);
        }

        private void SaveSessionSettings()
        {
            // Writes only to the current camera's session entry and leaves the stored defaults
            // untouched.
            SnapshotSettings settings = CreateAndLoadSettings();
            sessionSettingsService.SaveSetting(Camera, settings);
        }

        private SnapshotSettings CreateAndLoadSettings()
        {
            // Builds a new object on each call from the current property values. It mirrors
            // LoadSettings, so a new setting must be added here, in LoadSettings and as a
            // registered property, or it will not round-trip.
            return new SnapshotSettings
            {
                FileType = FileType,
                CompressionSettingVisible = CompressionSettingVisible,
                MvisxCompression = MvisxCompression,
                JpegCompression = JpegCompression,
                TiffCompression = TiffCompression,
                SaveSnapshotAsGrayscale = SaveSnapshotAsGrayscale,
                CaptureAdditionalSnapshotInTheLastSecond = CaptureAdditionalSnapshotInTheLastSecond,
                AutoSaveSnapshotToFile = AutoSaveSnapshotToFile,
                FilePath = FilePath,
                OpenNewSnapshotsAfterSnap = OpenNewSnapshotsAfterSnap,
                OriginalSize = OriginalSize,
                Width = Width,
                Height = Height,
                Format = Format,
                Prefix = Prefix,
                InitialCounterValue = InitialCounterValue
            };
        }

        /// <summary>
        /// Re-derives both computed values from the values now loaded, in case the loaded data
        /// overwrote results the change callbacks had produced.
        /// </summary>
        private void SetCalculatedFields()
        {
            UpdateCompressionSettingVisibleProperty();
            UpdateSampleProperty();
        }

        private void UpdateCompressionSettingVisibleProperty()
        {
            // Compression controls are shown only for Mvisx, Jpeg and Tiff. For example, Jpeg
            // gives true and Bmp gives false.
            CompressionSettingVisible = FileType == SnapshotImageTypes.Mvisx || FileType == SnapshotImageTypes.Jpeg || FileType == SnapshotImageTypes.Tiff;
        }

        private void UpdateSampleProperty()
        {
            // The preview is built by the same helper as the snapshot names, from the current
            // format, prefix and starting counter.
            Sample = SnapshotSettingsExtension.GetSnapshotName(Format, Prefix, InitialCounterValue);
        }

        private bool IsFilePathPropertyValid()
        {
            // Directory.Exists returns false for a null, empty or inaccessible path, and a
            // relative path is resolved against the current working directory.
            return Directory.Exists(FilePath);
        }
    }
}
