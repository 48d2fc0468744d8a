/*
 * Wraps one DirectShow capture device, opened by its moniker string, as an ICameraDevice that
 * offers adjustable settings, a shared frame stream and a snapshot-button event. The constructor
 * queries the capture filter's COM interfaces into setting objects, retrying on failure.
 * LoadSettings then restores saved values keyed by serial number, and only after that is
 * FrameStream built. Each setting object holds lambdas that read and write the device and copy
 * written values into camSettings.Last, whose Changed event saves the record. Subjects carry
 * whether a setting may be changed, driven by streaming state and exposure mode, and Dispose stops
 * capture, completes the stream and releases the COM interfaces.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DirectShowLib;
using System.Runtime.InteropServices;
using System.ComponentModel;
using ElveDex.Camera.Interfaces;
using System.Windows.Media;
using System.Reactive.Linq;
using System.Drawing;
using AForge.Video.DirectShow;
using ElveDex.Camera.DS.ViewModels;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using ElveDex.Common;
using ElveDex.Common.Commands;
using ElveDex.Common.DS;
using ElveDex.Common.Services.Settings;
using System.IO.MemoryMappedFiles;
using System.Reactive;
using System.Drawing.Imaging;
using AForge.Video;
using System.Threading;
using Catel.Services;
using System.Reactive.Disposables;
using Catel.IoC;
using Catel.MVVM;
using ElveDex.DeviceWatcher;

namespace ElveDex.Camera.DS
{
    /// <summary>
    /// A single instance owns the AForge capture device and every COM interface taken from its
    /// capture filter, so it has to be disposed to stop capture and release them.
    /// </summary>
    public class CameraDevice : ICameraDevice
    {
        /// <summary>
        /// Used only in LoadSettings and the save handlers it attaches: the record is looked up,
        /// created and saved under SerialNumber, so two devices that report the same serial number
        /// share one record.
        /// </summary>
        protected readonly ISettingsService settingsService;

        /// <summary>
        /// Lock object for IsAutoWhiteBalanceRunning; both its getter and its setter enter it, and
        /// the setter raises PropertyChanged only after leaving it.
        /// </summary>
        private readonly object autoWhiteBalanceStateSync = new object();

        #region Settings
        /// <summary>
        /// Holds the Default and Last records for this device. It is null until LoadSettings
        /// assigns it, so the setter and reset lambdas built during QuerySettings, many of which
        /// dereference it, must not run before LoadSettings.
        /// </summary>
        private CameraSettingsSet camSettings;

        /// <summary>
        /// Reset and LoadSettings test each of these for null before use, except resolutionSetting,
        /// which they use directly because QuerySettings creates it before it talks to the device.
        /// </summary>
        private CameraSettingInt32 brightnessSetting;
        private CameraSettingInt32 contrastSetting;
        private CameraSettingInt32 gammaSetting;
        private CameraSettingInt32 hueSetting;
        private CameraSettingInt32 saturationSetting;
        protected CameraSettingBool flipHorizontalSetting;
        protected CameraSettingBool flipVerticalSetting;
        private CameraSettingEnum flipModeSetting;
        private CameraSettingEnum resolutionSetting;
        private CameraSettingInt32 sharpnessSetting;
        private CameraSettingInt32 colorEnableSetting;
        private CameraSettingInt32 whiteBalanceSetting;
        private CameraSettingInt32 backlightCompensationSetting;
        private CameraSettingInt32 gainSetting;
        private CameraSettingEnum powerlineFrequencySetting;
        private CameraSettingInt32 exposureSetting;
        private CameraSettingBool settingIsAutoExposureContinuousModeActive;
        private CameraSettingBool autoExposurePrioritySetting;

        /// <summary>
        /// These plain Subjects keep no value, so a changeable flag published before a setting
        /// subscribes is lost to it. Gain receives the opposite of the auto-exposure state and the
        /// priority setting receives the state itself, both from the exposure setting's callbacks.
        /// </summary>
        private readonly Subject<bool> gainSettingChangeableSubject = new Subject<bool>();
        private readonly Subject<bool> autoExposurePrioritySettingChangeableSubject = new Subject<bool>();
        /// <summary>
        /// Receives the opposite of IsVideoStreamingOn from UpdateSettingsChangeableState and is
        /// handed to the resolution setting, so resolution can be edited only while the device is
        /// stopped.
        /// </summary>
        protected readonly Subject<bool> resolutionSettingChangeableSubject = new Subject<bool>();
        #endregion

        /// <summary>
        /// These interfaces are casts of the one capture filter created in QuerySettings, except
        /// videoProcAmp, which comes from a topology node, and videoPin, the filter's first capture
        /// pin. ReleaseCOMInterfaces releases and nulls each of them.
        /// </summary>
        private IAMVideoProcAmp amVideoProcAmp;
        private IVideoProcAmp videoProcAmp;
        private IAMVideoControl videoControl;
        private IPin videoPin;
        protected IBaseFilter captureFilter;
        private IAMCameraControl amCameraControl;
        protected IKsPropertySet ksPropertySet;
        /// <summary>
        /// Filled once in the constructor from device.VideoCapabilities, mapping each capability to
        /// a Resolution of its frame size. The Resolution property uses it in both directions, by
        /// key to read and by value to write.
        /// </summary>
        private readonly IDictionary<VideoCapabilities, Resolution> capabilitiesResolution;
        /// <summary>
        /// The AForge device that runs capture and raises NewFrame and SnapshotFrame; it is opened
        /// from the same moniker string that QuerySettings uses to create the filter for the
        /// setting interfaces.
        /// </summary>
        private readonly VideoCaptureDevice device;
        /// <summary>
        /// This is a ReplaySubject with a buffer of one, so a FrameStream subscription made after
        /// Dispose still sees the cancellation signal and completes at once instead of starting the
        /// device.
        /// </summary>
        private readonly ISubject<Unit> cancellation = new ReplaySubject<Unit>(1);
        /// <summary>
        /// Written only by the IsAutoWhiteBalanceRunning setter, under autoWhiteBalanceStateSync.
        /// </summary>
        private bool isAutoWhiteBalanceOn;
        private readonly IntPtr targetImageBufferPointer = IntPtr.Zero;
        /// <summary>
        /// Backing field of IsVideoStreamingOn; it is true from StartStreaming until StopStreaming,
        /// and it is the guard that keeps StopStreaming from stopping the device twice.
        /// </summary>
        private bool isVideoStreamingOn;
        /// <summary>
        /// Set in LoadSettings from the saved Last.PixelFormat and stamped on every Frame in
        /// OnFrameGrabbed, where it also fixes the stride and the bytes per pixel. It is never read
        /// back from the device.
        /// </summary>
        protected System.Windows.Media.PixelFormat pixelFormat;
        protected readonly Subject<bool> pixelFormatSettingChangeableSubject = new Subject<bool>();
        private readonly Subject<bool> frameRateSettingChangeableSubject = new Subject<bool>();
        /// <summary>
        /// Supplies the moniker string for both the capture device and the setting filter, the
        /// serial number that keys saved settings, and the display name.
        /// </summary>
        protected CamDescriptor camDescriptor;

        /// <summary>
        /// The events start with empty handlers, so they can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event EventHandler<EventArgs> ResolutionChanged = (c, e) => { };
        public event EventHandler<EventArgs> Disconnected = (c, e) => { };
        public event EventHandler<EventArgs> Initialized = (c, e) => { };

        #region Implementation of ICameraDevice

        #region Events

        /// <summary>
        /// Raised on a thread-pool thread for each snapshot frame, and snapshot frames are
        /// requested only when the device reports snapshot capabilities.
        /// </summary>
        public event EventHandler<ButtonPressedEventArgs> ButtonPressed = (c, e) => { };

        #endregion

        public string FriendlyName { get; private set; }
        public string ManufacturerDeviceName { get; private set; }
        /// <summary>
        /// StartStreaming and StopStreaming are the only writers; bound views learn of changes
        /// through PropertyChanged.
        /// </summary>
        public bool IsVideoStreamingOn
        {
            get { return isVideoStreamingOn; }
            private set
            {
                // Returning early keeps PropertyChanged from firing when StartStreaming or
                // StopStreaming write the value the flag already has.
                if (isVideoStreamingOn == value)
                {
                    return;
                }

                isVideoStreamingOn = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reading maps the device's current capability back to its Resolution. It throws if
        /// device.VideoResolution is not one of the keys captured in the constructor.
        /// </summary>
        public IResolution Resolution
        {
            get { return capabilitiesResolution[device.VideoResolution]; }
            set
            {
                // Single throws when the value matches none of the available resolutions, or more
                // than one.
                var resolutionEntry = capabilitiesResolution.Single(x => Equals(x.Value, value));
                // This only stores the chosen capability on the device object. The resolution
                // setting allows a change only while not streaming, so the choice takes effect on
                // the next start.
                device.VideoResolution = resolutionEntry.Key;
                // The snapshot resolution follows the video resolution only on devices that report
                // snapshot capabilities.
                if ((Capabilities & CameraCapabilities.WhiteBalanceSnapshot) == CameraCapabilities.WhiteBalanceSnapshot) device.SnapshotResolution = resolutionEntry.Key;
                // ResolutionChanged fires before PropertyChanged, and both fire after the video
                // and snapshot resolutions are updated, so handlers of either see the new value
                // through the getter.
                ResolutionChanged(this, EventArgs.Empty);

                this.OnPropertyChanged();
            }
        }
        /// <summary>
        /// Returns the format that LoadSettings put into the field, not a value read from the
        /// device.
        /// </summary>
        public System.Windows.Media.PixelFormat PixelFormat
        {
            get { return this.pixelFormat; }
        }

        /// <summary>
        /// The frame rate is a fixed value, not read from the device.
        /// </summary>
        public float CurrentFps { get { return 30; } }

        /// <summary>
        /// Assigned once in the constructor after LoadSettings; the constructor shows how
        /// subscriptions share one capture session.
        /// </summary>
        public IObservable<IFrame> FrameStream { get; private set; }
        /// <summary>
        /// The values of the capability dictionary. The resolution setting offers them as its
        /// choices, and LoadSettings picks the first of them as the default resolution of a new
        /// record.
        /// </summary>
        public IEnumerable<IResolution> AvailableResolutions
        {
            get { return this.capabilitiesResolution.Values; }
        }
        public IEnumerable<System.Windows.Media.PixelFormat> AvailablePixelFormats
        {
            // Bgr24 is the only pixel format offered.
            get { return new[] { PixelFormats.Bgr24 }; }
        }
        public bool IsAutoWhiteBalanceRunning
        {
            get
            {
                // This always reports true, whatever value the setter stored.
                lock (this.autoWhiteBalanceStateSync)
                {
                    return true;
                }
            }
            private set
            {
                lock (this.autoWhiteBalanceStateSync)
                {
                    isAutoWhiteBalanceOn = value;
                }
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Cached auto-exposure state, refreshed whenever the exposure setting reads or writes its
        /// Auto mode. The continuous-mode mirror reads this cache rather than the device.
        /// </summary>
        public bool IsAutoExposureRunning { get; protected set; }
        #endregion

        public string SerialNumber { get; private set; }
        /// <summary>
        /// A constant; nothing in this class tracks whether the device is present.
        /// </summary>
        public bool IsAvailable { get { return true; } }


        /// <summary>
        /// Built by QuerySettings and set to null by ClearSettings before a retry, so after a
        /// failed attempt it is null until a later attempt succeeds.
        /// </summary>
        public ICollection<ICameraSettingItem> CameraSettingItems { get; protected set; }

        /// <summary>
        /// The only flag this class sets is WhiteBalanceSnapshot, in the constructor, when the
        /// device reports snapshot capabilities. The Resolution setter and Dispose test that flag
        /// to decide whether snapshot handling is in use.
        /// </summary>
        public CameraCapabilities Capabilities { get; private set; }


        /// <summary>
        /// Construction opens the device and queries it synchronously, so it can block: each failed
        /// query attempt waits two seconds before the next.
        /// </summary>
        public CameraDevice(CamDescriptor camDescriptor, ISettingsService settingsService)
        {
            this.camDescriptor = camDescriptor;
            this.settingsService = settingsService;

            device = new VideoCaptureDevice(camDescriptor.MonikerString);
            // Each capability object is its own key, so two capabilities with the same frame size
            // become two entries whose Resolution values are equal.
            capabilitiesResolution = device.VideoCapabilities.ToDictionary(x => x, x => new Resolution(x.FrameSize.Width, x.FrameSize.Height));

            // Snapshot frames are used only as a sign that the hardware button was pressed. Their
            // image is ignored.
            if (device.SnapshotCapabilities.Length > 0)
            {
                Capabilities |= CameraCapabilities.WhiteBalanceSnapshot;
                // With ProvideSnapshots on, the device also captures from its snapshot pin and
                // raises SnapshotFrame for each frame from it.
                device.ProvideSnapshots = true;
                device.SnapshotFrame += OnSnapshotFrame;
            }

            // FriendlyName and ManufacturerDeviceName both take the descriptor's Name. The serial
            // number is stored before LoadSettings runs, because LoadSettings uses it as the key.
            this.SerialNumber = camDescriptor.SerialNumber;
            this.FriendlyName = camDescriptor.Name;
            this.ManufacturerDeviceName = camDescriptor.Name;
            // Querying the device is tried up to three times. After a failed try, Recover releases
            // the COM interfaces already obtained, clears every setting field and waits two
            // seconds, so the next try starts with no half-built settings left over.
            new Retrier<int>()
                .Retry(3)
                .Recover((c, ex) =>
                {
                    ClearSettings();
                    Thread.Sleep(2000);
                })
                .Execute(c =>
                {
                    QuerySettings();
                })
                .Run();

            // LoadSettings must run after QuerySettings: it reads the setting objects
            // QuerySettings creates, and a brand-new record takes each setting's DefaultValue from
            // the device. If QuerySettings failed every time, resolutionSetting is null and
            // LoadSettings throws.
            LoadSettings();

            // The stream is cold until first subscribed. Publish plus RefCount shares one device
            // session among all subscribers: the first subscription starts the device, and
            // disposing the last one stops it through StopStreaming. TakeUntil completes every
            // subscriber once Dispose signals cancellation.
            this.FrameStream = Observable
                .Create<IFrame>(observer =>
                {
                    // This runs once per subscription to the inner observable, which with RefCount
                    // means only when the subscriber count rises from zero, so the device starts
                    // once per shared session.
                    StartStreaming();
                    // FromEventPattern attaches the NewFrame handler on subscribe and detaches it
                    // on dispose. Each bitmap is turned into a Frame and passed on, on the thread
                    // that raised the event.
                    var subscribe = Observable.FromEventPattern<NewFrameEventHandler, NewFrameEventArgs>(
                            x => device.NewFrame += x,
                            x => device.NewFrame -= x)
                            .Select(x => x.EventArgs.Frame)
                            .Subscribe(x => OnFrameGrabbed(x, observer));

                    // Stopping is tied to disposal of the inner subscription, so the device runs
                    // only while that subscription is alive.
                    var disposable = Disposable.Create(StopStreaming);

                    // CompositeDisposable disposes its items in the order they were added, so the
                    // frame handler is detached before the device is stopped.
                    var composite = new CompositeDisposable();
                    composite.Add(subscribe);
                    composite.Add(disposable);

                    return composite;

                })
                .TakeUntil(this.cancellation)
                .Publish()
                .RefCount()
                ;

            // The device is not streaming yet, so this publishes true to each changeable subject
            // and resolution is editable from the start.
            UpdateSettingsChangeableState();
        }


        private void OnSnapshotFrame(object sender, NewFrameEventArgs e)
        {
            // The event is raised on the thread pool so that handlers do not block the capture
            // thread that delivers the snapshot.
            ThreadPool.QueueUserWorkItem(o => ButtonPressed(this, new ButtonPressedEventArgs(CameraButtons.Snapshot)));
        }

        /// <summary>
        /// The query order matters. QueryVideoProcAmpSettings runs before QueryKsSettings, so the
        /// property-set path for powerline frequency is used only as a fallback.
        /// QueryAmCameraControlSettings runs before QueryKsSettings and before the
        /// continuous-exposure check, because both read exposureSetting.
        /// QueryAmVideoProcAmpSettings throws when no processing property answers, which abandons
        /// the remaining queries and sends the constructor into its retry.
        /// </summary>
        protected virtual void QuerySettings()
        {
            // The advanced-settings command opens the settings dialog, and its can-execute check
            // always returns true.
            var advancedSettingsCommand = new Command<IntPtr>(DoAdvancedSettings, AdvancedSettingsCommandCanExecute);

            // The resolution setting is built before the filter is created and needs no device
            // query, since its choices come from the capabilities the constructor already read.
            // Its changeability follows resolutionSettingChangeableSubject.
            resolutionSetting = new CameraSettingEnum(
                CommonSettingsIdentities.Resolution,
                AvailableResolutions,
                () => Resolution,
                x =>
                {
                    var resolution = (IResolution)x;
                    // The Resolution setter throws when x matches no available resolution. Last is
                    // then left as it was, because it is written only after the setter returns.
                    Resolution = resolution;
                    camSettings.Last.Resolution = new Resolution(resolution.Width,
                        resolution.Height);
                },
                () =>
                {
                    // The reset assigns the stored default to Value rather than writing the device
                    // directly.
                    resolutionSetting.Value = camSettings.Default.Resolution;

                },
                resolutionSettingChangeableSubject
                );

            var cameraSettings = new List<ICameraSettingItem>
                                     {
                                         new CameraSettingCommand(CommonSettingsIdentities.AdvancedSettings, advancedSettingsCommand),
                                         resolutionSetting,

                                     };


            // Each Query method below casts this one filter object to a different interface, and a
            // failed cast only skips that method's settings. QueryAmVideoProcAmpSettings is the
            // only one that throws an exception of its own, and only when its interface is present
            // but none of its properties answers.
            captureFilter = FilterInfo.CreateFilter(camDescriptor.MonikerString) as IBaseFilter;
            QueryAmVideoProcAmpSettings(captureFilter, cameraSettings);
            QueryVideoProcAmpSettings(captureFilter, cameraSettings);
            QueryAmCameraControlSettings(captureFilter, cameraSettings);
            QueryKsSettings(captureFilter, cameraSettings);
            QueryAmVideoControlSettings(captureFilter, cameraSettings);

            // The continuous auto-exposure command is offered only when exposure supports both
            // auto and manual mode.
            if (exposureSetting != null && exposureSetting.ControlMode == CameraSettingControlMode.Both)
            {
                // The command's argument is passed through DoAutoExposure to exposureSetting.Auto.
                cameraSettings.Add(new CameraSettingCommand(CommonSettingsIdentities.AutoExposureContinuous, new AsyncCommand<bool>(DoAutoExposure, AutoExposureCommandCanExecute, true)));
            }

            // The list is assigned only after every query has returned, so a query that throws
            // leaves it as ClearSettings left it.
            this.CameraSettingItems = cameraSettings;


        }

        /// <summary>
        /// Each interface is released and its field nulled, so a later call, such as the one in
        /// Dispose after an earlier ClearSettings, skips what is already gone.
        /// </summary>
        private void ReleaseCOMInterfaces()
        {
            if (amVideoProcAmp != null)
            {
                Marshal.ReleaseComObject(amVideoProcAmp);
                amVideoProcAmp = null;
            }
            if (videoProcAmp != null)
            {
                Marshal.ReleaseComObject(videoProcAmp);
                videoProcAmp = null;
            }
            if (ksPropertySet != null)
            {
                Marshal.ReleaseComObject(ksPropertySet);
                ksPropertySet = null;
            }
            if (videoControl != null)
            {
                Marshal.ReleaseComObject(videoControl);
                videoControl = null;
            }
            if (videoPin != null)
            {
                Marshal.ReleaseComObject(videoPin);
                videoPin = null;
            }
            if (captureFilter != null)
            {
                Marshal.ReleaseComObject(captureFilter);
                captureFilter = null;
            }
            if (amCameraControl != null)
            {
                Marshal.ReleaseComObject(amCameraControl);
                amCameraControl = null;
            }
        }

        /// <summary>
        /// Runs between failed query attempts. camSettings, the subjects and the capture device are
        /// left as they are.
        /// </summary>
        private void ClearSettings()
        {
            ReleaseCOMInterfaces();
            this.CameraSettingItems = null;
            this.captureFilter = null;
            this.brightnessSetting = null;
            this.contrastSetting = null;
            this.gammaSetting = null;
            this.hueSetting = null;
            this.saturationSetting = null;
            this.flipHorizontalSetting = null;
            this.flipVerticalSetting = null;
            this.resolutionSetting = null;
            this.sharpnessSetting = null;
            this.colorEnableSetting = null;
            this.whiteBalanceSetting = null;
            this.backlightCompensationSetting = null;
            this.gainSetting = null;
            this.powerlineFrequencySetting = null;
            this.exposureSetting = null;
            this.settingIsAutoExposureContinuousModeActive = null;
            this.autoExposurePrioritySetting = null;

        }

        /// <summary>
        /// Only the Exposure property of IAMCameraControl is queried. Its GetRange reply decides
        /// whether an exposure setting exists at all, and without one the auto-exposure command and
        /// the priority setting are left out as well.
        /// </summary>
        private void QueryAmCameraControlSettings(object baseFilter, List<ICameraSettingItem> cameraSettingItems)
        {
            amCameraControl = baseFilter as IAMCameraControl;
            if (amCameraControl == null) return;
            int min, max, step, defaultValue;
            CameraControlFlags controlFlags;
            if (HResult.Succeeded(amCameraControl.GetRange(CameraControlProperty.Exposure,
                                         out min,
                                         out max,
                                         out step,
                                         out defaultValue,
                                         out controlFlags)))
            {
                var settingControlMode = ToCameraSettingSupportedControlMode(controlFlags);

                if ((settingControlMode & CameraSettingControlMode.Auto) == CameraSettingControlMode.Auto)
                {
                    // This is a read-only mirror of IsAutoExposureRunning; its setter does
                    // nothing. It has to be created before the exposure setting, whose callbacks
                    // call Refresh on it.
                    cameraSettingItems.Add(settingIsAutoExposureContinuousModeActive = new CameraSettingBool(
                        CommonSettingsIdentities.IsAutoExposureContinuousModeActive,
                        () => { return IsAutoExposureRunning; },
                        x => { },
                        null,
                        null));
                }

                // The exposure range, step and default come straight from the device's GetRange
                // reply.
                cameraSettingItems.Add(exposureSetting = new CameraSettingInt32(
                   CommonSettingsIdentities.Exposure,
                   () => amCameraControl.GetValue(CameraControlProperty.Exposure),
                   x =>
                   {
                       // Writing a value sends the Manual flag, so the device leaves auto exposure
                       // on every value write. In Reset and LoadSettings it is therefore the Auto
                       // assignment after a value write that decides the final mode.
                       amCameraControl.SetValue(CameraControlProperty.Exposure, x, CameraControlFlags.Manual);
                       camSettings.Last.Exposure = x;
                   },
                   min, max,

                   () =>
                   {
                       // A reset through this setting always throws. The device-wide Reset writes
                       // the exposure value from Default itself and never calls
                       // exposureSetting.Reset.
                       throw new InvalidOperationException();
                   },
                   null,
                   defaultValue, step,
                   settingControlMode,
                   () =>
                   {
                       // Merely reading the Auto state re-reads the device mode and republishes
                       // the gain and priority changeable flags, so those follow the device's
                       // actual mode.
                       IsAutoExposureRunning = AutoExposure;
                       settingIsAutoExposureContinuousModeActive.Refresh();
                       autoExposurePrioritySettingChangeableSubject.OnNext(IsAutoExposureRunning);
                       gainSettingChangeableSubject.OnNext(!IsAutoExposureRunning);
                       return IsAutoExposureRunning;
                   },
                   auto =>
                   {
                       // This keeps Last, the cached flag and the device mode in agreement. Auto
                       // exposure locks gain and unlocks the priority setting, and manual does the
                       // opposite. Going back to manual writes the saved exposure and gain values
                       // to the device again.
                       camSettings.Last.AutoExposure = this.IsAutoExposureRunning = auto;
                       // Sends the device's current exposure value back with the Auto or Manual
                       // flag; see the AutoExposure property.
                       this.AutoExposure = auto;
                       settingIsAutoExposureContinuousModeActive.Refresh();
                       autoExposurePrioritySettingChangeableSubject.OnNext(auto);
                       gainSettingChangeableSubject.OnNext(!auto);
                       if (!auto)
                       {
                           exposureSetting.Value = camSettings.Last.Exposure;
                           if (gainSetting != null) gainSetting.Value = camSettings.Last.Gain;
                       }
                   }
                   ));
            }
        }

        /// <summary>
        /// Takes IKsPropertySet from the filter and adds at most two settings: powerline frequency
        /// as a fallback, and auto-exposure priority when exposure has an auto mode.
        /// </summary>
        private void QueryKsSettings(object baseFilter, List<ICameraSettingItem> cameraSettingItems)
        {
            ksPropertySet = baseFilter as IKsPropertySet;
            if (ksPropertySet == null) return;

            KSPropertySupport support;

            // Powerline frequency is looked up through the property set only when it was not
            // already found through the video-processing node. QueryVideoProcAmpSettings runs
            // first.
            if (powerlineFrequencySetting == null)
            {
                // On this path the choices are every declared VideoProcAmpPowerLineFrequency value
                // and the default is fixed at 50 Hz, because no range is read from the device
                // here.
                if (HResult.Succeeded(ksPropertySet.QuerySupported(PropertySetIds.VidCapVideoProcAmp,
                                             (int)KsPropertyVidCapVideoProcAmp.PowerlineFrequency, out support)))
                {
                    cameraSettingItems.Add(powerlineFrequencySetting =
                                           new CameraSettingEnum(
                                               CommonSettingsIdentities.PowerlineFrequencySettings,
                                               AvailablePowerlineFrequencies.Cast<object>(),
                                               () => (VideoProcAmpPowerLineFrequency)PowerlineFrequencyKsPropertySet,
                                               x =>
                                               {
                                                   // The chained assignment stores the int in
                                                   // Last.PowerlineFrequency before the device property
                                                   // receives it.
                                                   PowerlineFrequencyKsPropertySet = camSettings.Last.PowerlineFrequency = (int)x;
                                               },
                                               () =>
                                               {
                                                   // The default is stored as an int, so the value
                                                   // handed to the setting here is an int rather than
                                                   // the enum.
                                                   powerlineFrequencySetting.Value = camSettings.Default.PowerlineFrequency;
                                               },
                                               null,
                                               VideoProcAmpPowerLineFrequency.Frequency50Hz));
                }
            }

            // The priority setting is offered only when exposure supports auto mode. It starts as
            // not changeable until the exposure mode publishes its state.
            if (exposureSetting != null && (exposureSetting.ControlMode & CameraSettingControlMode.Auto) == CameraSettingControlMode.Auto)
            {
                if (HResult.Succeeded(ksPropertySet.QuerySupported(PropertySetIds.VidCapCameraControl,
                            (int)KsPropertyVidCapCameraControl.AutoExposurePriority, out support)))
                {
                    cameraSettingItems.Add(autoExposurePrioritySetting =
                        new CameraSettingBool(
                            CommonSettingsIdentities.AutoExposurePrioritySettings,
                            () =>
                                {
                                    // The property value 1 is read as true, and any other value as
                                    // false.
                                    return ksPropertySet.GetValue(
                                        PropertySetIds.VidCapCameraControl,
                                        KsPropertyVidCapCameraControl.AutoExposurePriority) == 1;

                                },
                            x =>
                            {
                                // True is written as 1 and false as 0, always with the Manual
                                // flag, and Last keeps the bool.
                                ksPropertySet.SetValue(
                                    PropertySetIds.VidCapCameraControl,
                                    KsPropertyVidCapCameraControl.AutoExposurePriority,
                                    x ? 1 : 0, KsPropertyCameraControlFlags.Manual);

                                camSettings.Last.AutoExposurePriority = x;
                            },
                            autoExposurePrioritySettingChangeableSubject,
                            () => { this.autoExposurePrioritySetting.Value = this.camSettings.Default.AutoExposurePriority; }));
                    autoExposurePrioritySettingChangeableSubject.OnNext(false);
                }
            }
        }

        /// <summary>
        /// Walks the filter's kernel-streaming topology for a video-processing node and creates an
        /// IVideoProcAmp instance on it. Here that interface is used only for powerline frequency.
        /// </summary>
        private void QueryVideoProcAmpSettings(object baseFilter, List<ICameraSettingItem> cameraSettingItems)
        {
            // The topology interface comes from the same filter; without it no node search takes
            // place.
            var iks = baseFilter as IKsTopologyInfo;
            if (iks == null) return;

            int cNodes;
            // A failed call or zero nodes means there is no video-processing node to use.
            if (HResult.Failed(iks.get_NumNodes(out cNodes)) || cNodes == 0) return;

            for (int i = 0; i < cNodes; i++)
            {
                Guid nodeType;
                object o;

                // The first video-processing node that gives an IVideoProcAmp instance is used.
                if (HResult.Succeeded(iks.get_NodeType(i, out nodeType)) && nodeType == KsNodeTypes.VideoProcessing && HResult.Succeeded(iks.CreateNodeInstance(i, typeof(IVideoProcAmp).GUID, out o)))
                {
                    videoProcAmp = o as IVideoProcAmp;
                    if (videoProcAmp != null) break;
                }
            }


            // With no usable node, powerline frequency is left for QueryKsSettings to try through
            // the property set.
            if (videoProcAmp == null) return;


            int min = 0, max = 0, step = 0, def = 0;
            VideoProcAmpFlags flags = VideoProcAmpFlags.None;
            // The range reply gives both the choices and the default: min and max bound the list,
            // and def becomes the setting's default value.
            if (HResult.Succeeded(videoProcAmp.getRange_PowerlineFrequency(ref min, ref max, ref step, ref def, ref flags)))
            {
                // The choices come from the device range. For example, min 1 and max 2 offer only
                // the enum values 1 and 2.
                cameraSettingItems.Add(powerlineFrequencySetting =
                                       new CameraSettingEnum(
                                           CommonSettingsIdentities.PowerlineFrequencySettings,
                                               GetAvailablePowerlineFrequencies(min, max).Cast<object>(),
                                           () => (VideoProcAmpPowerLineFrequency)PowerLineFrequencyVideoProcAmp,
                                           x =>
                                           {
                                               // As on the property-set path, Last is assigned
                                               // before the device receives the value.
                                               PowerLineFrequencyVideoProcAmp = camSettings.Last.PowerlineFrequency = (int)x;
                                           },
                                           () =>
                                           {
                                               powerlineFrequencySetting.Value = camSettings.Default.PowerlineFrequency;
                                           },
                                           null,

                                           (VideoProcAmpPowerLineFrequency)def));
            }
        }

        private IEnumerable<VideoProcAmpPowerLineFrequency> GetAvailablePowerlineFrequencies(int min, int max)
        {
            // This assumes a contiguous range with min less than or equal to max. For example, min
            // 0 and max 2 give 0, 1 and 2. If max is below min, the count is negative and
            // Enumerable.Range throws.
            return Enumerable.Range(min, max - min + 1).Select(x => (VideoProcAmpPowerLineFrequency)x);
        }

        /// <summary>
        /// All declared enum values, sorted by value as Enum.GetValues returns them. Only the
        /// property-set path uses this list.
        /// </summary>
        public IEnumerable<VideoProcAmpPowerLineFrequency> AvailablePowerlineFrequencies
        {
            get { return (VideoProcAmpPowerLineFrequency[])Enum.GetValues(typeof(VideoProcAmpPowerLineFrequency)); }
        }

        /// <summary>
        /// Flip control goes through IAMVideoControl on the filter's first capture pin. A setting
        /// for an axis exists only when GetCaps reports that axis's flip flag.
        /// </summary>
        void QueryAmVideoControlSettings(object baseFilter, List<ICameraSettingItem> cameraSettingItems)
        {
            videoControl = baseFilter as IAMVideoControl;
            if (videoControl == null)
            {
                return;
            }

            // The flip modes are set on the first capture pin.
            videoPin = DsFindPin.ByCategory((IBaseFilter)baseFilter, PinCategory.Capture, 0);

            VideoControlFlags controlFlags;
            // A failed GetCaps leaves out both axes and the combined flip-mode setting.
            if (HResult.Failed(videoControl.GetCaps(videoPin, out controlFlags)))
            {
                return;
            }

            if ((controlFlags & VideoControlFlags.FlipHorizontal) == VideoControlFlags.FlipHorizontal)
            {
                // The mode is read from the pin on every get and nothing is cached, so the value
                // always reflects the device's current mode.
                cameraSettingItems.Add(flipHorizontalSetting = new CameraSettingBool(
                    CommonSettingsIdentities.FlipHorizontal,
                    () =>
                        {
                            VideoControlFlags flags;
                            DsError.ThrowExceptionForHR(videoControl.GetMode(this.videoPin, out flags));
                            return ((flags & VideoControlFlags.FlipHorizontal) == VideoControlFlags.FlipHorizontal);
                        },
                    x =>
                        {
                            VideoControlFlags flags;
                            DsError.ThrowExceptionForHR(videoControl.GetMode(this.videoPin, out flags));
                            // GetMode is read first, so changing one flip flag leaves the device's
                            // other mode flags as they were.
                            flags = x ? flags | VideoControlFlags.FlipHorizontal : flags & ~VideoControlFlags.FlipHorizontal;
                            DsError.ThrowExceptionForHR(videoControl.SetMode(this.videoPin, flags));
                            // Last is updated only after SetMode succeeded, since
                            // ThrowExceptionForHR throws on a failed HRESULT before this line.
                            camSettings.Last.FlipHorizontal = x;
                        },
                    null,
                    () =>
                    {
                        this.flipHorizontalSetting.Value = this.camSettings.Default.FlipHorizontal;

                    }));
            }

            // The vertical axis works like the horizontal one and changes only the FlipVertical
            // bit of the mode read from the pin.
            if ((controlFlags & VideoControlFlags.FlipVertical) == VideoControlFlags.FlipVertical)
            {
                cameraSettingItems.Add(flipVerticalSetting = new CameraSettingBool(
                                           CommonSettingsIdentities.FlipVertical,
                                           () =>
                                               {
                                                   VideoControlFlags flags;
                                                   DsError.ThrowExceptionForHR(videoControl.GetMode(this.videoPin,
                                                                                                    out flags));
                                                   return (flags & VideoControlFlags.FlipVertical) == VideoControlFlags.FlipVertical;
                                               },
                                           x =>
                                               {
                                                   VideoControlFlags flags;
                                                   DsError.ThrowExceptionForHR(videoControl.GetMode(this.videoPin,
                                                                                                    out flags));
                                                   flags = x
                                                               ? flags | VideoControlFlags.FlipVertical
                                                               : flags & ~VideoControlFlags.FlipVertical;
                                                   DsError.ThrowExceptionForHR(videoControl.SetMode(this.videoPin,
                                                                                                    flags));
                                                   camSettings.Last.FlipVertical = x;
                                               },
                                           null,
                                           () =>
                                           {
                                               this.flipVerticalSetting.Value = this.camSettings.Default.FlipVertical;
                                           }));
            }

            // The combined flip-mode setting exists only when at least one flip axis is supported.
            // Its reset resets each axis to its own default.
            if (flipHorizontalSetting != null || flipVerticalSetting != null)
            {
                // AvailableFlipModes is evaluated here, after both axis fields have been assigned,
                // so the choices match the axes just found.
                cameraSettingItems.Add(flipModeSetting = new CameraSettingEnum(
                    CommonSettingsIdentities.FlipMode,
                    AvailableFlipModes,
                    () => FlipMode,
                    x => FlipMode = (FlipModes)x,
                    () =>
                        {
                            if (flipHorizontalSetting != null) flipHorizontalSetting.Reset();
                            if (flipVerticalSetting != null) flipVerticalSetting.Reset();

                        }));
            }
        }

        /// <summary>
        /// The table pairs each processing-amplifier property with its identity, the field that
        /// stores it, and its callbacks. Select runs QueryAmVideoProcAmpSetting for each row,
        /// AssignSettingAction stores the result in its field, null included, and ToArray forces
        /// all of this before the method goes on.
        /// </summary>
        private void QueryAmVideoProcAmpSettings(object filter, List<ICameraSettingItem> cameraSettings)
        {
            amVideoProcAmp = filter as IAMVideoProcAmp;
            if (amVideoProcAmp == null) return;

            var queriedSettings = new[]
                                    {
                                     new
                                     {
                                         VideoProcAmpProperty = VideoProcAmpProperty.Brightness,
                                         SettingId = CommonSettingsIdentities.Brightness,
                                         AssignSettingAction = new Func<ICameraSettingItem, ICameraSettingItem>(v => brightnessSetting = (CameraSettingInt32)v),
                                         ValueChangedCallback = new Action<int>(v=>
                                         {
                                             camSettings.Last.Brightness = v;
                                         }),
                                         ResetValueAction = new Action<int>(v=>
                                         {
                                             this.brightnessSetting.Value = this.camSettings.Default.Brightness;

                                         }),
                                         ChangebleFlagSource = (IObservable<bool>)null,
                                         AutoChangedCallback = (Action<bool>)null,
                                     },
                                     new
                                     {
                                         VideoProcAmpProperty = VideoProcAmpProperty.Contrast,
                                         SettingId = CommonSettingsIdentities.Contrast,
                                         AssignSettingAction = new Func<ICameraSettingItem, ICameraSettingItem>(v => this.contrastSetting = (CameraSettingInt32)v),
                                         ValueChangedCallback = new Action<int>(v=>
                                         {
                                             camSettings.Last.Contrast = v;
                                         }),
                                         ResetValueAction = new Action<int>(v=>
                                         {
                                             this.contrastSetting.Value = this.camSettings.Default.Contrast;

                                         }),
                                         ChangebleFlagSource = (IObservable<bool>)null,
                                         AutoChangedCallback = (Action<bool>)null,
                                     },
                                     new
                                     {
                                         VideoProcAmpProperty = VideoProcAmpProperty.Hue,
                                         SettingId = CommonSettingsIdentities.Hue,
                                         AssignSettingAction = new Func<ICameraSettingItem, ICameraSettingItem>(v => this.hueSetting = (CameraSettingInt32)v),
                                         ValueChangedCallback = new Action<int>(v=>
                                         {
                                             camSettings.Last.Hue = v;
                                         }),
                                         ResetValueAction = new Action<int>(v=>
                                         {
                                             this.hueSetting.Value = this.camSettings.Default.Hue;

                                         }),
                                         ChangebleFlagSource = (IObservable<bool>)null,
                                         AutoChangedCallback = (Action<bool>)null,
                                     },
                                     new
                                     {
                                         VideoProcAmpProperty = VideoProcAmpProperty.Saturation,
                                         SettingId = CommonSettingsIdentities.Saturation,
                                         AssignSettingAction = new Func<ICameraSettingItem, ICameraSettingItem>(v => this.saturationSetting = (CameraSettingInt32)v),
                                         ValueChangedCallback = new Action<int>(v=>
                                         {
                                             camSettings.Last.Saturation = v;
                                         }),
                                         ResetValueAction = new Action<int>(v=>
                                         {
                                             this.saturationSetting.Value = this.camSettings.Default.Saturation;

                                         }),
                                         ChangebleFlagSource = (IObservable<bool>)null,
                                         AutoChangedCallback = (Action<bool>)null,
                                     },
                                     new
                                     {
                                         VideoProcAmpProperty = VideoProcAmpProperty.Sharpness,
                                         SettingId = CommonSettingsIdentities.Sharpness,
                                         AssignSettingAction = new Func<ICameraSettingItem, ICameraSettingItem>(v => this.sharpnessSetting = (CameraSettingInt32)v),
                                         ValueChangedCallback = new Action<int>(v=>
                                         {
                                             camSettings.Last.Sharpness = v;
                                         }),
                                         ResetValueAction = new Action<int>(v=>
                                         {
                                            this.sharpnessSetting.Value = this.camSettings.Default.Sharpness;

                                         }),
                                         ChangebleFlagSource = (IObservable<bool>)null,
                                         AutoChangedCallback = (Action<bool>)null,
                                     },
                                     new
                                     {
                                         VideoProcAmpProperty = VideoProcAmpProperty.Gamma,
                                         SettingId = CommonSettingsIdentities.Gamma,
                                         AssignSettingAction = new Func<ICameraSettingItem, ICameraSettingItem>(v => this.gammaSetting = (CameraSettingInt32)v),
                                         ValueChangedCallback = new Action<int>(v=>
                                         {
                                             camSettings.Last.Gamma = v;
                                         }),
                                         ResetValueAction = new Action<int>(v=>
                                         {
                                             this.gammaSetting.Value = this.camSettings.Default.Gamma;

                                         }),
                                         ChangebleFlagSource = (IObservable<bool>)null,
                                         AutoChangedCallback = (Action<bool>)null,
                                     },
                                     new
                                     {
                                         VideoProcAmpProperty = VideoProcAmpProperty.ColorEnable,
                                         SettingId = CommonSettingsIdentities.ColorEnable,
                                         AssignSettingAction = new Func<ICameraSettingItem, ICameraSettingItem>(v => this.colorEnableSetting = (CameraSettingInt32)v),
                                         ValueChangedCallback = new Action<int>(v=>
                                         {
                                             camSettings.Last.ColorEnable = v;
                                         }),
                                         ResetValueAction = new Action<int>(v=>
                                         {
                                             this.colorEnableSetting.Value = this.camSettings.Default.ColorEnable;

                                         }),
                                         ChangebleFlagSource = (IObservable<bool>)null,
                                         AutoChangedCallback = (Action<bool>)null,
                                     },
                                     new
                                     {
                                         VideoProcAmpProperty = VideoProcAmpProperty.WhiteBalance,
                                         SettingId = CommonSettingsIdentities.WhiteBalance,
                                         AssignSettingAction = new Func<ICameraSettingItem, ICameraSettingItem>(v => this.whiteBalanceSetting = (CameraSettingInt32)v),
                                         ValueChangedCallback = new Action<int>(v=>
                                         {
                                             camSettings.Last.WhiteBalance = v;
                                         }),
                                         ResetValueAction = new Action<int>(v=>
                                         {
                                             // White balance is switched to manual before the
                                             // default value is written. Auto is switched back on
                                             // afterwards only if the stored default asks for it.
                                             if (whiteBalanceSetting.ControlMode == CameraSettingControlMode.Both)
                                             {
                                                 whiteBalanceSetting.Auto = false;
                                             }

                                             this.whiteBalanceSetting.Value = this.camSettings.Default.WhiteBalance;

                                             if (whiteBalanceSetting.ControlMode == CameraSettingControlMode.Both && camSettings.Default.AutoWhiteBalance) whiteBalanceSetting.Auto = true;
                                         }),
                                         ChangebleFlagSource = (IObservable<bool>)null,
                                         AutoChangedCallback = new Action<bool>(auto=>
                                         {
                                             // Leaving auto mode restores the last manual
                                             // white-balance value.
                                             camSettings.Last.AutoWhiteBalance = auto;

                                             if (!auto)
                                             {
                                                 whiteBalanceSetting.Value = camSettings.Last.WhiteBalance;
                                             }
                                         }),
                                     },
                                     new
                                     {
                                         VideoProcAmpProperty = VideoProcAmpProperty.BacklightCompensation,
                                         SettingId = CommonSettingsIdentities.BacklightCompensation,
                                         AssignSettingAction = new Func<ICameraSettingItem, ICameraSettingItem>(v => this.backlightCompensationSetting = (CameraSettingInt32)v),
                                         ValueChangedCallback = new Action<int>(v=>
                                         {
                                             camSettings.Last.BacklightCompensation = v;
                                         }),
                                         ResetValueAction = new Action<int>(v=>
                                         {
                                             this.backlightCompensationSetting.Value = this.camSettings.Default.BacklightCompensation;

                                         }),
                                         ChangebleFlagSource = (IObservable<bool>)null,
                                         AutoChangedCallback = (Action<bool>)null,
                                     },
                                     new
                                     {
                                         VideoProcAmpProperty = VideoProcAmpProperty.Gain,
                                         SettingId = CommonSettingsIdentities.Gain,
                                         AssignSettingAction = new Func<ICameraSettingItem, ICameraSettingItem>(v => this.gainSetting = (CameraSettingInt32)v),
                                         ValueChangedCallback = new Action<int>(v=>
                                         {
                                             camSettings.Last.Gain = v;
                                         }),
                                         ResetValueAction = new Action<int>(v=>
                                         {
                                             this.gainSetting.Value = this.camSettings.Default.Gain;

                                         }),
                                         ChangebleFlagSource = (IObservable<bool>)this.gainSettingChangeableSubject,
                                         AutoChangedCallback = (Action<bool>)null,
                                     },
                                    }.Select(item => item.AssignSettingAction.Invoke(
                                        QueryAmVideoProcAmpSetting(
                                            item.VideoProcAmpProperty,
                                            item.SettingId,
                                            item.ValueChangedCallback,
                                            item.ResetValueAction,
                                            item.ChangebleFlagSource,
                                            item.AutoChangedCallback)))
                .Where(settingItem => settingItem != null)
                .ToArray();
            // If not one processing-amplifier property answers GetRange, the device is treated as
            // not ready. The exception lets the constructor retry the query.
            if (!queriedSettings.Any())
            {
                throw new Exception("Device is not ready.");
            }
            cameraSettings.AddRange(queriedSettings);
        }

        /// <summary>
        /// Builds one integer setting for a processing-amplifier property, or returns null when
        /// GetRange fails. The setting reads and writes the device live through amVideoProcAmp.
        /// </summary>
        private ICameraSettingItem QueryAmVideoProcAmpSetting(VideoProcAmpProperty videoProcAmpProperty, Guid settingId, Action<int> valueChangedCallback, Action<int> resetValue, IObservable<bool> changebaleFlagSource, Action<bool> autoChangedCallback)
        {
            VideoProcAmpFlags flags;
            int min, max, step, value;
            // The out variables are named against the GetRange parameter order of IAMVideoProcAmp,
            // which is minimum, maximum, stepping delta, default, flags, so value receives the
            // stepping delta and step receives the default. They are passed on below as step then
            // value, the same positions where QueryAmCameraControlSettings passes its default and
            // its step.
            if (
            ((HResult)amVideoProcAmp.GetRange(videoProcAmpProperty,
                            out min, out max, out value,
                            out step, out flags)).Success
            )
            {
                return new CameraSettingInt32(
                    settingId,
                    () => amVideoProcAmp.GetValue(videoProcAmpProperty),
                    x =>
                    {
                        // Writing a value sends the Manual flag, so for a property that has an
                        // auto mode any value write leaves auto mode.
                        amVideoProcAmp.SetValue(videoProcAmpProperty, x, VideoProcAmpFlags.Manual);
                        valueChangedCallback(x);
                    },
                    min, max,
                    resetValue != null ? new Action(() =>
                    {
                        // The reset is wrapped only when a reset action exists, and it hands the
                        // action the device's value at the time of the reset.
                        resetValue(amVideoProcAmp.GetValue(videoProcAmpProperty));
                    }) : null,
                    changebaleFlagSource,
                    step,
                    value,
                    ToCameraSettingSupportedControlMode(flags),
                    () =>
                    {
                        // The current mode is read live from the device flags on every query.
                        VideoProcAmpFlags currentFlags = VideoProcAmpFlags.None;
                        amVideoProcAmp.GetValue(videoProcAmpProperty, out currentFlags);
                        return (currentFlags & VideoProcAmpFlags.Auto) == VideoProcAmpFlags.Auto;
                    },
                    auto =>
                    {
                        // Changing only the mode writes the current value back unchanged with the
                        // new flag.
                        var currentValue = amVideoProcAmp.GetValue(videoProcAmpProperty);
                        amVideoProcAmp.SetValue(videoProcAmpProperty, currentValue, auto ? VideoProcAmpFlags.Auto : VideoProcAmpFlags.Manual);

                        if (autoChangedCallback != null) autoChangedCallback(auto);
                    });
            }

            return null;
        }

        /// <summary>
        /// Maps the device's capability flags to the setting's control mode. Auto and Manual each
        /// add their own flag and any other bit is dropped, so a device reporting both yields both
        /// flags and one reporting neither yields None.
        /// </summary>
        private CameraSettingControlMode ToCameraSettingSupportedControlMode(VideoProcAmpFlags flags)
        {
            var supportedControlMode = CameraSettingControlMode.None;
            if ((flags & VideoProcAmpFlags.Auto) == VideoProcAmpFlags.Auto)
            {
                supportedControlMode |= CameraSettingControlMode.Auto;
            }
            if ((flags & VideoProcAmpFlags.Manual) == VideoProcAmpFlags.Manual)
            {
                supportedControlMode |= CameraSettingControlMode.Manual;
            }
            return supportedControlMode;
        }

        /// <summary>
        /// The same mapping for camera-control flags, used for exposure.
        /// </summary>
        private CameraSettingControlMode ToCameraSettingSupportedControlMode(CameraControlFlags flags)
        {
            var supportedControlMode = CameraSettingControlMode.None;
            if ((flags & CameraControlFlags.Auto) == CameraControlFlags.Auto)
            {
                supportedControlMode |= CameraSettingControlMode.Auto;
            }
            if ((flags & CameraControlFlags.Manual) == CameraControlFlags.Manual)
            {
                supportedControlMode |= CameraSettingControlMode.Manual;
            }
            return supportedControlMode;
        }



        /// <summary>
        /// Lists the flip modes that the found axes can produce. With only a horizontal axis the
        /// list is None and Horizontal; with both axes it is None, Horizontal, Vertical and
        /// Rotate180.
        /// </summary>
        protected FlipModes[] AvailableFlipModes
        {
            get
            {
                // Rotate180 is listed only when both axes are supported, since it sets both of
                // them.
                var flipModes = new List<FlipModes> { FlipModes.None };
                if (flipHorizontalSetting != null)
                {
                    flipModes.Add(FlipModes.Horizontal);
                }
                if (flipVerticalSetting != null)
                {
                    flipModes.Add(FlipModes.Vertical);
                    if (flipHorizontalSetting != null) flipModes.Add(FlipModes.Rotate180);
                }
                return flipModes.ToArray();
            }
        }

        public FlipModes FlipMode
        {
            get
            {
                // The FlipModes values are combined by OR, which assumes that Horizontal together
                // with Vertical gives Rotate180.
                return
                    (flipHorizontalSetting != null && flipHorizontalSetting.Value ? FlipModes.Horizontal : FlipModes.None) |
                    (flipVerticalSetting != null && flipVerticalSetting.Value ? FlipModes.Vertical : FlipModes.None);
            }
            set
            {
                // An axis the device lacks is skipped, so Rotate180 on a device with only a
                // horizontal axis just turns horizontal flip on. A value outside the four cases
                // changes nothing.
                switch (value)
                {
                    case FlipModes.None:
                        if (flipHorizontalSetting != null) flipHorizontalSetting.Value = false;
                        if (flipVerticalSetting != null) flipVerticalSetting.Value = false;
                        break;
                    case FlipModes.Horizontal:
                        if (flipHorizontalSetting != null) flipHorizontalSetting.Value = true;
                        if (flipVerticalSetting != null) flipVerticalSetting.Value = false;
                        break;
                    case FlipModes.Vertical:
                        if (flipHorizontalSetting != null) flipHorizontalSetting.Value = false;
                        if (flipVerticalSetting != null) flipVerticalSetting.Value = true;
                        break;
                    case FlipModes.Rotate180:
                        if (flipHorizontalSetting != null) flipHorizontalSetting.Value = true;
                        if (flipVerticalSetting != null) flipVerticalSetting.Value = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads and writes the exposure mode on the device directly, without touching
        /// IsAutoExposureRunning or Last; the exposure setting's callbacks handle those around it.
        /// </summary>
        private bool AutoExposure
        {
            get
            {
                CameraControlFlags controlFlags = CameraControlFlags.None;
                amCameraControl.GetValue(CameraControlProperty.Exposure, out controlFlags);
                return (controlFlags & CameraControlFlags.Auto) == CameraControlFlags.Auto;
            }
            set
            {
                var currValue = amCameraControl.GetValue(CameraControlProperty.Exposure);
                // The current value is read first and sent back unchanged, so only the mode flag
                // changes.
                amCameraControl.SetValue(CameraControlProperty.Exposure, currValue, value ? CameraControlFlags.Auto : CameraControlFlags.Manual);
            }
        }

        /// <summary>
        /// Reads and writes the powerline property through the property set, and every write
        /// carries the Manual flag. It needs the ksPropertySet that QueryKsSettings obtains.
        /// </summary>
        public int PowerlineFrequencyKsPropertySet
        {
            get
            {
                return ksPropertySet.GetValue(PropertySetIds.VidCapVideoProcAmp, KsPropertyVidCapVideoProcAmp.PowerlineFrequency);
            }
            set
            {
                ksPropertySet.SetValue(PropertySetIds.VidCapVideoProcAmp, KsPropertyVidCapVideoProcAmp.PowerlineFrequency,
                       value, KsPropertyVideoProcAmpFlags.Manual);

            }
        }

        /// <summary>
        /// Reads and writes powerline frequency through the topology node's IVideoProcAmp. A failed
        /// HRESULT becomes an exception, and the read returns only the value without the flags.
        /// </summary>
        public int PowerLineFrequencyVideoProcAmp
        {
            get
            {
                VideoProcAmpFlags flags = VideoProcAmpFlags.None;
                int result = 0;
                DsError.ThrowExceptionForHR(videoProcAmp.get_PowerlineFrequency(ref result, ref flags));
                return result;
            }
            set
            {
                DsError.ThrowExceptionForHR(videoProcAmp.put_PowerlineFrequency(value, VideoProcAmpFlags.Manual));
            }
        }


        #region IDisposable Members

        /// <summary>
        /// Set on the first Dispose call so that later calls return at once; no other member checks
        /// it.
        /// </summary>
        private bool _disposed;

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // Capture is stopped before the COM interfaces are released further down.
            StopStreaming();
            // The handler is removed only under the same condition under which it was attached.
            if ((this.Capabilities & CameraCapabilities.WhiteBalanceSnapshot) == CameraCapabilities.WhiteBalanceSnapshot) device.SnapshotFrame -= OnSnapshotFrame;
            // This completes every FrameStream subscriber, and through RefCount also disposes the
            // device subscription.
            this.cancellation.OnNext(Unit.Default);

            // Releasing comes last, after capture has stopped and the stream has completed.
            ReleaseCOMInterfaces();
            if (targetImageBufferPointer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(targetImageBufferPointer);
            }
        }


        #endregion
        #region Actions/Commands

        /// <summary>
        /// The method has no await, so it completes synchronously before the returned task is
        /// handed back.
        /// </summary>
        private async Task DoAutoExposure(bool execute)
        {
            this.exposureSetting.Auto = execute;
        }



        /// <summary>
        /// Enabled only when the exposure setting exists and reports an auto mode; QuerySettings
        /// adds the command only when exposure supports both modes.
        /// </summary>
        private bool AutoExposureCommandCanExecute(bool execute)
        {
            return exposureSetting != null && (exposureSetting.ControlMode & CameraSettingControlMode.Auto) == CameraSettingControlMode.Auto;
        }

        /// <summary>
        /// Catel's TypeFactory creates the dialog's view model with this device as its argument,
        /// and the view model is shown through the IUIVisualizerService from the service locator.
        /// Being async void, the method returns to its caller at the await, and the dialog result
        /// is not used.
        /// </summary>
        public virtual async void ShowSettingsWindow(IntPtr parentWindowHandle)
        {
            var viewModel = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<SettingsWindowViewModel>(this);
            var result = await ServiceLocator.Default.ResolveType<IUIVisualizerService>().ShowDialogAsync(viewModel);
        }

        /// <summary>
        /// Target of the advanced-settings command; the window handle is passed on unchanged.
        /// </summary>
        public void DoAdvancedSettings(IntPtr winHndlr)
        {
            ShowSettingsWindow(winHndlr);
        }

        public bool AdvancedSettingsCommandCanExecute(IntPtr winHndlr)
        {
            return true;
        }
        #endregion


        /// <summary>
        /// CallerMemberName fills in the calling member, so the call in the IsVideoStreamingOn
        /// setter raises the event with the name IsVideoStreamingOn.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }



        #region Implementation of ICameraDevice

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// The order matters. Exposure is switched to manual before the default exposure is
        /// written. Gain and backlight are reset, and auto exposure is then switched on. Auto
        /// exposure is turned back off only when the device supports both modes and the stored
        /// default is manual.
        /// </summary>
        public virtual void Reset()
        {
            // Resolution is reset without a null check; it exists whenever construction got past
            // LoadSettings.
            this.resolutionSetting.Reset();
            if (flipModeSetting != null) this.flipModeSetting.Reset();
            // Powerline frequency is assigned its default directly, which is also what its own
            // reset action does.
            if (powerlineFrequencySetting != null) this.powerlineFrequencySetting.Value = camSettings.Default.PowerlineFrequency;
            if (exposureSetting != null)
            {
                if (exposureSetting.ControlMode == CameraSettingControlMode.Both && exposureSetting.Auto)
                {
                    exposureSetting.Auto = false;
                }

                // This value write also sends the Manual flag, so exposure stays manual from here
                // until the Auto assignment below.
                exposureSetting.Value = camSettings.Default.Exposure;
            }
            if (gainSetting != null) gainSetting.Reset();
            if (exposureSetting != null) exposureSetting.Auto = true;
            if (backlightCompensationSetting != null) backlightCompensationSetting.Reset();
            if (autoExposurePrioritySetting != null) autoExposurePrioritySetting.Reset();
            if (exposureSetting != null && exposureSetting.ControlMode == CameraSettingControlMode.Both && !camSettings.Default.AutoExposure)
            {
                exposureSetting.Auto = false;
            }

            // The image-adjustment settings are reset last, each through its own reset action,
            // which writes its value from Default.
            if (brightnessSetting != null) brightnessSetting.Reset();
            if (contrastSetting != null) contrastSetting.Reset();
            if (hueSetting != null) hueSetting.Reset();
            if (saturationSetting != null) saturationSetting.Reset();
            if (gammaSetting != null) gammaSetting.Reset();
            if (whiteBalanceSetting != null) whiteBalanceSetting.Reset();
            if (sharpnessSetting != null) sharpnessSetting.Reset();
        }

        /// <summary>
        /// Copies the current state into Default field by field and skips settings the device
        /// lacks. The Changed handler that LoadSettings attaches to Default saves the record.
        /// </summary>
        public virtual void SetAsDefault()
        {
            if (brightnessSetting != null)
                camSettings.Default.Brightness = brightnessSetting.Value;
            if (contrastSetting != null)
                camSettings.Default.Contrast = contrastSetting.Value;
            if (gammaSetting != null)
                camSettings.Default.Gamma = gammaSetting.Value;
            if (hueSetting != null)
                camSettings.Default.Hue = hueSetting.Value;
            if (saturationSetting != null)
                camSettings.Default.Saturation = saturationSetting.Value;
            if (flipHorizontalSetting != null)
                camSettings.Default.FlipHorizontal = flipHorizontalSetting.Value;
            if (flipVerticalSetting != null)
                camSettings.Default.FlipVertical = flipVerticalSetting.Value;
            // A new Resolution is built from the selected value's size, so Default does not hold
            // the object from the available list.
            if (resolutionSetting != null)
                camSettings.Default.Resolution = new Resolution(((IResolution)resolutionSetting.Value).Width, ((IResolution)resolutionSetting.Value).Height);
            if (sharpnessSetting != null)
                camSettings.Default.Sharpness = sharpnessSetting.Value;
            if (colorEnableSetting != null)
                camSettings.Default.ColorEnable = colorEnableSetting.Value;
            if (whiteBalanceSetting != null)
            {
                // White balance, exposure and gain take their defaults from Last, not from the
                // live value. While auto mode runs, the device value drifts, and Last holds the
                // most recent manual value.
                camSettings.Default.WhiteBalance = camSettings.Last.WhiteBalance;
                camSettings.Default.AutoWhiteBalance = whiteBalanceSetting.Auto;
            }
            if (backlightCompensationSetting != null)
                camSettings.Default.BacklightCompensation = backlightCompensationSetting.Value;
            if (exposureSetting != null)
            {
                camSettings.Default.Exposure = camSettings.Last.Exposure;
                camSettings.Default.AutoExposure = exposureSetting.Auto;
            }
            if (gainSetting != null) camSettings.Default.Gain = camSettings.Last.Gain;
            // The enum value is stored as an int.
            if (powerlineFrequencySetting != null) camSettings.Default.PowerlineFrequency = (int)(VideoProcAmpPowerLineFrequency)powerlineFrequencySetting.Value;
            if (autoExposurePrioritySetting != null) camSettings.Default.AutoExposurePriority = autoExposurePrioritySetting.Value;
        }

        #endregion

        /// <summary>
        /// Converts one AForge bitmap into a Frame that owns a copy of its pixel bytes and pushes
        /// it to the observer.
        /// </summary>
        private void OnFrameGrabbed(Bitmap frameImage, IObserver<IFrame> observer)
        {
            // The time stamp is local time taken at conversion, not at capture.
            var currTime = DateTime.Now;
            var frame = new Frame
            {
                Width = frameImage.Width,
                Height = frameImage.Height,
                PixelFormat = this.pixelFormat,
                Padding = 0,
                Stride = ImageHelper.CalculateStride(this.pixelFormat.BitsPerPixel, frameImage.Width),
                TimeStamp = currTime
            };
            // The size assumes densely packed rows of Width times bytes per pixel, with no
            // padding. For example, a 640x480 Bgr24 frame gives 640*480*3 = 921,600 bytes. This
            // agrees with Stride only while the row length in bytes is a multiple of four, which
            // holds for 640 pixels at 3 bytes each.
            var pixelSizeBytes = frame.PixelFormat.BitsPerPixel / 8;
            var arSize = frame.Width * frame.Height * pixelSizeBytes;
            // A fresh array is allocated for each frame, so separate frames never share pixel
            // memory.
            var arr = new byte[arSize];

            // The bitmap is locked in its own pixel format, not in this.pixelFormat, so the copied
            // bytes are in whatever layout the capture delivers. The buffer is copied out before
            // UnlockBits because the Bitmap belongs to the frame event and the bytes must outlive
            // it.
            var data = frameImage.LockBits(new Rectangle(0, 0, frameImage.Width, frameImage.Height), ImageLockMode.ReadOnly, frameImage.PixelFormat);
            Marshal.Copy(data.Scan0, arr, 0, arSize);

            frameImage.UnlockBits(data);

            // The array is already filled, so the Lazy only hands out the same buffer. Every
            // reader of a frame shares that one array.
            frame.ImageData = new Lazy<byte[]>(() => { return arr; }, LazyThreadSafetyMode.ExecutionAndPublication);
            // OnNext runs downstream subscribers synchronously on the thread that raised NewFrame,
            // so that thread waits until they return.
            observer.OnNext(frame);
        }

        /// <summary>
        /// Called from the stream's subscribe path when the first subscriber arrives.
        /// </summary>
        private void StartStreaming()
        {
            // The flag and the changeable state are updated before the device starts, so
            // resolution is locked before the first frame arrives.
            this.IsVideoStreamingOn = true;
            UpdateSettingsChangeableState();
            device.Start();
        }

        private void StopStreaming()
        {
            // This guard makes stopping safe to call twice, since both Dispose and the stream's
            // disposal call it.
            if (!this.IsVideoStreamingOn)
            {
                return;
            }
            // The device is stopped before the flag is cleared, so resolution becomes changeable
            // only after capture has ended.
            device.Stop();
            this.IsVideoStreamingOn = false;
            UpdateSettingsChangeableState();
        }

        /// <summary>
        /// All three subjects receive the same value, the opposite of IsVideoStreamingOn.
        /// </summary>
        private void UpdateSettingsChangeableState()
        {
            // Resolution, pixel format and frame rate can be changed only while no frames are
            // streaming.
            pixelFormatSettingChangeableSubject.OnNext(!this.IsVideoStreamingOn);
            resolutionSettingChangeableSubject.OnNext(!this.IsVideoStreamingOn);
            frameRateSettingChangeableSubject.OnNext(!this.IsVideoStreamingOn);
        }

        /// <summary>
        /// Runs once from the constructor after QuerySettings. It loads or creates the record,
        /// writes each saved Last value back to the device, and then attaches the save handlers.
        /// </summary>
        protected virtual void LoadSettings()
        {
            // The setting record is keyed by the device serial number. When the store returns
            // nothing, an empty entry is added and read back. Only if that read also gives null is
            // a record built here from the device's own defaults and saved.
            this.camSettings = settingsService.GetSettingOrDefault<CameraSettingsSet>(SerialNumber, null);
            if (camSettings == null)
            {
                settingsService.AddSetting<CameraSettingsSet>(SerialNumber, null);
                camSettings = settingsService.GetSetting<CameraSettingsSet>(SerialNumber);
                if (camSettings == null)
                {
                    camSettings = new CameraSettingsSet();

                    // Bgr24 matches the only format in AvailablePixelFormats.
                    camSettings.Default.PixelFormat = camSettings.Last.PixelFormat = PixelFormats.Bgr24;
                    // A new record starts with Default and Last equal, both taken from each
                    // setting's DefaultValue as reported by the device.
                    if (brightnessSetting != null) camSettings.Default.Brightness = camSettings.Last.Brightness = brightnessSetting.DefaultValue;
                    if (contrastSetting != null) camSettings.Default.Contrast = camSettings.Last.Contrast = contrastSetting.DefaultValue;
                    if (gammaSetting != null) camSettings.Default.Gamma = camSettings.Last.Gamma = gammaSetting.DefaultValue;
                    if (hueSetting != null) camSettings.Default.Hue = camSettings.Last.Hue = hueSetting.DefaultValue;
                    if (saturationSetting != null) camSettings.Default.Saturation = camSettings.Last.Saturation = saturationSetting.DefaultValue;
                    // Flips start off rather than being read from the device's current state.
                    if (flipHorizontalSetting != null) camSettings.Default.FlipHorizontal = camSettings.Last.FlipHorizontal = false;
                    if (flipVerticalSetting != null) camSettings.Default.FlipVertical = camSettings.Last.FlipVertical = false;
                    if (resolutionSetting != null)
                    {
                        // The first listed capability becomes the default resolution. This throws
                        // on a device that reports no video capabilities.
                        var firstResolution = AvailableResolutions.First();
                        camSettings.Default.Resolution = camSettings.Last.Resolution = new Resolution(firstResolution.Width, firstResolution.Height);
                    }
                    if (sharpnessSetting != null) camSettings.Default.Sharpness = camSettings.Last.Sharpness = sharpnessSetting.DefaultValue;
                    if (colorEnableSetting != null) camSettings.Default.ColorEnable = camSettings.Last.ColorEnable = colorEnableSetting.DefaultValue;
                    if (whiteBalanceSetting != null) camSettings.Default.WhiteBalance = camSettings.Last.WhiteBalance = whiteBalanceSetting.DefaultValue;
                    if (backlightCompensationSetting != null) camSettings.Default.BacklightCompensation = camSettings.Last.BacklightCompensation = backlightCompensationSetting.DefaultValue;
                    if (gainSetting != null) camSettings.Default.Gain = camSettings.Last.Gain = gainSetting.DefaultValue;
                    if (powerlineFrequencySetting != null) camSettings.Default.PowerlineFrequency =
                        camSettings.Last.PowerlineFrequency = (int)(VideoProcAmpPowerLineFrequency)powerlineFrequencySetting.DefaultValue;
                    if (exposureSetting != null)
                    {
                        // The exposure default comes from the device's GetRange reply. For
                        // example, a device that reports auto only starts with AutoExposure true,
                        // and one with a manual mode, alone or with auto, starts with false.
                        camSettings.Default.Exposure = camSettings.Last.Exposure = exposureSetting.DefaultValue;
                        // Auto exposure becomes the default only when the device has no manual
                        // mode for exposure.
                        camSettings.Default.AutoExposure = camSettings.Last.AutoExposure = !((exposureSetting.ControlMode & CameraSettingControlMode.Manual) == CameraSettingControlMode.Manual);
                    }
                    if (autoExposurePrioritySetting != null) camSettings.Default.AutoExposurePriority = camSettings.Last.AutoExposurePriority = false;

                    settingsService.SaveSetting<CameraSettingsSet>(SerialNumber, camSettings);
                }
            }

            // A loaded record supplies whatever format was saved; only a newly built record is set
            // to Bgr24 above.
            this.pixelFormat = camSettings.Last.PixelFormat;

            // This runs before the null checks below. A device whose query never built a
            // resolution setting throws here.
            this.resolutionSetting.Value = camSettings.Last.Resolution;

            // Each restore writes through the setting's setter, which sends the value to the
            // device and stores the same value back into Last.
            if (brightnessSetting != null) this.brightnessSetting.Value = camSettings.Last.Brightness;
            if (contrastSetting != null) this.contrastSetting.Value = camSettings.Last.Contrast;
            if (contrastSetting != null) this.contrastSetting.Value = camSettings.Last.Contrast;
            if (gammaSetting != null) this.gammaSetting.Value = camSettings.Last.Gamma;
            if (hueSetting != null) this.hueSetting.Value = camSettings.Last.Hue;
            if (saturationSetting != null) this.saturationSetting.Value = camSettings.Last.Saturation;
            if (flipHorizontalSetting != null) this.flipHorizontalSetting.Value = camSettings.Last.FlipHorizontal;
            if (flipVerticalSetting != null) this.flipVerticalSetting.Value = camSettings.Last.FlipVertical;
            if (resolutionSetting != null) this.resolutionSetting.Value = camSettings.Last.Resolution;
            if (sharpnessSetting != null) this.sharpnessSetting.Value = camSettings.Last.Sharpness;
            if (colorEnableSetting != null) this.colorEnableSetting.Value = camSettings.Last.ColorEnable;
            if (whiteBalanceSetting != null)
            {
                // With auto white balance the device picks the value, so the saved manual value is
                // written only when auto is off.
                if (!camSettings.Last.AutoWhiteBalance)
                {
                    this.whiteBalanceSetting.Value = camSettings.Last.WhiteBalance;
                }
                whiteBalanceSetting.Auto = camSettings.Last.AutoWhiteBalance;
            }
            if (backlightCompensationSetting != null) this.backlightCompensationSetting.Value = camSettings.Last.BacklightCompensation;
            // The saved frequency is an int and is assigned to the enum setting as an int.
            if (powerlineFrequencySetting != null) this.powerlineFrequencySetting.Value = camSettings.Last.PowerlineFrequency;
            // Gain and exposure are read into locals before any exposure write, because those
            // writes and the Auto switch run callbacks that store into Last.
            var gain = camSettings.Last.Gain;
            var exposure = camSettings.Last.Exposure;
            // Exposure is written before the Auto mode is switched on. When the saved mode is
            // manual, the value is written again afterwards, because the switch itself can move
            // the device's exposure.
            if (exposureSetting != null)
            {
                this.exposureSetting.Value = exposure;
                // Switching to manual here also runs the mode callback, which writes the saved
                // exposure and gain to the device; the lines after it write them once more.
                exposureSetting.Auto = camSettings.Last.AutoExposure;
                if (!camSettings.Last.AutoExposure)
                {
                    exposureSetting.Value = exposure;
                }
            }
            // Gain is restored only in manual exposure. While auto exposure runs, gain is marked
            // not changeable and the device sets it.
            if (gainSetting != null && !camSettings.Last.AutoExposure) gainSetting.Value = gain;
            // The priority only counts under auto exposure, so it is restored only then.
            if (autoExposurePrioritySetting != null && camSettings.Last.AutoExposure)
            {
                this.autoExposurePrioritySetting.Value = camSettings.Last.AutoExposurePriority;
            }

            // These handlers are attached only after every value has been restored. The restore
            // writes through setters that change Last, and attaching earlier would save the record
            // once per restored value.
            camSettings.Default.Changed += (s, e) => settingsService.SaveSetting<CameraSettingsSet>(SerialNumber, camSettings);
            // Any change to Last saves the whole record under the serial number, so each setting
            // change made while the device is in use reaches the store.
            camSettings.Last.Changed += (s, e) => settingsService.SaveSetting<CameraSettingsSet>(SerialNumber, camSettings);
        }
    }
}
