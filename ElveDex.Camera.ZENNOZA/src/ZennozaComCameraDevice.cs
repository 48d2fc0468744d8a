/*
 * Wraps a camera interface as an ICameraDevice. On construction it applies the last-used settings
 * stored under the camera's serial number and exposes each adjustable parameter as a setting item
 * that writes to both the camera and the stored "Last" set. Grabbed frames are published as one
 * shared observable, whose pixel data comes from a named memory-mapped file opened by serial
 * number; it is copied out, or flipped and rotated, only when a consumer first reads it. Streaming
 * starts with the first frame subscriber and stops when the last one leaves. The streaming flag
 * also decides which settings may change and whether auto exposure or auto white balance can run.
 * Release cancels the stream, disconnects and disposes the camera, then frees the mapped memory
 * and the unmanaged buffer.
 */
namespace ElveDex.Camera.ZENNOZA
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO.MemoryMappedFiles;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media;
    using Com.Interfaces;
    using Common;
    using Common.Commands;
    using Common.Com.Interfaces;
    using Common.Services.Settings;
    using Interfaces;
    using Catel.IoC;
    using Catel.Services;
    using ViewModels;

    /// <summary>
    /// Shared state: the cached resolution and pixel format are cleared to null whenever the camera
    /// may report a different value, and the next getter call re-queries the camera.
    /// </summary>
    public class ZennozaComCameraDevice : ICameraDevice, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// View over the whole shared mapping; its raw handle is the source address of every
        /// frame's pixel data in OnFrameGrabbed.
        /// </summary>
        private readonly MemoryMappedViewAccessor accessor;

        private readonly object autoExposureStateSync = new object();

        private readonly object autoWhiteBalanceStateSync = new object();

        /// <summary>
        /// A replay buffer of one means a frame subscription made after Release still receives the
        /// signal, so TakeUntil completes it at once instead of starting the camera.
        /// </summary>
        private readonly ISubject<Unit> cancellation = new ReplaySubject<Unit>(1);

        /// <summary>
        /// Feeds the pixel format setting item with the current streaming flag; seeded with false
        /// in the constructor and updated on every start and stop.
        /// </summary>
        private readonly Subject<bool> pixelFormatSettingChangeableSubject = new Subject<bool>();

        private readonly Subject<bool> resolutionSettingChangeableSubject = new Subject<bool>();

        private readonly string serialNumber;
        private readonly ISettingsService settingsService;

        private readonly MemoryMappedFile sharedMemory;

        /// <summary>
        /// Holds a Default and a Last settings set; LoadSettings hooks both so any Changed event
        /// saves the whole set under the serial number.
        /// </summary>
        private CameraSettingsSet camSettings;

        /// <summary>
        /// Int flag for Interlocked.CompareExchange in Release, so teardown runs at most once even
        /// if Dispose and the finalizer race.
        /// </summary>
        private int disposed;

        private string friendlyName;

        private bool isAutoExplosureOn;

        private bool isAutoWhiteBalanceOn;

        private bool isVideoStreamingOn;

        private ParameterChangedObserver parameterChangedObserver;

        private IDisposable parameterChangedSubscription;

        private PixelFormat? pixelFormat;

        private IResolution resolution;

        /// <summary>
        /// Separate guard used only by the public Dispose; Release keeps its own flag in the int
        /// field.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Unmanaged buffer as large as the mapped view; every flip or rotate writes its output
        /// here before the bytes are copied into the frame's array.
        /// </summary>
        private readonly IntPtr targetImageBufferPointer = IntPtr.Zero;

        public ZennozaComCameraDevice(ICameraInterface cameraInterface, ISettingsService settingsService)
        {
            this.cameraInterface = cameraInterface;
            this.settingsService = settingsService;

            // The serial number is the key for stored settings; the constructor also uses the same
            // value to open the shared memory mapping.
            serialNumber = cameraInterface.SerialNumber;


            var autoBalanceCommand = new AsyncCommand(DoAutoWhiteBalance, AutoBalanceCommandCanExecute, true);
            var autoExposureCommand = new AsyncCommand(DoAutoExposure, AutoExposureCommandCanExecute, true);
            var propertiesCommand = new Catel.MVVM.Command<IntPtr>(this.DoAdvancedSettings, this.AdvancedSettingsCommandCanExecute);
            // CameraInitialize reads FriendlyName from the field rather than its argument, so the
            // field assignment above must come first.
            CameraInitialize(cameraInterface);
            // OpenExisting throws if no mapping with this name exists yet, so the camera side must
            // have created it before this device is built.
            sharedMemory = MemoryMappedFile.OpenExisting(cameraInterface.SerialNumber);
            accessor = sharedMemory.CreateViewAccessor();
            // The buffer size follows the mapped view's capacity, which is cast to int for
            // AllocHGlobal.
            targetImageBufferPointer = Marshal.AllocHGlobal((int)accessor.Capacity);
            // Settings must be loaded before the next lines, which push every Last value to the
            // hardware so the camera starts as it was last used.
            LoadSettings();
            cameraInterface.ColorMode = InternalFormatConverter.ToInternalColorMode(camSettings.Last.PixelFormat);
            var resolution = camSettings.Last.Resolution;
            cameraInterface.Resolution = new RzResolution(resolution.Width, resolution.Height);
            cameraInterface.FlipMode = camSettings.Last.FlipMode;
            cameraInterface.Contrast = camSettings.Last.Contrast;
            cameraInterface.Exposure = camSettings.Last.Exposure;
            cameraInterface.Gain = camSettings.Last.Gain;
            cameraInterface.GainR = camSettings.Last.GainR;
            cameraInterface.GainG = camSettings.Last.GainG;
            cameraInterface.GainB = camSettings.Last.GainB;

            // Each item pairs a getter that reads the camera with a setter that writes the camera
            // and mirrors the value into Last; the extra lambda copies the camera's current value
            // back into Last.
            CameraSettingItems = new System.Collections.ObjectModel.Collection<ICameraSettingItem>
                                 {
                                     new CameraSettingCommand(CommonSettingsIdentities.AutoExposure, autoExposureCommand),
                                     new CameraSettingCommand(CommonSettingsIdentities.AutoWhiteBalance, autoBalanceCommand),
                                     new CameraSettingEnum(
                                         CommonSettingsIdentities.PixelFormat,
                                         this.AvailablePixelFormats,
                                         () => this.PixelFormat,
                                         x =>
                                         {
                                             // The property setter blocks until the camera has the
                                             // new color mode and the cached format is cleared.
                                             PixelFormat = (PixelFormat)x;
                                             this.camSettings.Last.PixelFormat = (PixelFormat)x;
                                         },
                                         () =>
                                         {
                                             // Dropping the cache makes the next PixelFormat read
                                             // ask the camera, so Last receives the value the
                                             // camera reports rather than a stale cached one.
                                             ResetPixelFormat();
                                             this.camSettings.Last.PixelFormat = PixelFormat;
                                         },
                                         this.pixelFormatSettingChangeableSubject,
                                         localizationAssembly: typeof(Resources.ComSettingsWindow).Assembly.GetName().Name,
                                         localizationDictionary: "ComSettingsWindow"),
                                     new CameraSettingEnum(
                                         CommonSettingsIdentities.Resolution,
                                         this.AvailableResolutions,
                                         () => this.Resolution,
                                         x =>
                                         {
                                             // Setting Resolution also raises ResolutionChanged,
                                             // so frame consumers learn the new size.
                                             Resolution = (IResolution)x;
                                             this.camSettings.Last.Resolution = new ElveDex.Camera.Interfaces.Resolution(((IResolution)x).Width, ((IResolution)x).Height);
                                         },
                                         () =>
                                         {
                                             // Same pattern as pixel format: clear the cache,
                                             // re-read from the camera, then store that size in
                                             // Last.
                                             ResetResolution();
                                             var pixel = this.Resolution;
                                             this.camSettings.Last.Resolution = new ElveDex.Camera.Interfaces.Resolution(pixel.Width, pixel.Height);
                                         },
                                         this.resolutionSettingChangeableSubject),

                                      new CameraSettingCommand(
                                         CommonSettingsIdentities.AdvancedSettings,
                                         propertiesCommand),

                                     new CameraSettingEnum(
                                         CommonSettingsIdentities.FlipMode,
                                         Enum.GetValues(typeof(FLIP_MODE)),
                                         () => this.cameraInterface.FlipMode,
                                         x =>
                                             {
                                                 // Flip mode has no cached field; OnFrameGrabbed
                                                 // reads it from the camera for every frame.
                                                 this.cameraInterface.FlipMode = (FLIP_MODE)x;
                                                 this.camSettings.Last.FlipMode = (FLIP_MODE)x;
                                             },
                                         () =>
                                         {
                                             this.camSettings.Last.FlipMode = this.cameraInterface.FlipMode;
                                         },
                                         localizationAssembly: typeof(Resources.ComSettingsWindow).Assembly.GetName().Name,
                                         localizationDictionary: "ComSettingsWindow"),
                                     new CameraSettingInt32(
                                         RzSettingsIdentities.Constrast,
                                         () => this.cameraInterface.Contrast,
                                         x =>
                                             {
                                                 this.cameraInterface.Contrast = x;
                                                 this.camSettings.Last.Contrast = x;
                                             },
                                         1,
                                         32,
                                        () =>
                                        {
                                            this.camSettings.Last.Contrast =  this.cameraInterface.Contrast;
                                        }),
                                        new CameraSettingInt32(
                                         RzSettingsIdentities.Exposure,
                                         () => this.cameraInterface.Exposure,
                                         x =>
                                             {
                                                 this.cameraInterface.Exposure = x;
                                                 this.camSettings.Last.Exposure = x;
                                             },
                                         1,
                                         5000,
                                         () =>
                                         {
                                             this.camSettings.Last.Exposure = this.cameraInterface.Exposure;
                                         }),
                                     new CameraSettingInt32(
                                         RzSettingsIdentities.Gain,
                                         () => this.cameraInterface.Gain,
                                         x =>
                                             {
                                                 this.cameraInterface.Gain = x;
                                                 this.camSettings.Last.Gain = x;
                                             },
                                         1,
                                         63,
                                         () =>
                                         {
                                             this.camSettings.Last.Gain = this.cameraInterface.Gain;
                                         }),
                                     new CameraSettingInt32(
                                         RzSettingsIdentities.GainR,
                                         () => this.cameraInterface.GainR,
                                         x =>
                                             {
                                                 this.cameraInterface.GainR = x;
                                                 this.camSettings.Last.GainR = x;
                                             },
                                         1,
                                         6000,
                                         () =>
                                         {

                                             this.camSettings.Last.GainR = this.cameraInterface.GainR;
                                         }),
                                     new CameraSettingInt32(
                                         RzSettingsIdentities.GainG,
                                         () => this.cameraInterface.GainG,
                                         x =>
                                             {
                                                 this.cameraInterface.GainG = x;
                                                 this.camSettings.Last.GainG = x;
                                             },
                                         1,
                                         6000,
                                         () =>
                                         {
                                             this.camSettings.Last.GainG = this.cameraInterface.GainG;
                                         }),
                                     new CameraSettingInt32(
                                         RzSettingsIdentities.GainB,
                                         () => this.cameraInterface.GainB,
                                         x =>
                                             {
                                                 this.cameraInterface.GainB = x;
                                                 this.camSettings.Last.GainB = x;
                                             },
                                         1,
                                         6000,
                                         () =>
                                         {

                                             this.camSettings.Last.GainB = this.cameraInterface.GainB;
                                         })
                                 };

            // Streaming is not running yet, so both setting items start with false.
            pixelFormatSettingChangeableSubject.OnNext(false);
            resolutionSettingChangeableSubject.OnNext(false);

            // Observable.Create runs once for each connection of the published source. Publish and
            // RefCount share one camera session among all subscribers: the first subscriber starts
            // streaming and disposing the last one calls StopStreaming. TakeUntil ends the stream
            // when Release signals cancellation.
            this.FrameStream = Observable.Create<IFrame>(
                    observer =>
                    {
                        // Each grabbed frame is routed to OnFrameGrabbed together with the
                        // observer of the current connection.
                        var callback = new CameraFrameCallback(prepareData => this.OnFrameGrabbed(prepareData, observer));
                        this.StartStreaming(callback);
                        return Disposable.Create(this.StopStreaming);
                    }).TakeUntil(this.cancellation)
                .Publish()
                .RefCount();

            // Any parameter notification from the camera makes every setting item refresh,
            // whatever the notification carries.
            parameterChangedObserver = new ParameterChangedObserver(this.CameraSettingItems);
            parameterChangedSubscription =
                cameraInterface.ParameterChanged.Subscribe(parameterChangedObserver);
            // This replaces the name CameraInitialize copied from the camera with the configured
            // default.
            FriendlyName = Properties.Settings.Default.DefaultFriendlyName;
        }

        /// <summary>
        ///     Finalizes an instance of the <see cref="ZennozaComCameraDevice" /> class.
        /// </summary>
        [ExcludeFromCodeCoverage]
        ~ZennozaComCameraDevice()
        {
            // Finalizer path; Release's Interlocked guard stops it from repeating teardown that
            // Dispose already did.
            this.Dispose(false);
        }

        #region ICameraDevice members

        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check.
        /// </summary>
        public event EventHandler<EventArgs> ResolutionChanged = delegate { };

        public event EventHandler<EventArgs> Disconnected = delegate { };

        public event EventHandler<EventArgs> Initialized = delegate { };

        public event EventHandler<ButtonPressedEventArgs> ButtonPressed = delegate { };

        public event PropertyChangedEventHandler PropertyChanged;

        public string FriendlyName
        {
            get
            {
                return this.friendlyName;
            }

            set
            {
                if (this.friendlyName == value)
                {
                    return;
                }

                this.friendlyName = value;
                this.OnPropertyChanged();
            }
        }

        public string ManufacturerDeviceName
        {
            get
            {
                return this.cameraInterface.ManufacturerDeviceName;
            }
        }

        public bool IsVideoStreamingOn
        {
            get
            {
                return this.isVideoStreamingOn;
            }

            private set
            {
                if (this.isVideoStreamingOn == value)
                {
                    return;
                }

                this.isVideoStreamingOn = value;
                this.OnPropertyChanged();
            }
        }

        public IResolution Resolution
        {
            get
            {
                var current = this.resolution;
                if (current == null)
                {
                    // On a cache miss the camera is queried on a pool thread and the caller blocks
                    // on Result; the value is cached until something clears it.
                    var entryRes = TaskEx.Run(() => this.cameraInterface.Resolution).Result;
                    this.resolution = current = new ElveDex.Camera.Interfaces.Resolution(entryRes.width, entryRes.height);
                }

                return current;
            }

            set
            {
                // Runs on a pool thread and blocks on Wait, so ResolutionChanged and
                // PropertyChanged fire on that pool thread; any exception reaches the caller
                // wrapped in an AggregateException from Wait.
                TaskEx.Run(() =>
                {
                    this.cameraInterface.Resolution = new RzResolution(value.Width, value.Height);
                    // Clearing instead of storing value means the next read reports the size the
                    // camera actually accepted.
                    this.resolution = null;
                    this.ResolutionChanged(this, new EventArgs());
                    this.OnPropertyChanged();
                    
                }).Wait();
            }
        }

        public PixelFormat PixelFormat
        {
            get
            {
                var current = this.pixelFormat;
                if (current == null)
                {
                    // Same lazy pattern as Resolution: query the camera's color mode on a pool
                    // thread, convert it and cache it.
                    this.pixelFormat = current =
                        TaskEx.Run(() => InternalFormatConverter.FromInternalColorMode(this.cameraInterface.ColorMode))
                            .Result;
                }

                return current.Value;
            }

            set
            {
                TaskEx.Run(() =>
                {
                    // After the write the cache is cleared, so the getter picks up whatever format
                    // the camera reports next.
                    this.cameraInterface.ColorMode = InternalFormatConverter.ToInternalColorMode(value);
                    ResetPixelFormat();
                    this.OnPropertyChanged();
                }).Wait();
            }
        }

        public float CurrentFps
        {
            get
            {
                return this.cameraInterface.FrameRate;
            }
        }

        public IObservable<IFrame> FrameStream { get; }

        public bool IsAutoWhiteBalanceRunning
        {
            get
            {
                // The lock keeps the flag read separate from its writes; PropertyChanged is raised
                // outside the lock.
                lock (this.autoWhiteBalanceStateSync)
                {
                    return this.isAutoWhiteBalanceOn;
                }
            }

            private set
            {
                lock (this.autoWhiteBalanceStateSync)
                {
                    this.isAutoWhiteBalanceOn = value;
                }

                this.OnPropertyChanged();
            }
        }

        public bool IsAutoExposureRunning
        {
            get
            {
                lock (this.autoExposureStateSync)
                {
                    return this.isAutoExplosureOn;
                }
            }

            private set
            {
                lock (this.autoExposureStateSync)
                {
                    this.isAutoExplosureOn = value;
                }

                this.OnPropertyChanged();
            }
        }

        public string SerialNumber
        {
            get
            {
                return this.cameraInterface.SerialNumber;
            }
        }

        public IEnumerable<PixelFormat> AvailablePixelFormats
        {
            get
            {
                // Several color modes may convert to the same PixelFormat; Distinct leaves each
                // format once.
                return ((COLOR_MODE[])Enum.GetValues(typeof(COLOR_MODE))).Select(
                    value => InternalFormatConverter.FromInternalColorMode(value)).Distinct();
            }
        }

        public IEnumerable<IResolution> AvailableResolutions
        {
            get
            {
                // Deferred query: each enumeration reads the camera's list again and builds new
                // Resolution objects.
                return this.cameraInterface.Resolutions.Select(
                    x => new ElveDex.Camera.Interfaces.Resolution(x.width, x.height));
            }
        }

        public bool IsAvailable
        {
            get
            {
                // Turns false once ReleaseHandle has nulled the camera reference.
                return this.cameraInterface != null;
            }
        }

        public ICollection<ICameraSettingItem> CameraSettingItems { get; }

        public CameraCapabilities Capabilities { get; }

        private ICameraInterface cameraInterface;

        public async void ShowSettingsWindow(IntPtr parentWindowHandle)
        {
            // The view model is created with this device as its constructor argument; async void
            // means the caller does not wait for the dialog and cannot observe its exceptions.
            var vm = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<ComSettingsWindowViewModel>(this);
            await ServiceLocator.Default.ResolveType<IUIVisualizerService>().ShowDialogAsync(vm);
        }

        public void DoAdvancedSettings(IntPtr winHndlr)
        {
            this.ShowSettingsWindow(winHndlr);
        }

        public bool AdvancedSettingsCommandCanExecute(IntPtr winHndlr)
        {
            // The advanced settings window can't be opened while auto white balance runs.
            return !this.IsAutoWhiteBalanceRunning;
        }

        public void Reset()
        {
            // Pushes the stored Default values to the camera, clears both caches so getters
            // re-read them, and raises ResolutionChanged for frame consumers; Last is left
            // unchanged.
            this.cameraInterface.ColorMode = InternalFormatConverter.ToInternalColorMode(this.camSettings.Default.PixelFormat);
            var res = this.camSettings.Default.Resolution;
            this.cameraInterface.Resolution = new RzResolution(res.Width, res.Height);
            this.ResetPixelFormat();
            this.ResetResolution();
            this.ResolutionChanged(this, new EventArgs());
            this.cameraInterface.FlipMode = this.camSettings.Default.FlipMode;
            this.cameraInterface.Contrast = this.camSettings.Default.Contrast;
            this.cameraInterface.Exposure = this.camSettings.Default.Exposure;
            this.cameraInterface.Gain = this.camSettings.Default.Gain;
            this.cameraInterface.GainR = this.camSettings.Default.GainR;
            this.cameraInterface.GainG = this.camSettings.Default.GainG;
            this.cameraInterface.GainB = this.camSettings.Default.GainB;
        }

        public void SetAsDefault()
        {
            // Reads the current values (the cached ones for pixel format and resolution, the
            // camera's for the rest) into Default, then saves the whole set explicitly.
            this.camSettings.Default.PixelFormat = this.PixelFormat;
            var resol = this.Resolution;
            this.camSettings.Default.Resolution = new ElveDex.Camera.Interfaces.Resolution(resol.Width, resol.Height);
            this.camSettings.Default.FlipMode = this.cameraInterface.FlipMode;
            this.camSettings.Default.Contrast = this.cameraInterface.Contrast;
            this.camSettings.Default.Exposure = this.cameraInterface.Exposure;
            this.camSettings.Default.Gain = this.cameraInterface.Gain;
            this.camSettings.Default.GainR = this.cameraInterface.GainR;
            this.camSettings.Default.GainG = this.cameraInterface.GainG;
            this.camSettings.Default.GainB = this.cameraInterface.GainB;
            this.settingsService.SaveSetting(this.serialNumber, this.camSettings);
        }

        #endregion

        #region IDisposable members

        /// <summary>
        ///     releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;

            // The bool flag makes a second Dispose call return at once; GC.SuppressFinalize then
            // skips the finalizer's Release call.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Release()
        {
            if (Interlocked.CompareExchange(ref this.disposed, 1, 0) != 0)
            {
                return;
            }

            // Cancellation goes first: TakeUntil disposes the upstream subscription, which calls
            // StopStreaming while the camera reference is still set; after ReleaseHandle, StopView
            // could no longer be reached.
            this.cancellation.OnNext(Unit.Default);
            ReleaseHandle();
            // The view accessor is disposed before the mapped file it was created from, and the
            // unmanaged buffer is freed only if allocation succeeded.
            this.accessor.Dispose();
            this.sharedMemory.Dispose();
            if (targetImageBufferPointer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(targetImageBufferPointer);
            }
            if (camSettings != null)
            {
                camSettings.Dispose();
                camSettings = null;
            }
        }

        #endregion

        public void CameraInitialize(ICameraInterface @interface)
        {
            // The auto flags are written to their fields directly, so no PropertyChanged is raised
            // for them here.
            this.isAutoExplosureOn = false;
            this.isAutoWhiteBalanceOn = false;
            this.IsVideoStreamingOn = false;
            // Reads the name from the field, not from the argument.
            FriendlyName = this.cameraInterface.FriendlyName;
            Thread.Sleep(50);
            // Raised from inside the constructor, after a fixed 50 ms sleep.
            Initialized(this,new EventArgs());
        }

        #region Private members

        /// <summary>
        ///     Управление высвобождением памяти.
        /// </summary>
        /// <param name="disposing">True, если необходима очистка управляемых ресурсов</param>
        protected void Dispose(bool disposing)
        {
            // Both the finalizer and Dispose() end here; the disposing argument is not used and
            // Release does the same teardown either way.
            Release();
        }

        #endregion
        /// <summary>
        ///     Raises the <see cref="PropertyChanged" /> event.
        /// </summary>
        /// <param name="propertyName">
        ///     The propertyName of the property that changed.
        /// </param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills in the name of the property whose setter called this.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ResetResolution()
        {
            this.resolution = null;
        }

        private void ResetPixelFormat()
        {
            this.pixelFormat = null;
        }

        private void LoadSettings()
        {

            // The null default lets a missing entry be told apart from a stored one.
            camSettings = settingsService.GetSettingOrDefault(serialNumber, (CameraSettingsSet)null);

            if (camSettings == null)
            {
                // A missing entry is first registered as null and read back; only if that read is
                // also null are hard-coded defaults built.
                this.settingsService.AddSetting(this.serialNumber, (CameraSettingsSet)null);
                this.camSettings = this.settingsService.GetSetting<CameraSettingsSet>(serialNumber);

                if (this.camSettings == null)
                {
                    camSettings = new CameraSettingsSet();
                    // Both sets get identical starting values, so Reset and the constructor apply
                    // the same values on a first run.
                    this.camSettings.Default.PixelFormat = this.camSettings.Last.PixelFormat = InternalFormatConverter.FromInternalColorMode(COLOR_MODE.COLOR_RGB24);
                    this.camSettings.Default.Resolution = this.camSettings.Last.Resolution = new ElveDex.Camera.Interfaces.Resolution(1280, 1024);
                    this.camSettings.Default.FlipMode = this.camSettings.Last.FlipMode = FLIP_MODE.FLIP_NATURAL;
                    this.camSettings.Default.Contrast = this.camSettings.Last.Contrast = 16;
                    this.camSettings.Default.Exposure = this.camSettings.Last.Exposure = 100;
                    this.camSettings.Default.Gain = this.camSettings.Last.Gain = 32;
                    this.camSettings.Default.GainR = this.camSettings.Last.GainR = 500;
                    this.camSettings.Default.GainG = this.camSettings.Last.GainG = 500;
                    this.camSettings.Default.GainB = this.camSettings.Last.GainB = 500;
                    // The new set is saved at once, so the next construction for this serial
                    // number finds it.
                    this.settingsService.SaveSetting(this.serialNumber, camSettings);
                }
            }

            // From here on any Changed on either set saves the whole set; LoadSettings runs once,
            // from the constructor, so each handler is attached once.
            this.camSettings.Default.Changed += (s, e) => this.settingsService.SaveSetting(this.serialNumber, this.camSettings);
            this.camSettings.Last.Changed += (s, e) => this.settingsService.SaveSetting(this.serialNumber, this.camSettings);
        }

        private async Task DoAutoWhiteBalance()
        {
            // The flag is set before the await, so both auto command CanExecute checks return
            // false while the routine runs.
            this.IsAutoWhiteBalanceRunning = true;

            await this.cameraInterface.RunAutoWhiteBalance();
            this.IsAutoWhiteBalanceRunning = false;
        }

        private bool AutoBalanceCommandCanExecute()
        {
            // Needs live video and lets at most one auto routine run at a time.
            return this.IsVideoStreamingOn && !this.IsAutoWhiteBalanceRunning && !this.IsAutoExposureRunning;
        }

        private async Task DoAutoExposure()
        {
            this.IsAutoExposureRunning = true;
            await this.cameraInterface.RunAutoExposure();
            this.IsAutoExposureRunning = false;
        }

        private bool AutoExposureCommandCanExecute()
        {
            return this.IsVideoStreamingOn && !this.IsAutoWhiteBalanceRunning && !this.IsAutoExposureRunning;
        }

        private void ReleaseHandle()
        {
            // Disconnected is raised while the camera is still referenced, before the parameter
            // subscription and the camera itself are disposed and nulled.
            this.Disconnected(this, EventArgs.Empty);
            // Ending the subscription first stops camera notifications from refreshing setting
            // items during teardown.
            this.parameterChangedSubscription?.Dispose();
            this.parameterChangedSubscription = null;
            this.parameterChangedObserver = null;

            (this.cameraInterface as IDisposable)?.Dispose();

            this.cameraInterface = null;
        }

        /// <summary>
        /// Compacts the buffer in place, copying every third byte of each row to the front. With 3
        /// bytes per pixel this keeps the first byte of each pixel. Example: width 4, stride 12,
        /// height 2 reads offsets 0,3,6,9,12,15,18,21 into bytes 0..7. The write index never passes
        /// the read index, so no unread byte is overwritten.
        /// </summary>
        private unsafe void ThinOutImageDataThreeTimes(IntPtr source, int stride, int height)
        {
            var pointer = (byte*)source.ToPointer();
            var pointer2 = pointer;
            int j = 0;
            for (var i1 = 0; i1 < height; i1++)
            {
                for (int i = 0; i < stride; i+=3)
                {
                    pointer2[j++] = pointer[i1 * stride + i];
                }
            }
        }
        /// <summary>
        /// Compacts count bytes in place, dropping every throwOut-th one. Example: count 8,
        /// throwOut 4 skips the 4th and 8th bytes, so source bytes 0,1,2,4,5,6 end up at 0..5.
        /// throwOut must not be zero, since it is a modulus.
        /// </summary>
        private unsafe void ThinOutImageData(IntPtr source, int count, int throwOut)
        {
            var pointer = (byte*)source.ToPointer();
            var pointer2 = pointer;
            int j = 0;
            for (var i1 = 1; i1 <= count; i1++)
                if (i1 % throwOut != 0)
                    pointer2[j++] = pointer[i1 - 1];
        }

        private void StartStreaming(ICameraFrameCallback callback)
        {
            // Repeated starts are ignored; the flag is set before StartView and the setting items
            // are notified afterwards.
            if (this.IsVideoStreamingOn)
            {
                return;
            }
            this.IsVideoStreamingOn = true;
            this.cameraInterface.StartView(IntPtr.Zero, callback);
            this.UpdateSettingsChangeableState();
        }

        private void OnFrameGrabbed(IAction prepareData, IObserver<IFrame> observer)
        {
            // The timestamp marks when the callback fired, not when the pixel data is later read.
            var timeStamp = DateTime.Now;
            // Raw address of the mapped view; the camera side is expected to have written the
            // frame there in 24-bit BGR at the camera's resolution.
            var pData = this.accessor.SafeMemoryMappedViewHandle.DangerousGetHandle();

            var res = this.Resolution;

            // Quarter-turn rotations swap the output width and height; for example, 1280x1024 with
            // FLIP_ROTATE90 gives a 1024x1280 frame.
            bool swapsAxes = this.cameraInterface.FlipMode == FLIP_MODE.FLIP_ROTATE90 || this.cameraInterface.FlipMode == FLIP_MODE.FLIP_ROTATE90ANDFLIPV 
            || this.cameraInterface.FlipMode == FLIP_MODE.FLIP_ROTATE270 || this.cameraInterface.FlipMode == FLIP_MODE.FLIP_ROTATE270ANDFLIPV;

            var pf = this.PixelFormat;
            var frame = new Frame
            {
                Width = res.Width,
                Height = res.Height,
                PixelFormat = pf,
                Padding = 0,
                TimeStamp = timeStamp
            };
            if (swapsAxes)
            {
                frame.Width = res.Height;
                frame.Height = res.Width;
            }
            // The output stride uses the output format and the possibly swapped width, while
            // sourceStride below uses Bgr24 and the unrotated width, because transforms read the
            // source in its original layout.
            frame.Stride = ImageHelper.CalculateStride(frame.PixelFormat.BitsPerPixel, frame.Width);
            var size = frame.Stride * frame.Height;
            var sourcePixelFormat = PixelFormats.Bgr24;
            var sourceStride = ImageHelper.CalculateStride(sourcePixelFormat.BitsPerPixel, res.Width);
            // The pixel work runs only when ImageData.Value is first read; ExecutionAndPublication
            // runs it once even if several threads read it at the same time. The mapped memory is
            // read at that moment, not when the callback fired.
            frame.ImageData = new Lazy<byte[]>(
                () =>
                {
                    // Called before the mapping is read, inside the lazy factory, so frames whose
                    // data is never read skip this step.
                    prepareData.Execute();
                    var result = new byte[size];
                    var source = targetImageBufferPointer;
                    switch (this.cameraInterface.FlipMode)
                    {
                        case FLIP_MODE.FLIP_NATURAL:
                            // With no transform, the output is the mapped memory itself; for Gray8
                            // its BGR bytes are first compacted in place to one byte per pixel, so
                            // the copy below takes size bytes of gray data.
                            if (PixelFormat == PixelFormats.Gray8)
                            {
                                ThinOutImageDataThreeTimes(pData, frame.Width * 3, frame.Height);
                            }
                            source = pData;
                            break;
                        case FLIP_MODE.FLIP_UPDOWN:
                            // Every other mode writes a transformed copy into the unmanaged
                            // buffer, which stays the copy source.
                            Transformations.FlipVertical(pData, sourceStride, sourcePixelFormat, this.targetImageBufferPointer, frame.Stride, frame.PixelFormat, frame.Height, frame.Width);
                            break;
                        case FLIP_MODE.FLIP_LEFTRIGHT:
                            Transformations.FlipHorizontal(pData, sourceStride, sourcePixelFormat, this.targetImageBufferPointer, frame.Stride, frame.PixelFormat, frame.Height, frame.Width);
                            break;
                        case FLIP_MODE.FLIP_ROTATE180:
                            Transformations.Rotate180(pData, sourceStride, sourcePixelFormat, this.targetImageBufferPointer, frame.Stride, frame.PixelFormat, frame.Height, frame.Width);
                            break;
                        case FLIP_MODE.FLIP_ROTATE90:
                            Transformations.Rotate90(pData, sourceStride, sourcePixelFormat, this.targetImageBufferPointer, frame.Stride, frame.PixelFormat, frame.Height, frame.Width);
                            break;
                        case FLIP_MODE.FLIP_ROTATE90ANDFLIPV:
                            Transformations.Rotate90AndFlipV(pData, sourceStride, sourcePixelFormat, this.targetImageBufferPointer, frame.Stride, frame.PixelFormat, frame.Height, frame.Width);
                            break;
                        case FLIP_MODE.FLIP_ROTATE270:
                            Transformations.Rotate270(pData, sourceStride, sourcePixelFormat, this.targetImageBufferPointer, frame.Stride, frame.PixelFormat, frame.Height, frame.Width);
                            break;
                        case FLIP_MODE.FLIP_ROTATE270ANDFLIPV:
                            Transformations.Rotate270AndFlipV(pData, sourceStride, sourcePixelFormat, this.targetImageBufferPointer, frame.Stride, frame.PixelFormat, frame.Height, frame.Width);
                            break;
                    }
                    // Copies exactly size bytes, output stride times output height, into a new
                    // managed array for this frame.
                    Marshal.Copy(source, result, 0, size);
                    return result;
                },
                LazyThreadSafetyMode.ExecutionAndPublication);
            // The frame, with its unread lazy data, is pushed to subscribers right away on the
            // camera's callback thread.
            observer.OnNext(frame);
        }

        private void StopStreaming()
        {
            // Reached through disposal of the last frame subscription or through cancellation; the
            // guard makes a second call do nothing.
            if (!this.IsVideoStreamingOn)
            {
                return;
            }
            this.IsVideoStreamingOn = false;

            this.cameraInterface.StopView();
            this.UpdateSettingsChangeableState();
        }


        private void UpdateSettingsChangeableState()
        {
            // Both items receive the streaming flag: true while streaming, false otherwise.
            pixelFormatSettingChangeableSubject.OnNext(IsVideoStreamingOn);
            resolutionSettingChangeableSubject.OnNext(IsVideoStreamingOn);
        }

        private string GetSerialNumber()
        {
            return serialNumber;
        }

        /// <summary>
        /// Adapts the camera's callback interface to a delegate, so the frame stream can capture
        /// the current observer in a lambda.
        /// </summary>
        private class CameraFrameCallback : ICameraFrameCallback
        {
            private readonly Action<IAction> action;

            public CameraFrameCallback(Action<IAction> action)
            {
                this.action = action;
            }

            public void OnFrameGrabbed(IAction prepareData)
            {
                this.action(prepareData);
            }
        }

        /// <summary>
        /// Every notification, error or completion triggers a refresh of all setting items; the
        /// value passed in is ignored.
        /// </summary>
        private class ParameterChangedObserver : IVariantObserver
        {
            private readonly IEnumerable<ICameraSettingItem> cameraSettings;

            public ParameterChangedObserver(IEnumerable<ICameraSettingItem> cameraSettings)
            {
                // Keeps a reference to the live collection, so it refreshes whatever items the
                // collection holds when a notification arrives.
                this.cameraSettings = cameraSettings;
            }

            public void OnNext(object value)
            {
                foreach (var setting in this.cameraSettings)
                {
                    setting.Refresh();
                }
            }

            public void OnError(Exception error)
            {
                foreach (var setting in this.cameraSettings)
                {
                    setting.Refresh();
                }
            }

            public void OnCompleted()
            {
                foreach (var setting in this.cameraSettings)
                {
                    setting.Refresh();
                }
            }
        }
    }
}
