/*
 * Edits the recording options for a single camera: file type, codec, bitrate, frame rate, file
 * splitting, free-space thresholds, a recording time limit and file naming. Assigning Camera loads
 * that camera's session settings, or the global "RecordingSettings" entry if it has none, into
 * Catel-registered properties. Property-change callbacks keep the codec list and the sample file
 * name in step, and a CalcHub keeps RecordingTime and its hour, minute, second and millisecond
 * fields in sync both ways. The commands write the values back as a RecordingSettings snapshot, to
 * the camera's session only (OK) or to both the global entry and the session (Set as default), and
 * then close the view model.
 */
using Catel.Data;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Camera.Interfaces;
using ElveDex.Common;
using ElveDex.Common.Extensions;
using ElveDex.Common.Models;
using ElveDex.Common.Reflection;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Settings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ElveDex.VideoRecording.UI.ViewModels
{
    /// <summary>
    /// Catel view model for the dialog. Each editable value lives in Catel's property store through
    /// GetValue/SetValue, so change notification and validation come from the base class.
    /// </summary>
    public class RecordingSettingsViewModel : ViewModelBase
    {
        public static readonly string ViewModelUriScheme = "recordingsettings";

        /// <summary>
        /// Catel property registrations. The string names must match the CLR wrappers below.
        /// FileType, Format, Prefix and InitialCounterValue register static change callbacks that
        /// recompute dependent values.
        /// </summary>
        public static readonly PropertyData AvailableFileTypesProperty = RegisterProperty("AvailableFileTypes", typeof(Array));
        /// <summary>
        /// A change of FileType runs OnFileTypePropertyChanged, which reloads AvailableVideoCodecs
        /// for the new container type.
        /// </summary>
        public static readonly PropertyData FileTypeProperty = RegisterProperty("FileType", typeof(VideoFileType), OnFileTypePropertyChanged);
        public static readonly PropertyData AvailableVideoCodecsProperty = RegisterProperty("AvailableVideoCodecs", typeof(Array));
        public static readonly PropertyData VideoCodecProperty = RegisterProperty("VideoCodec", typeof(VideoCodec));
        public static readonly PropertyData AvailableBitratesProperty = RegisterProperty("AvailableBitrates", typeof(Array));
        public static readonly PropertyData BitrateProperty = RegisterProperty("Bitrate", typeof(int));
        public static readonly PropertyData AvailableFrameRatesProperty = RegisterProperty("AvailableFrameRates", typeof(Array));
        public static readonly PropertyData FrameRateProperty = RegisterProperty("FrameRate", typeof(float));
        public static readonly PropertyData SplitFileProperty = RegisterProperty("SplitFile", typeof(bool));
        public static readonly PropertyData SplitSizeProperty = RegisterProperty("SplitSize", typeof(int));
        public static readonly PropertyData SplitSizeUnitsProperty = RegisterProperty("SplitSizeUnits", typeof(FileSizeUnits));
        public static readonly PropertyData WarnFreeSpaceProperty = RegisterProperty("WarnFreeSpace", typeof(int));
        public static readonly PropertyData WarnFreeSpaceUnitsProperty = RegisterProperty("WarnFreeSpaceUnits", typeof(FileSizeUnits));
        public static readonly PropertyData StopRecordFreeSpaceProperty = RegisterProperty("StopRecordFreeSpace", typeof(int));
        public static readonly PropertyData StopRecordFreeSpaceUnitsProperty = RegisterProperty("StopRecordFreeSpaceUnits", typeof(FileSizeUnits));
        public static readonly PropertyData FreezePreviewWhileRecordingProperty = RegisterProperty("FreezePreviewWhileRecording", typeof(bool));
        public static readonly PropertyData LimitRecordingTimeProperty = RegisterProperty("LimitRecordingTime", typeof(bool));
        public static readonly PropertyData RecordingTimeProperty = RegisterProperty("RecordingTime", typeof(TimeSpan));
        public static readonly PropertyData RecordingTimeHoursProperty = RegisterProperty("RecordingTimeHours", typeof(int));
        public static readonly PropertyData RecordingTimeMinutesProperty = RegisterProperty("RecordingTimeMinutes", typeof(int));
        public static readonly PropertyData RecordingTimeSecondsProperty = RegisterProperty("RecordingTimeSeconds", typeof(int));
        public static readonly PropertyData RecordingTimeMillisecondsProperty = RegisterProperty("RecordingTimeMilliseconds", typeof(int));
        public static readonly PropertyData FilePathProperty = RegisterProperty("FilePath", typeof(string));
        /// <summary>
        /// Format, Prefix and InitialCounterValue each route their changes to UpdateSampleProperty,
        /// so Sample always shows the name built from the current trio.
        /// </summary>
        public static readonly PropertyData FormatProperty = RegisterProperty("Format", typeof(string), OnFormatPropertyChanged);
        public static readonly PropertyData PrefixProperty = RegisterProperty("Prefix", typeof(string), OnPrefixPropertyChanged);
        public static readonly PropertyData InitialCounterValueProperty = RegisterProperty("InitialCounterValue", typeof(int), OnInitialCounterValueChanged);
        /// <summary>
        /// Sample is derived and is only ever written by UpdateSampleProperty; it is never loaded
        /// from or saved to RecordingSettings.
        /// </summary>
        public static readonly PropertyData SampleProperty = RegisterProperty("Sample", typeof(string));

        public static readonly PropertyData BrowseCommandProperty = RegisterProperty("BrowseCommand", typeof(ICatelCommand));
        public static readonly PropertyData OkCommandProperty = RegisterProperty("OkCommand", typeof(ICatelCommand));
        public static readonly PropertyData CancelCommandProperty = RegisterProperty("CancelCommand", typeof(ICatelCommand));
        public static readonly PropertyData SetToDefaultCommandProperty = RegisterProperty("SetToDefaultCommand", typeof(ICatelCommand));
        public static readonly PropertyData SetAsDefaultCommandProperty = RegisterProperty("SetAsDefaultCommand", typeof(ICatelCommand));

        /// <summary>
        /// Built once in the constructor. Queried for the file-type list and for the codecs that go
        /// with the selected FileType.
        /// </summary>
        private readonly VideoContainerInfoProvider encoderContainersProvider;
        private readonly ILanguageService languageService;
        private readonly IMessageService messageService;
        /// <summary>
        /// Kept as a field so the handler registrations made in the constructor stay referenced for
        /// the view model's lifetime.
        /// </summary>
        private readonly CalcHub<RecordingSettingsViewModel> recordingTimeCalcHub;
        private readonly ISelectDirectoryService selectDirectoryService;
        private readonly ISessionSettingsService sessionSettingsService;
        private readonly ISettingsService settingsService;

        /// <summary>
        /// Backing field for Camera. It also serves as the key for per-camera session settings.
        /// </summary>
        private ICamera camera;

        public RecordingSettingsViewModel(ISelectDirectoryService selectDirectoryService,
                                          ISettingsService settingsService,
                                          IMessageService messageService,
                                          ILanguageService languageService,
                                          ISessionSettingsService sessionSettingsService)
        {
            this.selectDirectoryService = selectDirectoryService;
            this.settingsService = settingsService;
            this.messageService = messageService;
            this.languageService = languageService;
            this.sessionSettingsService = sessionSettingsService;

            // Commands are created before any settings are loaded, so they are bound even while
            // Camera is still unset.
            BrowseCommand = new Command(BrowseCommandExecute);
            OkCommand = new Command(OkCommandExecute);
            CancelCommand = new Command(CancelCommandExecute);
            SetToDefaultCommand = new Command(SetToDefaultCommandExecute);
            SetAsDefaultCommand = new Command(SetAsDefaultCommandExecute);

            encoderContainersProvider = new VideoContainerInfoProvider();
            // Without a FileType argument, the initial codec list is the provider's unfiltered
            // set; it is narrowed once a camera's settings load.
            AvailableFileTypes = encoderContainersProvider.GetAvailableFileTypes();
            AvailableVideoCodecs = encoderContainersProvider.GetAvailableCodecs();

            // Each registration pairs a source property, a target property and a function giving
            // the target's value. The first four split RecordingTime into parts. For example,
            // 01:30:05.250 yields Hours 1, Minutes 30, Seconds 5 and Milliseconds 250. The last
            // four rebuild RecordingTime from one edited part plus the other current parts. Days
            // is carried over from RecordingTime.Days, because TimeSpan.Hours only spans 0 to 23.
            // The TimeSpan constructor normalises overflow: entering 90 minutes on 01:00:00 gives
            // 02:30:00, which then flows back into the part fields.
            recordingTimeCalcHub = new CalcHub<RecordingSettingsViewModel>(this)
                                   .RegisterHandler(x => x.RecordingTime, x => x.RecordingTimeHours, () => RecordingTime.Hours)
                                   .RegisterHandler(x => x.RecordingTime, x => x.RecordingTimeMinutes, () => RecordingTime.Minutes)
                                   .RegisterHandler(x => x.RecordingTime, x => x.RecordingTimeSeconds, () => RecordingTime.Seconds)
                                   .RegisterHandler(x => x.RecordingTime, x => x.RecordingTimeMilliseconds, () => RecordingTime.Milliseconds)
                                   .RegisterHandler(x => x.RecordingTimeHours, x => x.RecordingTime,
                                                    () => new TimeSpan(RecordingTime.Days, RecordingTimeHours, RecordingTime.Minutes,
                                                                       RecordingTime.Seconds, RecordingTime.Milliseconds))
                                   .RegisterHandler(x => x.RecordingTimeMinutes, x => x.RecordingTime,
                                                    () => new TimeSpan(RecordingTime.Days, RecordingTime.Hours, RecordingTimeMinutes, RecordingTime.Seconds,
                                                                       RecordingTime.Milliseconds))
                                   .RegisterHandler(x => x.RecordingTimeSeconds, x => x.RecordingTime,
                                                    () => new TimeSpan(RecordingTime.Days, RecordingTime.Hours, RecordingTime.Minutes,
                                                                       RecordingTimeSeconds, RecordingTime.Milliseconds))
                                   .RegisterHandler(x => x.RecordingTimeMilliseconds, x => x.RecordingTime,
                                                    () => new TimeSpan(RecordingTime.Days, RecordingTime.Hours, RecordingTime.Minutes,
                                                                       RecordingTime.Seconds, RecordingTimeMilliseconds));
        }

        /// <summary>
        /// The camera the dialog edits. Setting a different instance reloads every field for that
        /// camera; assigning the same instance again does nothing, so unsaved edits survive.
        /// </summary>
        public ICamera Camera
        {
            get { return camera; }
            set
            {
                if (camera == value)
                {
                    return;
                }

                camera = value;
                LoadSettings();
            }
        }

        public Array AvailableFileTypes
        {
            get { return GetValue<Array>(AvailableFileTypesProperty); }
            set { SetValue(AvailableFileTypesProperty, value); }
        }

        public VideoFileType FileType
        {
            get { return GetValue<VideoFileType>(FileTypeProperty); }
            set { SetValue(FileTypeProperty, value); }
        }

        public Array AvailableVideoCodecs
        {
            get { return GetValue<Array>(AvailableVideoCodecsProperty); }
            set { SetValue(AvailableVideoCodecsProperty, value); }
        }

        public VideoCodec VideoCodec
        {
            get { return GetValue<VideoCodec>(VideoCodecProperty); }
            set { SetValue(VideoCodecProperty, value); }
        }

        /// <summary>
        /// Returns a fresh fixed array on every read. It does not go through
        /// AvailableBitratesProperty, so the list cannot be changed through the property store.
        /// </summary>
        public Array AvailableBitrates
        {
            get { return new[] { 128, 256, 512, 1024, 2048, 4096 }; }
        }

        public int Bitrate
        {
            get { return GetValue<int>(BitrateProperty); }
            set { SetValue(BitrateProperty, value); }
        }

        /// <summary>
        /// A fixed list of frame-rate choices, rebuilt on each read like AvailableBitrates.
        /// </summary>
        public Array AvailableFrameRates
        {
            get { return new float[] { 0, 10, 12, 15, 24, 25, 30, 50, 60 }; }
        }

        public float FrameRate
        {
            get { return GetValue<float>(FrameRateProperty); }
            set { SetValue(FrameRateProperty, value); }
        }

        public bool SplitFile
        {
            get { return GetValue<bool>(SplitFileProperty); }
            set { SetValue(SplitFileProperty, value); }
        }

        public int SplitSize
        {
            get { return GetValue<int>(SplitSizeProperty); }
            set { SetValue(SplitSizeProperty, value); }
        }

        public Array AvailableSplitSizeUnits
        {
            // Enumerable.Range(start, 2) yields two consecutive integers. This gives Megabyte and
            // the FileSizeUnits value numerically one above it. Enum members below Megabyte are
            // never offered.
            get { return Enumerable.Range((int)FileSizeUnits.Megabyte, 2).Select(x => (FileSizeUnits)x).ToArray(); }
        }

        public FileSizeUnits SplitSizeUnits
        {
            get { return GetValue<FileSizeUnits>(SplitSizeUnitsProperty); }
            set { SetValue(SplitSizeUnitsProperty, value); }
        }

        public int WarnFreeSpace
        {
            get { return GetValue<int>(WarnFreeSpaceProperty); }
            set { SetValue(WarnFreeSpaceProperty, value); }
        }

        public Array AvailableWarnFreeSpaceUnits
        {
            // The same two-unit choice as AvailableSplitSizeUnits, computed separately.
            get { return Enumerable.Range((int)FileSizeUnits.Megabyte, 2).Select(x => (FileSizeUnits)x).ToArray(); }
        }

        public FileSizeUnits WarnFreeSpaceUnits
        {
            get { return GetValue<FileSizeUnits>(WarnFreeSpaceUnitsProperty); }
            set { SetValue(WarnFreeSpaceUnitsProperty, value); }
        }

        public int StopRecordFreeSpace
        {
            get { return GetValue<int>(StopRecordFreeSpaceProperty); }
            set { SetValue(StopRecordFreeSpaceProperty, value); }
        }

        public Array AvailableStopRecordFreeSpaceUnits
        {
            // The same two-unit choice again, for the stop-recording threshold.
            get { return Enumerable.Range((int)FileSizeUnits.Megabyte, 2).Select(x => (FileSizeUnits)x).ToArray(); }
        }

        public FileSizeUnits StopRecordFreeSpaceUnits
        {
            get { return GetValue<FileSizeUnits>(StopRecordFreeSpaceUnitsProperty); }
            set { SetValue(StopRecordFreeSpaceUnitsProperty, value); }
        }

        public bool FreezePreviewWhileRecording
        {
            get { return GetValue<bool>(FreezePreviewWhileRecordingProperty); }
            set { SetValue(FreezePreviewWhileRecordingProperty, value); }
        }

        public bool LimitRecordingTime
        {
            get { return GetValue<bool>(LimitRecordingTimeProperty); }
            set { SetValue(LimitRecordingTimeProperty, value); }
        }

        /// <summary>
        /// The single value stored in RecordingSettings. The four part properties below are kept in
        /// sync with it by recordingTimeCalcHub.
        /// </summary>
        public TimeSpan RecordingTime
        {
            get { return GetValue<TimeSpan>(RecordingTimeProperty); }
            set { SetValue(RecordingTimeProperty, value); }
        }

        public int RecordingTimeHours
        {
            get { return GetValue<int>(RecordingTimeHoursProperty); }
            set { SetValue(RecordingTimeHoursProperty, value); }
        }

        public int RecordingTimeMinutes
        {
            get { return GetValue<int>(RecordingTimeMinutesProperty); }
            set { SetValue(RecordingTimeMinutesProperty, value); }
        }

        public int RecordingTimeSeconds
        {
            get { return GetValue<int>(RecordingTimeSecondsProperty); }
            set { SetValue(RecordingTimeSecondsProperty, value); }
        }

        public int RecordingTimeMilliseconds
        {
            get { return GetValue<int>(RecordingTimeMillisecondsProperty); }
            set { SetValue(RecordingTimeMillisecondsProperty, value); }
        }

        public string FilePath
        {
            get { return GetValue<string>(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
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

        /// <summary>
        /// Builds a localisation key from three colon-joined parts: the executing assembly's name,
        /// the runtime type name with "ViewModel" removed ("RecordingSettings" here) and "Title".
        /// The translated text is then suffixed with " - " and the camera's name. GetType() is the
        /// runtime type, so a subclass would look up a different key.
        /// </summary>
        public override string Title
        {
            get
            {
                string key = string.Join(":", Assembly.GetExecutingAssembly().GetName().Name, GetType().Name.Replace("ViewModel", string.Empty), "Title");
                return string.Format("{0} - {1}", languageService.GetString(key, CultureInfo.CurrentUICulture), Camera.Name);
            }
        }

        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            // The time limit is only checked when limiting is enabled, so a zero RecordingTime is
            // accepted while LimitRecordingTime is false. The error is attached to the checkbox
            // property rather than to RecordingTime.
            if (LimitRecordingTime && RecordingTime <= TimeSpan.Zero)
            {
                var validationResult = FieldValidationResult.CreateError(LimitRecordingTimeProperty, "Recording time must be grater than zero");
                validationResults.Add(validationResult);
            }
        }

        private static void OnFileTypePropertyChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            // The callback is static because it belongs to the static registration, so it casts
            // the sender to reach the instance.
            var instance = (RecordingSettingsViewModel)sender;
            instance.RefreshAvailableCompressors();
        }

        private static void OnFormatPropertyChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            var instance = (RecordingSettingsViewModel)sender;
            instance.UpdateSampleProperty();
        }

        private static void OnPrefixPropertyChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            var instance = (RecordingSettingsViewModel)sender;
            instance.UpdateSampleProperty();
        }

        private static void OnInitialCounterValueChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            var instance = (RecordingSettingsViewModel)sender;
            instance.UpdateSampleProperty();
        }

        private void BrowseCommandExecute()
        {
            // Opens the folder picker at the current FilePath, and FilePath changes only when the
            // user confirms a folder.
            selectDirectoryService.InitialDirectory = FilePath;
            selectDirectoryService.ShowNewFolderButton = true;
            if (selectDirectoryService.DetermineDirectory())
            {
                FilePath = selectDirectoryService.DirectoryName;
            }
        }

        private async void OkCommandExecute()
        {
            // The short-circuit means the folder-existence check and its warning only run after
            // Catel validation succeeds. Nothing is saved unless both pass.
            if (ValidateViewModel() && ValidateFilePathProperty())
            {
                // OK stores the values only in the camera's session, so the global
                // "RecordingSettings" entry is left unchanged.
                SaveSessionSettings();
                // Closing with true marks the dialog as accepted; Cancel closes with false.
                await CloseViewModelAsync(true);
            }
        }

        private async void CancelCommandExecute()
        {
            // No settings are written here. The edited values stay only in this view model
            // instance.
            await CloseViewModelAsync(false);
        }

        private void SetToDefaultCommandExecute()
        {
            // Fetches the global settings object and has it load its defaults through the settings
            // service. Those values are then applied to the fields without saving anything, so the
            // user can still confirm or cancel.
            var settings = settingsService.GetSetting<RecordingSettings>("RecordingSettings");
            settings.LoadDefaultValues(settingsService);
            // FileType is assigned first inside LoadSettings, so its callback refreshes the codec
            // list if the type changed.
            LoadSettings(settings);

            // Recomputes Sample after all fields are assigned, so it matches the final Format,
            // Prefix and InitialCounterValue combination.
            SetCalculatedFields();
        }

        private async void SetAsDefaultCommandExecute()
        {
            // Writes the values both as the global default and as this camera's session settings,
            // then closes as accepted.
            SaveSettings();
            await CloseViewModelAsync(true);
        }

        private void RefreshAvailableCompressors()
        {
            // Filters the codec list by the current container type. VideoCodec itself is left as
            // it was.
            AvailableVideoCodecs = encoderContainersProvider.GetAvailableCodecs(FileType);
        }

        private void LoadSettings()
        {
            // Session settings for this camera take priority. The global "RecordingSettings" entry
            // is the fallback whenever the session lookup returns null.
            var settings = (sessionSettingsService.GetSetting<RecordingSettings>(Camera) ?? settingsService.GetSetting<RecordingSettings>("RecordingSettings"));
            LoadSettings(settings);
            // The codec list is set explicitly here, so it matches FileType even when loading did
            // not change FileType and so raised no callback.
            AvailableVideoCodecs = encoderContainersProvider.GetAvailableCodecs(FileType);

            SetCalculatedFields();
        }

        private void LoadSettings(RecordingSettings settings)
        {
            // FileType is set before VideoCodec, so the codec list is already narrowed to the new
            // container when the codec is applied. Assigning RecordingTime updates its four part
            // fields through the hub, and each of the last three assignments refreshes Sample.
            FileType = settings.FileType;
            VideoCodec = settings.VideoCodec;
            Bitrate = settings.Bitrate;
            FrameRate = settings.FrameRate;
            SplitFile = settings.SplitFile;
            SplitSize = settings.SplitSize;
            SplitSizeUnits = settings.SplitSizeUnits;
            WarnFreeSpace = settings.WarnFreeSpace;
            WarnFreeSpaceUnits = settings.WarnFreeSpaceUnits;
            StopRecordFreeSpace = settings.StopRecordFreeSpace;
            StopRecordFreeSpaceUnits = settings.StopRecordFreeSpaceUnits;
            FreezePreviewWhileRecording = settings.FreezePreviewWhileRecording;
            LimitRecordingTime = settings.LimitRecordingTime;
            RecordingTime = settings.RecordingTime;
            FilePath = settings.FilePath;
            Format = settings.Format;
            Prefix = settings.Prefix;
            InitialCounterValue = settings.InitialCounterValue;
        }

        private void SaveSettings()
        {
            // Shares CreateAndLoadSettings with SaveSessionSettings, so both destinations receive
            // the same snapshot.
            var settings = CreateAndLoadSettings();
            settingsService.SaveSetting("RecordingSettings", settings);
            // The session copy is updated too, so the camera uses the new defaults at once rather
            // than a stale session entry.
            sessionSettingsService.SaveSetting(Camera, settings);
        }

        private void SaveSessionSettings()
        {
            var settings = CreateAndLoadSettings();
            sessionSettingsService.SaveSetting(Camera, settings);
        }

        private RecordingSettings CreateAndLoadSettings()
        {
            // A new RecordingSettings is built on each call and copies the same fields that
            // LoadSettings(RecordingSettings) reads. A setting added to one list must be added to
            // the other to survive a save and reload.
            return new RecordingSettings
            {
                FileType = FileType,
                VideoCodec = VideoCodec,
                Bitrate = Bitrate,
                FrameRate = FrameRate,
                SplitFile = SplitFile,
                SplitSize = SplitSize,
                SplitSizeUnits = SplitSizeUnits,
                WarnFreeSpace = WarnFreeSpace,
                WarnFreeSpaceUnits = WarnFreeSpaceUnits,
                StopRecordFreeSpace = StopRecordFreeSpace,
                StopRecordFreeSpaceUnits = StopRecordFreeSpaceUnits,
                FreezePreviewWhileRecording = FreezePreviewWhileRecording,
                LimitRecordingTime = LimitRecordingTime,
                RecordingTime = RecordingTime,
                FilePath = FilePath,
                Format = Format,
                Prefix = Prefix,
                InitialCounterValue = InitialCounterValue
            };
        }

        /// <summary>
        /// Single place for values derived from other fields, called after a bulk load. Sample is
        /// currently the only one.
        /// </summary>
        private void SetCalculatedFields()
        {
            UpdateSampleProperty();
        }

        private void UpdateSampleProperty()
        {
            // The sample name is built by the shared RecordingSettingsExtension helper from
            // Format, Prefix and InitialCounterValue.
            Sample = RecordingSettingsExtension.GetRecordingName(Format, Prefix, InitialCounterValue);
        }

        private bool ValidateFilePathProperty()
        {
            // Directory.Exists returns false for a null, empty or nonexistent path, so any of
            // these blocks OK.
            if (Directory.Exists(FilePath))
            {
                return true;
            }

            // The warning text is looked up under "BadFolderPathErrorMessage" for this view
            // model's type in the current UI culture.
            string message = LanguageServiceExtensions.GetString(languageService, GetType(), "BadFolderPathErrorMessage", CultureInfo.CurrentUICulture);
            // The warning is started without being awaited. The method returns false at once and
            // the dialog stays open.
            messageService.ShowWarningAsync(message);
            return false;
        }
    }
}
