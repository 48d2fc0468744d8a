/*
 * Simulates a camera by turning the ticks of a variable timer into synthetic frames from a noise,
 * cells or flame generator. Settings items reach the properties through getter and setter lambdas,
 * and each property change makes OnPropertyChanged rebuild the generator from the current sample
 * type, resolution, pixel format and frame rate. The emulator field is written by those setters
 * and read on the timer thread once per tick. The constructor's order matters: fields, then
 * settings, then Reset, then the timer, then FrameStream.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Windows.Media;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Camera.Emulator.Cells;
using ElveDex.Camera.Emulator.Flame;
using ElveDex.Camera.Emulator.Noise;
using ElveDex.Camera.Emulator.ViewModels;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.Emulator {
    public class EmulatorCameraDevice : ICameraDevice, INotifyPropertyChanged, IDisposable {
        private readonly CameraSettingEnum pixelFormatSetting;
        /// <summary>
        /// Replaced as a whole on each property change and set to null by the SampleType setter;
        /// the stream reads it once per tick, so a tick sees either the old instance, the new one
        /// or null.
        /// </summary>
        private IVideoEmulator emulator;
        /// <summary>
        /// Each tick lasts 1 / frameRate seconds, so the rate must stay above zero; every listed
        /// rate is.
        /// </summary>
        private Single frameRate;
        private readonly CameraSettingEnum frameRateSetting;
        private String friendlyName;

        /// <summary>
        /// True exactly while FrameStream's shared subscription is alive.
        /// </summary>
        private Boolean isVideoStreamingOn;
        private PixelFormat pixelFormat;
        private IResolution resolution;
        private readonly CameraSettingEnum resolutionSetting;
        private SampleType sampleType;
        private readonly CameraSettingEnum sampleTypeSetting;
        /// <summary>
        /// Its Interval follows FrameRate once it exists; each value it emits leads to one GetFrame
        /// call.
        /// </summary>
        private readonly VariableTimer tickGenerator;
        /// <summary>
        /// Replays the last value, so a Dispose before anyone subscribes still ends later
        /// subscriptions through TakeUntil.
        /// </summary>
        private readonly ISubject<Unit> cancellation = new ReplaySubject<Unit>(1);

        #region Events

        /// <summary>
        /// The empty-delegate initialisers let these events be raised without a null check, as the
        /// Resolution setter does.
        /// </summary>
        public event EventHandler<EventArgs> ResolutionChanged = delegate { };

        public event EventHandler<EventArgs> Disconnected = delegate { };

        public event EventHandler<EventArgs> Initialized = delegate { };

        public event EventHandler<ButtonPressedEventArgs> ButtonPressed = delegate { };

        #endregion

        #region Constructors

        public EmulatorCameraDevice(String serialNumber, String friendlyName = null) {
            // Fields are set directly before the settings exist, because every property change
            // rebuilds the emulator from these values.
            pixelFormat = AvailablePixelFormats.First();
            // AvailableFrameRates is a non-generic Array, so OfType<Single> is needed before
            // First; this gives 10 fps, which Reset later replaces.
            frameRate = AvailableFrameRates.OfType<Single>().First();
            resolution = AvailableResolutions.First();

            SerialNumber = serialNumber;
            // Unless both arguments are null, this setter runs OnPropertyChanged, so an emulator
            // is first built here from the fields above and the SampleType field's default value.
            FriendlyName = friendlyName ?? serialNumber;
            // Set once and not tied to FriendlyName, so a rename through the CameraName setting
            // leaves it unchanged.
            ManufacturerDeviceName = friendlyName ?? serialNumber;

            // AdvancedSettingsCommandCanExecute returns true, so this command is always enabled.
            var advancedSettings = new Command<IntPtr>(DoAdvancedSettings, AdvancedSettingsCommandCanExecute);
            // The settings must exist before Reset, which writes every value through them.
            CameraSettingItems = new ICameraSettingItem[] {
                new CameraSettingCommand(CommonSettingsIdentities.AdvancedSettings, advancedSettings),
                sampleTypeSetting = new CameraSettingEnum(EmulatorSettingsIdentities.SampleType,
                    AvailableSampleTypes,
                    () => SampleType,
                    x => SampleType = (SampleType) x),
                frameRateSetting = new CameraSettingEnum(EmulatorSettingsIdentities.FrameRate,
                    AvailableFrameRates,
                    () => FrameRate,
                    x => FrameRate = (Single) x),
                pixelFormatSetting = new CameraSettingEnum(CommonSettingsIdentities.PixelFormat,
                    AvailablePixelFormats,
                    () => PixelFormat,
                    x => PixelFormat = (PixelFormat) x),
                resolutionSetting = new CameraSettingEnum(CommonSettingsIdentities.Resolution,
                    AvailableResolutions,
                    () => Resolution,
                    x => Resolution = (IResolution) x),
                new CameraSettingString(CommonSettingsIdentities.CameraName,
                    () => FriendlyName,
                    newName => FriendlyName = newName)
            };


            // Runs before tickGenerator exists, so the FrameRate setter skips the interval update
            // here. The timer below then starts with the rate Reset chose.
            Reset();

            // Enabled at construction; frames are still made only while FrameStream has a
            // subscriber, since GetFrame runs inside that subscription.
            tickGenerator = new VariableTimer() {
                Interval = TimeSpan.FromSeconds(1f / FrameRate),
                Enabled = true
            };

            // RefCount shares one stream: the first subscriber runs StartStreaming, and the last
            // one leaving runs StopStreaming. Frames are produced on the timer thread. Ticks that
            // find no emulator are dropped.
            FrameStream = Observable.Using(StartStreaming, _ => tickGenerator.Select(x => emulator).Where(current => current != null)
                .Select(current => current.GetFrame(DateTime.Now)))
                .TakeUntil(cancellation)
                .Publish()
                .RefCount();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns a new array on each call. Reset relies on index 6 being 50 fps, a 20 ms
        /// interval.
        /// </summary>
        public Array AvailableFrameRates {
            get {
                return new[] {
                    10f,
                    12f,
                    15f,
                    24f,
                    25f,
                    30f,
                    50f,
                    60f
                };
            }
        }

        public String FriendlyName {
            get {
                return friendlyName;
            }
            // An unchanged name returns early and builds no emulator.
            private set {
                if (friendlyName == value) {
                    return;
                }

                friendlyName = value;
                OnPropertyChanged();
            }
        }

        public String ManufacturerDeviceName { get; }

        public Boolean IsVideoStreamingOn {
            get {
                return isVideoStreamingOn;
            }
            private set {
                if (isVideoStreamingOn == value) {
                    return;
                }

                isVideoStreamingOn = value;
                OnPropertyChanged();
            }
        }

        public Single FrameRate {
            get {
                return frameRate;
            }
            private set {
                // Exact float comparison; a value equal to the current rate returns early and
                // leaves the timer and emulator untouched.
                if (frameRate == value) {
                    return;
                }

                frameRate = value;
                // Null only during the constructor's Reset call; afterwards each change retimes
                // the ticks, e.g. 25 fps gives 1 / 25 s = 40 ms.
                if (tickGenerator != null) {
                    tickGenerator.Interval = TimeSpan.FromSeconds(1f / value);
                }
                OnPropertyChanged();
            }
        }

        public IResolution Resolution {
            get {
                return resolution;
            }
            set {
                // Compared with Equals, so an equal resolution from a new instance causes no
                // rebuild. ResolutionChanged fires before PropertyChanged.
                if (Equals(resolution, value)) {
                    return;
                }

                resolution = value;
                // Raised before OnPropertyChanged, so handlers run while the emulator still has
                // the old size.
                ResolutionChanged(this, EventArgs.Empty);
                OnPropertyChanged();
            }
        }

        public PixelFormat PixelFormat {
            get {
                return pixelFormat;
            }
            private set {
                if (pixelFormat == value) {
                    return;
                }

                pixelFormat = value;
                OnPropertyChanged();
            }
        }

        public SampleType SampleType {
            get {
                return sampleType;
            }
            set {
                // No equality check, so setting the same type still rebuilds the emulator.
                sampleType = value;
                // Cleared first, so a tick that arrives before the rebuild below is dropped by the
                // stream's null filter and not served by the old generator type.
                emulator = null;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reports the configured rate, not a measured one.
        /// </summary>
        public Single CurrentFps {
            get {
                return FrameRate;
            }
        }

        public IObservable<IFrame> FrameStream { get; }

        public Array AvailableSampleTypes {
            get {
                return Enum.GetValues(typeof(SampleType));
            }
        }

        public IEnumerable<IResolution> AvailableResolutions {
            get {
                // Each enumeration yields new Resolution objects, all 4:3, smallest first; First
                // therefore gives 320x240.
                yield return new Resolution(320, 240);
                yield return new Resolution(640, 480);
                yield return new Resolution(800, 600);
                yield return new Resolution(1280, 960);
            }
        }

        public IEnumerable<PixelFormat> AvailablePixelFormats {
            get {
                // First gives Rgb24, the default used by both the constructor and Reset.
                yield return PixelFormats.Rgb24;
                yield return PixelFormats.Gray8;
            }
        }

        public Boolean IsAutoWhiteBalanceRunning {
            get {
                return false;
            }
        }

        public Boolean IsAutoExposureRunning {
            get {
                return false;
            }
        }

        public String SerialNumber { get; }

        public Boolean IsAvailable {
            get {
                return true;
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Backed by a fixed-size array, so Add or Remove on this collection throws
        /// NotSupportedException.
        /// </summary>
        public ICollection<ICameraSettingItem> CameraSettingItems { get; }

        public CameraCapabilities Capabilities { get; }

        /// <summary>
        /// Ends FrameStream for all subscribers. The timer thread keeps running.
        /// </summary>
        public void Dispose() {
            cancellation.OnNext(Unit.Default);
        }

        /// <summary>
        /// async void: the caller cannot await the dialog or catch its exceptions.
        /// </summary>
        public async void ShowSettingsWindow(IntPtr parentWindowHandle) {
            // Catel builds the view model with this device as a constructor argument, so the
            // dialog works on this instance.
            var vm = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<SettingsWindowViewModel>(this);
            var svc = ServiceLocator.Default.ResolveType<IUIVisualizerService>();
            // The dialog's result is not read.
            var result = await svc.ShowDialogAsync(vm);
        }

        public void DoAdvancedSettings(IntPtr winHndlr) {
            // Target of the AdvancedSettings command; ShowSettingsWindow returns to this caller at
            // its first await.
            ShowSettingsWindow(winHndlr);
        }

        public Boolean AdvancedSettingsCommandCanExecute(IntPtr winHndlr) {
            return true;
        }

        public void Reset() {
            // SampleType is written first and, having no equality check, rebuilds the emulator
            // even when it is already Cells.
            sampleTypeSetting.Value = SampleType.Cells;
            // Index 6 of AvailableFrameRates, 50 fps.
            frameRateSetting.Value = (Single) AvailableFrameRates.GetValue(6);
            // The fresh 320x240 instance compares equal to a current 320x240 resolution, so that
            // case skips the rebuild.
            resolutionSetting.Value = AvailableResolutions.First();
            pixelFormatSetting.Value = AvailablePixelFormats.First();
        }

        public void SetAsDefault() {}

        /// <summary>
        /// Every property change, including the name and streaming flag, replaces the emulator
        /// before listeners are told.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] String propertyName = null) {
            InitializeEmulator();
            // Null-conditional because PropertyChanged, unlike the events above, has no
            // empty-delegate default.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static IVideoEmulator CreateEmulator(
            SampleType sampleType,
            Int32 width,
            Int32 height,
            PixelFormat pixelFormat,
            Double frameRate) {
            // frameRate is passed only to the cells generator; the noise generator is built
            // without it.
            switch (sampleType) {
                case SampleType.Noise:
                    return new NoiseEmulator(width, height, pixelFormat);
                case SampleType.Cells:
                    return new CellsEmulator(width, height, pixelFormat, frameRate);

                case SampleType.Flame:
                    // One zoom step per 19200 pixels, square-rooted: 640x480 gives 307200 / 19200
                    // = 16, so zoom 4. 320x240 gives 2. Max keeps it at least 1.
                    var maxZoom = (Int32) Math.Sqrt(Math.Max(1, width * height / 19200));
                    // 1280x960 gives 64 and zoom 8. Integer division truncates before the root and
                    // the cast truncates after it, so 1000x1000 gives 52, root 7.2, zoom 7. A new
                    // 256-entry palette is built each time a flame generator is created.
                    return new FlameSimulator(width, height, maxZoom, pixelFormat, new FlamePalette(256).ToArray(), 5, 20);

                default:
                    // Reached only for a SampleType value with no emulator.
                    throw new InvalidOperationException();
            }
        }

        private void InitializeEmulator() {
            // With a null Resolution no emulator exists, and every tick is dropped until one is
            // set.
            emulator = Resolution != null ? CreateEmulator(SampleType, Resolution.Width, Resolution.Height, PixelFormat, FrameRate) : null;
        }

        private IDisposable StartStreaming() {
            // Runs on the first subscription through RefCount; setting the flag also rebuilds the
            // emulator through OnPropertyChanged.
            IsVideoStreamingOn = true;
            // Disposed when the last subscriber leaves or when TakeUntil ends the stream after
            // Dispose.
            return Disposable.Create(StopStreaming);
        }

        private void StopStreaming() {
            // Like the start, clearing the flag rebuilds the emulator and notifies listeners.
            IsVideoStreamingOn = false;
        }
    }
}
