/*
 * Wraps one ToupCam device handle as an ICameraDevice: the constructor opens the handle by
 * instance id, builds the setting objects, applies the persisted values and exposes frames as a
 * shared observable. Properties read or write the device directly through get_/put_ calls, while
 * nullable fields cache probe results that are kept for the life of the object. The get, set and
 * reset methods in the companion partial file back the setting fields, writing the device and
 * recording values in camSettings.Last, which is saved per serial number. Frames arrive on the
 * driver's push callback, become Frame objects with lazily copied pixel data, and go to the one
 * observer of the published stream.
 */
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.Alverel.CCI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using ElveDex.Camera.Alverel.Settings;
using ElveDex.Common;
using ElveDex.Common.Services.Settings;
using ElveDex.DeviceWatcher;
using Xceed.Wpf.Toolkit;
using Color = System.Drawing.Color;
using ElveDex.Camera.Alverel.ViewModels;
using Catel.IoC;
using Catel.Logging;
using Catel.Services;

// ReSharper disable ExplicitCallerInfoArgument


namespace ElveDex.Camera.Alverel
{
    public partial class CameraDevice : ICameraDevice, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Enumeration entry whose id opens the handle here and reopens it in ReinitializeDevice.
        /// </summary>
        private readonly ToupCam.Instance instance;
        /// <summary>
        /// Replays its single signal, so after Dispose even a later subscriber to FrameStream
        /// completes at once through TakeUntil.
        /// </summary>
        private readonly ISubject<Unit> cancellation = new ReplaySubject<Unit>(1);
        /// <summary>
        /// These subjects publish whether a setting may be changed now: pixel format, resolution
        /// and frame rate follow the streaming flag, gain, target and powerline frequency follow
        /// auto exposure, and the two level subjects follow the color mode.
        /// </summary>
        private readonly Subject<bool> pixelFormatSettingChangeableSubject = new Subject<bool>();
        private readonly Subject<bool> gainSettingChangeableSubject = new Subject<bool>();
        private readonly Subject<bool> autoExposureTargetSettingChangeableSubject = new Subject<bool>();

        private readonly Subject<bool> frameRateSettingChangeableSubject = new Subject<bool>();
        private readonly Subject<bool> resolutionSettingChangeableSubject = new Subject<bool>();
        private readonly Subject<bool> powerlineFrequencySettingChangeableSubject = new Subject<bool>();
        private readonly ISettingsService settingsService;
        private readonly Subject<bool> levelRGBSettingChangeableSubject = new Subject<bool>();
        private readonly Subject<bool> levelGraySettingChangeableSubject = new Subject<bool>();
        /// <summary>
        /// Four-entry low and high level buffers indexed by LevelRangeIdx; RefreshLevelRange fills
        /// them from the device, and UpdateLevelRange sends all four entries back, so they act as
        /// one shared copy of the device's level range.
        /// </summary>
        private readonly ushort[] levelRangeLow = new ushort[0x04];
        private readonly ushort[] levelRangeHigh = new ushort[0x04];
        /// <summary>
        /// Guards only isAutoWhiteBalanceOn, which is read and written from different threads
        /// during a one-push white balance.
        /// </summary>
        private readonly object autoWhiteBalanceStateSync = new object();
        /// <summary>
        /// Built on first access and never rebuilt, so it reflects the device and setting fields as
        /// they were then.
        /// </summary>
        private List<FlipModes> availableFlipModes;
        private List<ColorModes> availableColorModes;
        private CameraSettingInt32 brightnessSetting;
        private CameraSettingString cameraNameSetting;
        private List<ICameraSettingItem> cameraSettingItems = new List<ICameraSettingItem>();
        private CameraSettingsSet camSettings;
        private CameraSettingEnum colorModeSetting;
        private CameraSettingInt32 contrastSetting;
        private uint defaultExpoTime;
        /// <summary>
        /// Display name from the constructor, used by FriendlyName whenever the user-set name is
        /// null or empty.
        /// </summary>
        private string defaultCameraName;
        /// <summary>
        /// Replaced with a new instance in ReinitializeDevice, so any code that keeps its own
        /// reference holds the closed handle after a recovery.
        /// </summary>
        private ToupCam device;
        private CameraSettingInt32 exposureSetting;
        private CameraSettingBool settingIsAutoExposureContinuousModeActive;
        private CameraSettingInt32 gainSetting;
        private CameraSettingInt32 autoExposureTargetSetting;
        private CameraSettingInt32 frameRateLevelSetting;
        private CameraSettingInt32 gammaSetting;
        /// <summary>
        /// Observer of the single connection created by Publish().RefCount(); CameraDataCallback
        /// forwards every driver frame to it.
        /// </summary>
        private IObserver<IFrame> frameObserver;
        private CameraSettingBool flipHorizontalSetting;
        private CameraSettingBool flipVerticalSetting;
        private CameraSettingEnum flipModeSetting;
        private CameraSettingInt32 hueSetting;
        private readonly ILog log;
        private bool isAutoWhiteBalanceOn;
        private bool isVideoStreamingOn;
        private PixelFormat pixelFormat;
        private CameraSettingEnum resolutionSetting;
        private CameraSettingInt32 saturationSetting;
        private CameraSettingInt32 whiteBalanceSetting;
        private CameraSettingInt32 whiteBalanceTintSetting;
        /// <summary>
        /// Last temperature and tint read from or written to the device; each white-balance setter
        /// sends both values, taking the other one from these fields.
        /// </summary>
        private int whiteBalance;
        private int whiteBalanceTint;
        private CameraSettingEnum powerlineFrequencySetting;
        private CameraSettingBool realtimeSetting;
        private CameraSettingRange<int> levelRangeRedSetting;
        private CameraSettingRange<int> levelRangeGreenSetting;
        private CameraSettingRange<int> levelRangeBlueSetting;
        private CameraSettingRange<int> levelRangeGraySetting;
        /// <summary>
        /// Nullable caches of device probes: null means not yet asked; the first access queries the
        /// device and the answer is kept, also across ReinitializeDevice.
        /// </summary>
        private CameraSettingAccessModes? autoExposureAccessMode;
        private CameraSettingBool linearToneMappingSetting;
        private CameraSettingBool curveToneMappingSetting;
        private CameraSettingAccessModes? chromeAccessMode;
        private CameraSettingAccessModes? negativeAccessMode;
        private bool? monoMode;
        private bool? levelRangeAutoSupported;
        private bool? levelRangeSupported;
        private CameraSettingAccessModes? whiteBalanceTemperatureTint;
        private CameraSettingInt32 sensorTemperatureSetting;

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check, as
        /// the Resolution setter does.
        /// </summary>
        public event EventHandler<EventArgs> ResolutionChanged = (s, e) => { };

        public event EventHandler<EventArgs> Disconnected = (s, e) => { };

        public event EventHandler<EventArgs> Initialized = (s, e) => { };

        public event EventHandler<ButtonPressedEventArgs> ButtonPressed = (s, e) => { };

        /// <summary>
        /// Order matters: the handle must be open before the serial number is read, the setting
        /// objects must exist before LoadSettings reads their defaults and applies the stored
        /// values, and the frame stream is only defined here, so nothing streams until someone
        /// subscribes.
        /// </summary>
        public CameraDevice(ToupCam.Instance instance, ISettingsService settingsService, string displayName)
        {
            log = LogManager.GetCurrentClassLogger();
            this.instance = instance;
            this.settingsService = settingsService;
            device = new ToupCam();
            device.Open(instance.id);
            // The serial number is the key under which LoadSettings finds and saves this camera's
            // settings.
            SerialNumber = device.SerialNumber;
            defaultCameraName = displayName;

            ManufacturerDeviceName = instance.model.name;
            InitializeSettings();
            LoadSettings();

            // Create Observable frame stream
            FrameStream = Observable.Create<IFrame>(observer =>
                {
                    // Creates/starts camera based on device
                    frameObserver = observer;
                    // Runs only when the published stream gets its first subscriber; all later
                    // subscribers share this one connection, and the returned disposable runs
                    // StopStreaming when the last one unsubscribes.
                    StartStreaming(CameraDataCallback);

                    // Cancel disposable
                    return Disposable.Create(StopStreaming);
                })
                // Take until cancellation event occurs
                .TakeUntil(cancellation)
                // Sets up observable reference counting for hot observables
                .Publish()
                .RefCount();

            // Publishes the initial changeable state; streaming is still off here, so pixel
            // format, resolution and frame rate are reported as changeable.
            UpdateSettingsChangeableState();
        }

        // Recovers from an erroneous empty frame by reinitializing the whole device.
        // This is expensive, but it works.
        private void ReinitializeDevice()
        {
            // Read first so that push mode is restarted on the new handle only if frames were
            // flowing; LoadSettings reapplies the stored values to the fresh handle before
            // streaming resumes.
            bool streaming = IsVideoStreamingOn;
            device.Stop();
            device.Close();
            device.Dispose();
            device = new ToupCam();
            device.Open(instance.id);
            LoadSettings();
            if (streaming) StartStreaming(CameraDataCallback);
        }

        /// <summary>
        /// Matches the driver's push-mode delegate and hands each frame, with the current
        /// frameObserver, to OnFrameGrabbed.
        /// </summary>
        private void CameraDataCallback(IntPtr pData, ref ToupCam.Bitmapinfoheader header, bool bSnap)
        {
            OnFrameGrabbed(pData, ref header, bSnap, frameObserver);
        }

        #region Settings

        /// <summary>
        /// Built once from the mono flag and the chrome and negative write probes, then sorted by
        /// enum value. A color sensor with chrome write but no negative write yields Color and
        /// Gray; GrayNegative on a color sensor needs both probes. A mono sensor yields Gray, plus
        /// GrayNegative when negative is writable. The probes themselves briefly change the
        /// device's modes.
        /// </summary>
        public IEnumerable<ColorModes> AvailableColorModes
        {
            get
            {
                if (availableColorModes == null)
                {
                    availableColorModes = new List<ColorModes>();
                    if (!MonoMode)
                    {
                        availableColorModes.Add(ColorModes.Color);
                        bool chromeEnabled = (ChromeAccessMode & CameraSettingAccessModes.WriteAccess) == CameraSettingAccessModes.WriteAccess;
                        if (chromeEnabled) availableColorModes.Add(ColorModes.Gray);
                        if ((NegativeAccessMode & CameraSettingAccessModes.WriteAccess) == CameraSettingAccessModes.WriteAccess)
                        {
                            availableColorModes.Add(ColorModes.ColorNegative);
                            if (chromeEnabled) availableColorModes.Add(ColorModes.GrayNegative);
                        }
                    }
                    else
                    {
                        availableColorModes.Add(ColorModes.Gray);
                        if ((NegativeAccessMode & CameraSettingAccessModes.WriteAccess) == CameraSettingAccessModes.WriteAccess)
                            availableColorModes.Add(ColorModes.GrayNegative);
                    }
                    availableColorModes.Sort();
                }
                return availableColorModes;
            }
        }

        /// <summary>
        /// Needs cameraNameSetting to exist; a null or empty stored name falls back to the
        /// constructor's display name.
        /// </summary>
        public string FriendlyName
        {
            get
            {
                if (!String.IsNullOrEmpty(cameraNameSetting.Value))
                    return cameraNameSetting.Value;
                else
                    return defaultCameraName;
            }
        }

        public string ManufacturerDeviceName { get; private set; }

        #region IsVideoStreamingOn
        /// <summary>
        /// PropertyChanged is raised only when the value really changes.
        /// </summary>
        public bool IsVideoStreamingOn
        {
            get
            {
                return isVideoStreamingOn;
            }

            private set
            {
                if (isVideoStreamingOn != value)
                {
                    isVideoStreamingOn = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        #region FrameRateLevel

        /// <summary>
        /// A successful speed read counts as ReadAccess; write support is not probed and the answer
        /// is not cached, so each call queries the device.
        /// </summary>
        public CameraSettingAccessModes FrameRateLevelAccessMode
        {
            get
            {
                ushort speed;
                bool result = device.get_Speed(out speed);
                return result ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        /// <summary>
        /// The setter truncates to ushort, so 65537 is sent as 1.
        /// </summary>
        public int FrameRateLevel
        {
            get
            {
                ushort speed;
                device.get_Speed(out speed);
                return speed;

            }
            private set
            {
                device.put_Speed((ushort)value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region Resolution
        /// <summary>
        /// Single throws InvalidOperationException when the device's current size matches none, or
        /// more than one, of AvailableResolutions.
        /// </summary>
        public IResolution Resolution
        {
            get
            {
                int width;
                int height;
                device.get_Size(out width, out height);
                return AvailableResolutions.Single(x => x.Width == width && x.Height == height);
            }

            set
            {
                // ResolutionChanged and PropertyChanged follow every put_Size call, whether or not
                // the size differs from before.
                device.put_Size(value.Width, value.Height);
                ResolutionChanged(this, EventArgs.Empty);
                OnPropertyChanged();
            }
        }
        #endregion

        #region PixelFormat
        /// <summary>
        /// Not read from the device: the field is set from the stored settings in LoadSettings and
        /// stamped on every frame, where it also fixes the stride.
        /// </summary>
        public PixelFormat PixelFormat
        {
            get
            {
                return pixelFormat;
            }
        }
        #endregion

        #region FlipHorizontal
        public CameraSettingAccessModes FlipHorizontalAccessMode
        {
            get
            {
                bool flip;
                return device.get_HFlip(out flip) ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        public bool FlipHorizontal
        {
            get
            {
                bool flip;
                device.get_HFlip(out flip);
                return flip;
            }
            private set
            {
                device.put_HFlip(value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region FlipVertical
        public CameraSettingAccessModes FlipVerticalAccessMode
        {
            get
            {
                bool flip;
                return device.get_VFlip(out flip) ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        /// <summary>
        /// Inverted relative to the driver: a device VFlip of false reads as true here, and writing
        /// true sends false. The persisted FlipVertical value uses this inverted sense.
        /// </summary>
        public bool FlipVertical
        {
            get
            {
                bool flip;
                device.get_VFlip(out flip);
                return !flip;
            }
            private set
            {
                device.put_VFlip(!value);
                OnPropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// None is always offered; each flip direction needs its setting object, and Rotate180
        /// needs both.
        /// </summary>
        public IEnumerable<FlipModes> AvailableFlipModes
        {
            get
            {
                if (availableFlipModes == null)
                {
                    availableFlipModes = new List<FlipModes>
                                         {
                                             FlipModes.None
                                         };
                    if (flipHorizontalSetting != null) availableFlipModes.Add(FlipModes.Horizontal);
                    if (flipVerticalSetting != null) availableFlipModes.Add(FlipModes.Vertical);
                    if (flipHorizontalSetting != null && flipVerticalSetting != null) availableFlipModes.Add(FlipModes.Rotate180);
                }
                return availableFlipModes;
            }
        }

        /// <summary>
        /// Combines the two flags with bitwise OR; a missing setting contributes 0, so with neither
        /// flip supported the result is the zero value.
        /// </summary>
        public FlipModes FlipMode
        {
            get
            {
                return (flipHorizontalSetting != null && flipHorizontalSetting.Value ? FlipModes.Horizontal : 0) |
                       (flipVerticalSetting != null && flipVerticalSetting.Value ? FlipModes.Vertical : 0);
            }

            // Writes go through the setting objects rather than the device. An unsupported
            // direction throws NotSupportedException, and a value outside the four cases is
            // ignored without error.
            set
            {
                switch (value)
                {
                    case FlipModes.None:
                        if (flipHorizontalSetting != null)
                            flipHorizontalSetting.Value = false;
                        if (flipVerticalSetting != null)
                            flipVerticalSetting.Value = false;
                        break;
                    case FlipModes.Horizontal:
                        if (flipHorizontalSetting == null)
                            throw new NotSupportedException("Horizontal flipping not supported");
                        flipHorizontalSetting.Value = true;
                        if (flipVerticalSetting != null)
                            flipVerticalSetting.Value = false;
                        break;
                    case FlipModes.Vertical:
                        if (flipHorizontalSetting != null)
                            flipHorizontalSetting.Value = false;
                        if (flipVerticalSetting == null)
                            throw new NotSupportedException("Vertical flipping not supported");
                        flipVerticalSetting.Value = true;
                        break;
                    case FlipModes.Rotate180:
                        if (flipHorizontalSetting == null || flipVerticalSetting == null)
                            throw new NotSupportedException("Rotate 180 not supported");
                        flipHorizontalSetting.Value = true;
                        flipVerticalSetting.Value = true;
                        break;
                }
            }
        }

        #region AutoExposure
        /// <summary>
        /// Probed once; only the success of the read matters, the enabled flag itself is discarded.
        /// </summary>
        public CameraSettingAccessModes AutoExposureAccessMode
        {
            get
            {
                if (!autoExposureAccessMode.HasValue)
                {
                    var status = device.get_AutoExpoEnable(out var enabled);
                    autoExposureAccessMode = status
                                                 ? CameraSettingAccessModes.ReadAccess
                                                 : CameraSettingAccessModes.None;
                }
                return autoExposureAccessMode.Value;
            }
        }

        /// <summary>
        /// The setter raises no PropertyChanged; persisting and the dependent changeable states are
        /// handled by SetAutoExposure.
        /// </summary>
        public bool AutoExposure
        {
            get
            {
                device.get_AutoExpoEnable(out var enabled);
                return enabled;
            }
            private set
            {
                device.put_AutoExpoEnable(value);
            }
        }

        /// <summary>
        /// Set by GetAutoExposure and SetAutoExposure to the last auto-exposure state they saw.
        /// </summary>
        public bool IsAutoExposureRunning { get; private set; }

        /// <summary>
        /// Passed to the driver as uint, so a negative value such as -1 becomes 4294967295.
        /// </summary>
        public int Exposure
        {
            get
            {
                device.get_ExpoTime(out var value);
                return (int)value;
            }
            private set
            {
                device.put_ExpoTime((uint)value);
                OnPropertyChanged();
            }
        }

        public int Gain
        {
            get
            {
                device.get_ExpoAGain(out var value);
                return value;
            }
            private set
            {
                device.put_ExpoAGain((ushort)value);
                // Do not raise property changed. This would jump the UI slider while auto-setting the gain.
            }
        }

        /// <summary>
        /// Not cached: each call repeats the target read as a probe, and only ReadAccess is ever
        /// reported.
        /// </summary>
        public CameraSettingAccessModes AutoExposureTargetAccessMode
        {
            get
            {
                var retval = device.get_AutoExpoTarget(out var target);
                return retval ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        /// <summary>
        /// The setter truncates to ushort before sending.
        /// </summary>
        public int AutoExposureTarget
        {
            get
            {
                device.get_AutoExpoTarget(out var target);
                return target;
            }
            private set
            {
                device.put_AutoExpoTarget((ushort)value);
            }
        }

        #endregion

        /// <summary>
        /// Probed once: a successful read gives ReadAccess, and WriteAccess is added only when
        /// toggling the mode and restoring it both succeed with a 100 ms pause between. If the
        /// first put fails, the pause and the restore are skipped by the &amp;&amp; chain, so the
        /// live chrome mode is only changed when the toggle succeeds.
        /// </summary>
        public CameraSettingAccessModes ChromeAccessMode
        {
            get
            {
                if (!chromeAccessMode.HasValue)
                {
                    bool chromeEnabled;
                    chromeAccessMode = device.get_Chrome(out chromeEnabled) 
                        ? CameraSettingAccessModes.ReadAccess 
                        : CameraSettingAccessModes.None;
                    chromeAccessMode |= device.put_Chrome(!chromeEnabled) && Wait(100) && device.put_Chrome(chromeEnabled)
                        ? CameraSettingAccessModes.WriteAccess 
                        : CameraSettingAccessModes.None;
                }
                return chromeAccessMode.Value;
            }
        }

        /// <summary>
        /// Blocks the calling thread; it returns true only so it can sit inside the &amp;&amp;
        /// chain of the write probes.
        /// </summary>
        private bool Wait(int timeout)
        {
            System.Threading.Thread.Sleep(timeout);
            return true;
        }

        /// <summary>
        /// Same probe as ChromeAccessMode, applied to the negative mode: read success gives
        /// ReadAccess, a successful toggle and restore adds WriteAccess.
        /// </summary>
        public CameraSettingAccessModes NegativeAccessMode
        {
            get
            {
                if (!negativeAccessMode.HasValue)
                {
                    bool negativeEnabled;
                    negativeAccessMode = device.get_Negative(out negativeEnabled) 
                        ? CameraSettingAccessModes.ReadAccess 
                        : CameraSettingAccessModes.None;
                    negativeAccessMode |= device.put_Negative(!negativeEnabled) && Wait(100) && device.put_Negative(negativeEnabled) 
                        ? CameraSettingAccessModes.WriteAccess 
                        : CameraSettingAccessModes.None;
                }
                return negativeAccessMode.Value;
            }
        }

        /// <summary>
        /// The sensor's mono flag is read once and kept.
        /// </summary>
        public bool MonoMode
        {
            get
            {
                if (!monoMode.HasValue)
                {
                    monoMode = device.MonoMode;
                }
                return monoMode.Value;
            }
        }

        /// <summary>
        /// Starts from the sensor's mono flag and replaces it with the chrome state when chrome is
        /// readable; negative stays false when it cannot be read. Every read also pushes the RGB
        /// and gray level changeable states, so the level controls follow the mode.
        /// </summary>
        public ColorModes ColorMode
        {
            get
            {
                bool monoMode = MonoMode;
                if ((ChromeAccessMode & CameraSettingAccessModes.ReadAccess) == CameraSettingAccessModes.ReadAccess)
                    device.get_Chrome(out monoMode); 
                bool negative = false;
                if ((NegativeAccessMode & CameraSettingAccessModes.ReadAccess) == CameraSettingAccessModes.ReadAccess)
                    device.get_Negative(out negative);

                levelRGBSettingChangeableSubject.OnNext(!monoMode);
                levelGraySettingChangeableSubject.OnNext(monoMode);

                if (monoMode)
                    return negative ? ColorModes.GrayNegative : ColorModes.Gray;
                return negative ? ColorModes.ColorNegative : ColorModes.Color;

            }
            // Checks before writing: gray on a color sensor needs chrome write, a color mode on a
            // mono sensor is refused, and any negative needs negative write. For example,
            // ColorNegative on a mono sensor throws at the second check and leaves the device
            // unchanged. Chrome is written before negative.
            set
            {
                bool monoMode;
                bool negative;
                switch (value)
                {
                    case ColorModes.Color:
                        monoMode = false;
                        negative = false;
                        break;
                    case ColorModes.Gray:
                        monoMode = true;
                        negative = false;
                        break;
                    case ColorModes.ColorNegative:
                        monoMode = false;
                        negative = true;
                        break;
                    case ColorModes.GrayNegative:
                        monoMode = true;
                        negative = true;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value", value, null);
                }
                if (monoMode && !MonoMode && (ChromeAccessMode & CameraSettingAccessModes.WriteAccess) != CameraSettingAccessModes.WriteAccess)
                    throw new NotSupportedException("Monochrome mode not supported.");
                if (!monoMode && MonoMode)
                    throw new NotSupportedException("Color mode not supported.");
                if (negative && (NegativeAccessMode & CameraSettingAccessModes.WriteAccess) != CameraSettingAccessModes.WriteAccess)
                    throw new NotSupportedException("Negative mode not supported.");
                device.put_Chrome(monoMode);
                device.put_Negative(negative);
                levelRGBSettingChangeableSubject.OnNext(!monoMode);
                levelGraySettingChangeableSubject.OnNext(monoMode);
            }
        }

        /// <summary>
        /// Like the other non-cached access modes, a successful read means ReadAccess only, and
        /// each call queries the device again.
        /// </summary>
        public CameraSettingAccessModes BrightnessAccessMode
        {
            get
            {
                int value;
                return device.get_Brightness(out value) ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        /// <summary>
        /// Plain pass-through; the driver's return value is not checked, so a failed write still
        /// raises PropertyChanged.
        /// </summary>
        public int Brightness
        {
            get
            {
                device.get_Brightness(out var value);
                return value;
            }
            private set
            {
                device.put_Brightness(value);
                OnPropertyChanged();
            }
        }

        public CameraSettingAccessModes ContrastAccessMode
        {
            get
            {
                int value;
                return device.get_Contrast(out value) ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        public int Contrast
        {
            get
            {
                device.get_Contrast(out var value);
                return value;
            }
            private set
            {
                device.put_Contrast(value);
                OnPropertyChanged();
            }
        }

        public CameraSettingAccessModes GammaAccessMode
        {
            get
            {
                int value;
                return device.get_Gamma(out value) ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        public int Gamma
        {
            get
            {
                device.get_Gamma(out var value);
                return value;
            }
            private set
            {
                device.put_Gamma(value);
                OnPropertyChanged();
            }
        }


        public CameraSettingAccessModes HueAccessMode
        {
            get
            {
                int value;
                return device.get_Hue(out value) ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        public int Hue
        {
            get
            {
                device.get_Hue(out var value);
                return value;
            }
            private set
            {
                device.put_Hue(value);
                OnPropertyChanged();
            }
        }

        public CameraSettingAccessModes SaturationAccessMode
        {
            get
            {
                int value;
                return device.get_Saturation(out value) ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        public int Saturation
        {
            get
            {
                device.get_Saturation(out var value);
                return value;
            }
            private set
            {
                device.put_Saturation(value);
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Caches the result of the first device.LevelRangeAuto call, the same call
        /// LevelRangeAutoExecute uses to start automatic levels.
        /// </summary>
        private bool LevelRangeAutoSupported
        {
            get
            {
                if (!levelRangeAutoSupported.HasValue)
                {
                    levelRangeAutoSupported = device.LevelRangeAuto();
                }
                return levelRangeAutoSupported.Value;
            }
        }



        /// <summary>
        /// The probe is a full level-range read, so the first call also fills levelRangeLow and
        /// levelRangeHigh from the device.
        /// </summary>
        public bool LevelRangeSupported
        {
            get
            {
                if (!levelRangeSupported.HasValue)
                {
                    levelRangeSupported = device.get_LevelRange(levelRangeLow, levelRangeHigh);
                }
                return levelRangeSupported.Value;
            }
        }

        /// <summary>
        /// Sends all four low and high entries at once; the device has no per-channel write here.
        /// </summary>
        private void UpdateLevelRange()
        {
            device.put_LevelRange(levelRangeLow, levelRangeHigh);
        }

        private void RefreshLevelRange()
        {
            device.get_LevelRange(levelRangeLow, levelRangeHigh);
        }

        /// <summary>
        /// Each channel accessor refreshes the whole buffer before reading one entry, and a write
        /// changes one entry and then sends all four. Values are truncated to ushort: 70000 is
        /// stored as 4464.
        /// </summary>
        private int LevelRangeRedLow
        {
            get
            {
                RefreshLevelRange();
                return levelRangeLow[LevelRangeIdx.Red];
            }
            set
            {
                levelRangeLow[LevelRangeIdx.Red] = (ushort)value;
                UpdateLevelRange();
            }
        }

        private int LevelRangeRedHigh
        {
            get
            {
                RefreshLevelRange();
                return levelRangeHigh[LevelRangeIdx.Red];
            }
            set
            {
                levelRangeHigh[LevelRangeIdx.Red] = (ushort)value;
                UpdateLevelRange();
            }
        }

        private int LevelRangeGreenLow
        {
            get
            {
                RefreshLevelRange();
                return levelRangeLow[LevelRangeIdx.Green];
            }
            set
            {
                levelRangeLow[LevelRangeIdx.Green] = (ushort)value;
                UpdateLevelRange();
            }
        }

        private int LevelRangeGreenHigh
        {
            get
            {
                RefreshLevelRange();
                return levelRangeHigh[LevelRangeIdx.Green];
            }
            set
            {
                levelRangeHigh[LevelRangeIdx.Green] = (ushort)value;
                UpdateLevelRange();
            }
        }

        private int LevelRangeBlueLow
        {
            get
            {
                RefreshLevelRange();
                return levelRangeLow[LevelRangeIdx.Blue];
            }
            set
            {
                levelRangeLow[LevelRangeIdx.Blue] = (ushort)value;
                UpdateLevelRange();
            }
        }

        private int LevelRangeBlueHigh
        {
            get
            {
                RefreshLevelRange();
                return levelRangeHigh[LevelRangeIdx.Blue];
            }
            set
            {
                levelRangeHigh[LevelRangeIdx.Blue] = (ushort)value;
                UpdateLevelRange();
            }
        }

        private int LevelRangeGrayLow
        {
            get
            {
                RefreshLevelRange();
                return levelRangeLow[LevelRangeIdx.Gray];
            }
            set
            {
                levelRangeLow[LevelRangeIdx.Gray] = (ushort)value;
                UpdateLevelRange();
            }
        }

        private int LevelRangeGrayHigh
        {
            get
            {
                RefreshLevelRange();
                return levelRangeHigh[LevelRangeIdx.Gray];
            }
            set
            {
                levelRangeHigh[LevelRangeIdx.Gray] = (ushort)value;
                UpdateLevelRange();
            }
        }

        #endregion

        /// <summary>
        /// Returns the speed level from FrameRateLevel as a float, not a measured frame rate.
        /// </summary>
        public float CurrentFps
        {
            get
            {
                return FrameRateLevel;
            }
        }

        public IObservable<IFrame> FrameStream { get; private set; }

        /// <summary>
        /// Must be filled before Resolution is read or LoadSettings builds a fresh set, since both
        /// depend on its entries.
        /// </summary>
        public IEnumerable<IResolution> AvailableResolutions { get; private set; }

        public IEnumerable<PixelFormat> AvailablePixelFormats { get; private set; }

        /// <summary>
        /// The lock covers only the field; PropertyChanged is raised outside it on every set, even
        /// when the value is unchanged.
        /// </summary>
        public bool IsAutoWhiteBalanceRunning
        {
            get
            {
                lock (autoWhiteBalanceStateSync)
                {
                    return isAutoWhiteBalanceOn;
                }
            }
            private set
            {
                lock (autoWhiteBalanceStateSync)
                {
                    isAutoWhiteBalanceOn = value;
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Probed once by reading temperature and tint together; the temperature and tint access
        /// modes both return this value.
        /// </summary>
        public CameraSettingAccessModes WhiteBalanceTemperatureTintAccessMode
        {
            get
            {
                if (!whiteBalanceTemperatureTint.HasValue)
                {
                    whiteBalanceTemperatureTint = device.get_TempTint(out var temp, out var tint) 
                        ? CameraSettingAccessModes.ReadAccess 
                        : CameraSettingAccessModes.None;
                }
                return whiteBalanceTemperatureTint.Value;
            }
        }

        public CameraSettingAccessModes WhiteBalanceTemperatureAccessMode
        {
            get
            {
                return WhiteBalanceTemperatureTintAccessMode;
            }
        }

        public CameraSettingAccessModes WhiteBalanceTintAccessMode
        {
            get
            {
                return WhiteBalanceTemperatureTintAccessMode;
            }
        }

        /// <summary>
        /// Reading refreshes both cached fields from the device; writing sends the new temperature
        /// with the cached tint. Both are cast to short, so 40000 becomes -25536.
        /// </summary>
        private int WhiteBalanceTemperature
        {
            get
            {
                device.get_TempTint(out whiteBalance, out whiteBalanceTint);
                return whiteBalance;
            }
            set
            {
                whiteBalance = value;
                device.put_TempTint((short)value, (short)whiteBalanceTint);
            }
        }

        /// <summary>
        /// Mirror of WhiteBalanceTemperature: the write keeps the temperature last read or written
        /// and sends both values together.
        /// </summary>
        private int WhiteBalanceTint
        {
            get
            {
                device.get_TempTint(out whiteBalance, out whiteBalanceTint);
                return whiteBalanceTint;
            }
            set
            {
                whiteBalanceTint = value;
                device.put_TempTint((short)whiteBalance, (short)whiteBalanceTint);
            }
        }

        public CameraSettingAccessModes PowerlineFrequencyAccessMode
        {
            get
            {
                bool result = device.get_HZ(out int _);
                return result ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        /// <summary>
        /// The raw driver value is cast straight to the enum in both directions, so the enum's
        /// numbers must equal the driver's codes.
        /// </summary>
        private PowerlineFrequencies PowerlineFrequency
        {
            get
            {
                device.get_HZ(out var hz);
                return (PowerlineFrequencies)hz;
            }
            set
            {
                device.put_HZ((int)value);
            }
        }

        public CameraSettingAccessModes RealTimeAccessMode
        {
            get
            {
                bool result = device.get_RealTime(out _);
                return result ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        /// <summary>
        /// Same read probe as RealTimeAccessMode, returned as a plain bool.
        /// </summary>
        private bool RealTimeSupported
        {
            get
            {
                bool result = device.get_RealTime(out _);
                return result;
            }
        }

        private bool RealTime
        {
            get
            {
                device.get_RealTime(out bool realTime);
                return realTime;
            }
            set
            {
                device.put_RealTime(value);
            }
        }

        private CameraSettingAccessModes LinearToneMappingAccessMode
        {
            get
            {
                var result = device.get_Option(ToupCam.EOption.OptionLinear, out uint _);
                return result ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        /// <summary>
        /// Only an option value of exactly 1 counts as enabled; writes send 1 or 0.
        /// </summary>
        private bool LinearToneMapping
        {
            get
            {
                device.get_Option(ToupCam.EOption.OptionLinear, out uint bEnable);
                return bEnable == 1;
            }
            set
            {
                device.put_Option(ToupCam.EOption.OptionLinear, value ? 1U : 0U);
            }
        }

        private CameraSettingAccessModes CurveToneMappingAccessMode
        {
            get
            {
                var result = device.get_Option(ToupCam.EOption.OptionCurve, out uint _);
                return result ? CameraSettingAccessModes.ReadAccess : CameraSettingAccessModes.None;
            }
        }

        private bool CurveToneMapping
        {
            get
            {
                device.get_Option(ToupCam.EOption.OptionCurve, out uint bEnable);
                return bEnable == 1;
            }
            set
            {
                device.put_Option(ToupCam.EOption.OptionCurve, value ? 1U : 0U);
            }
        }

        /// <summary>
        /// Written as short, so values above 32767 wrap to negative numbers.
        /// </summary>
        public int SensorTemperature
        {
            get
            {
                device.get_Temperature(out var sensorTemp);
                return sensorTemp;
            }
            set
            {
                device.put_Temperature((short)value);
            }
        }

        public string SerialNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// Always reports true for an opened instance.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the live list itself, so changes by callers affect this device's setting items.
        /// </summary>
        public ICollection<ICameraSettingItem> CameraSettingItems
        {
            get
            {
                return cameraSettingItems;
            }
        }

        public CameraCapabilities Capabilities { get; private set; }

        /// <summary>
        /// Signalling cancellation first completes FrameStream for current subscribers before the
        /// handle is closed and disposed.
        /// </summary>
        public void Dispose()
        {
            cancellation.OnNext(Unit.Default);
            device.Close();
            device.Dispose();
        }

        /// <summary>
        /// async void: the caller cannot await it or catch its exceptions. The view model is
        /// created with this device as its parameter.
        /// </summary>
        public async void ShowSettingsWindow(IntPtr parentWindowHandle)
        {
            var settingsViewModel = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<SettingsWindowViewModel>(this);
            await ServiceLocator.Default.ResolveType<IUIVisualizerService>()
                .ShowDialogAsync(settingsViewModel);
        }

        public void DoAdvancedSettings(IntPtr winHndlr)
        {
            ShowSettingsWindow(winHndlr);
        }

        public bool AdvancedSettingsCommandCanExecute(IntPtr winHndlr)
        {
            return true;
        }

        /// <summary>
        /// CallerMemberName fills in the name of the calling property.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnFrameGrabbed(IntPtr pData, ref ToupCam.Bitmapinfoheader header, bool bSnap,
            IObserver<IFrame> observer)
        {
            // A null data pointer is treated as a camera error: it is logged, the device is
            // rebuilt on a separate task so the driver callback returns at once, and no frame is
            // emitted.
            if (IntPtr.Zero == pData)
            {
                log.Error($"Internal camera error [Name: {FriendlyName}, Model: {ManufacturerDeviceName}, Serial: {SerialNumber}, Instance: {instance.id}].");
                Task.Factory.StartNew(() =>
                {
                    ReinitializeDevice();
                });
                return;
            }

            // Local time at the moment the callback runs, not a time reported by the camera.
            var now = DateTime.Now;
            int width = header.biWidth;
            int height = header.biHeight;
            var frame = new Frame
            {
                Width = width,
                Height = height,
                PixelFormat = pixelFormat,
                Padding = 0,
                TimeStamp = now
            };
            // The buffer size is stride times height; for example a stride of 1920 bytes and a
            // height of 480 give 921,600 bytes.
            frame.Stride = ImageHelper.CalculateStride(pixelFormat.BitsPerPixel, frame.Width);
            var bufSize = frame.Stride * frame.Height;
            // The pixel copy is deferred until ImageData is first read and then runs once even
            // under concurrent access, reading from pData at that later moment.
            frame.ImageData = new Lazy<byte[]>(() =>
                {
                    var buffer = new byte[bufSize];
                    Marshal.Copy(pData, buffer, 0, bufSize);
                    return buffer;
                }, LazyThreadSafetyMode.ExecutionAndPublication);

            // Delivered synchronously on the driver's callback thread, so slow subscribers delay
            // the next callback.
            observer.OnNext(frame);
        }

        /// <summary>
        /// The flag and changeable states are set before push mode starts, so format, resolution
        /// and frame rate are locked before the first frame.
        /// </summary>
        private void StartStreaming(ToupCam.DelegateDataCallback callback)
        {
            IsVideoStreamingOn = true;
            UpdateSettingsChangeableState();
            device.StartPushMode(callback);
        }

        /// <summary>
        /// Starts push mode with a callback that drops every frame, without touching the streaming
        /// flag or the changeable subjects.
        /// </summary>
        private void StartDummyStreaming()
        {
            device.StartPushMode((IntPtr pData, ref ToupCam.Bitmapinfoheader header, bool bSnap) => { });
        }

        private void StopDummyStreaming()
        {
            device.Stop();
        }

        /// <summary>
        /// Stops the device first, then clears the flag and republishes the changeable states.
        /// </summary>
        private void StopStreaming()
        {
            device.Stop();
            IsVideoStreamingOn = false;
            UpdateSettingsChangeableState();
        }

        /// <summary>
        /// Each of these three settings is changeable exactly when streaming is off.
        /// </summary>
        private void UpdateSettingsChangeableState()
        {
            pixelFormatSettingChangeableSubject.OnNext(!IsVideoStreamingOn);
            resolutionSettingChangeableSubject.OnNext(!IsVideoStreamingOn);
            frameRateSettingChangeableSubject.OnNext(!IsVideoStreamingOn);
        }

        /// <summary>
        /// Calls one-push white balance with a null callback and reports the driver's return value.
        /// </summary>
        private bool AutoWhiteBalanceOnePushSupported
        {
            get
            {
                return device.AwbOnePush(null);
            }
        }

        /// <summary>
        /// Marks the run as active, then awaits a TaskCompletionSource completed by the one-push
        /// callback; if the callback never fires, the await never ends and the running flag stays
        /// true. Afterwards each present white-balance setting has its Value stored in Last and is
        /// refreshed.
        /// </summary>
        private async Task DoAutoWhiteBalance()
        {
            IsAutoWhiteBalanceRunning = true;
            var tcs = new TaskCompletionSource<object>();
            device.AwbOnePush((temp, tint) => tcs.SetResult(null));
            await tcs.Task;
            IsAutoWhiteBalanceRunning = false;
            if (whiteBalanceSetting != null)
            {
                camSettings.Last.WhiteBalance = whiteBalanceSetting.Value;
                whiteBalanceSetting.Refresh();
            }
            if (whiteBalanceTintSetting != null)
            {
                camSettings.Last.WhiteBalanceTint = whiteBalanceTintSetting.Value;
                whiteBalanceTintSetting.Refresh();
            }
        }

        /// <summary>
        /// A one-push balance needs live frames and no run already in progress.
        /// </summary>
        private bool AutoBalanceCommandCanExecute()
        {
            return IsVideoStreamingOn && !IsAutoWhiteBalanceRunning;
        }

        private async Task DoAutoExposure(bool execute)
        {
            exposureSetting.Auto = execute;
        }

        /// <summary>
        /// The parameter is not used; only the exposure setting's support for Auto decides.
        /// </summary>
        private bool AutoExposureCommandCanExecute(bool execute)
        {
            return exposureSetting != null && ((exposureSetting.ControlMode & CameraSettingControlMode.Auto) == CameraSettingControlMode.Auto);
        }

        /// <summary>
        /// Snapshots the buffers as last read or written, starts automatic levels, waits 500 ms and
        /// reads the result. It then puts back the channels the current mode does not use: in color
        /// modes the gray entry, in gray modes entries 0 to 2, and sends the merged buffer. All
        /// four range settings are refreshed and their values stored in Last. Reading ColorMode
        /// here also republishes the level changeable states.
        /// </summary>
        async public void LevelRangeAutoExecute()
        {
            var lowerValues = (ushort[])levelRangeLow.Clone();
            var higherValues = (ushort[])levelRangeHigh.Clone();
            device.LevelRangeAuto();
            await TaskEx.Delay(500);
            RefreshLevelRange();
            switch (ColorMode)
            {
                case ColorModes.Color:
                case ColorModes.ColorNegative:
                    levelRangeLow[LevelRangeIdx.Gray] = lowerValues[LevelRangeIdx.Gray];
                    levelRangeHigh[LevelRangeIdx.Gray] = higherValues[LevelRangeIdx.Gray];
                    UpdateLevelRange();
                    break;
                case ColorModes.Gray:
                case ColorModes.GrayNegative:
                    Array.Copy(lowerValues, levelRangeLow, 3);
                    Array.Copy(higherValues, levelRangeHigh, 3);
                    UpdateLevelRange();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            levelRangeRedSetting.Refresh();
            levelRangeGreenSetting.Refresh();
            levelRangeBlueSetting.Refresh();
            levelRangeGraySetting.Refresh();
            camSettings.Last.LevelRangeRedLow = levelRangeRedSetting.LowerValue;
            camSettings.Last.LevelRangeRedHigh = levelRangeRedSetting.HigherValue;
            camSettings.Last.LevelRangeGreenLow = levelRangeGreenSetting.LowerValue;
            camSettings.Last.LevelRangeGreenHigh = levelRangeGreenSetting.HigherValue;
            camSettings.Last.LevelRangeBlueLow = levelRangeBlueSetting.LowerValue;
            camSettings.Last.LevelRangeBlueHigh = levelRangeBlueSetting.HigherValue;
            camSettings.Last.LevelRangeGrayLow = levelRangeGraySetting.LowerValue;
            camSettings.Last.LevelRangeGrayHigh = levelRangeGraySetting.HigherValue;
        }

        /// <summary>
        /// Automatic levels are offered only while streaming.
        /// </summary>
        public bool LevelRangeAutoCanExecute()
        {
            return IsVideoStreamingOn;
        }

        #region Camera Settings

        /// <summary>
        /// Resets each present setting to its stored default in a fixed order. Exposure has Auto
        /// switched off before the default exposure is written. The target is reset with Auto
        /// switched on, and Auto is switched off again only when the stored default is manual, so
        /// with an automatic default Auto stays on. Level ranges are reset only when the device
        /// reports level-range support.
        /// </summary>
        public void Reset()
        {
            if (resolutionSetting != null)
            {
                resolutionSetting.Reset();
            }
            if (colorModeSetting != null)
            {
                colorModeSetting.Reset();
            }
            if (flipModeSetting != null)
            {
                flipModeSetting.Reset();
            }
            if (exposureSetting != null)
            {
                if (exposureSetting.Auto)
                    exposureSetting.Auto = false;
                exposureSetting.Value = camSettings.Default.Exposure;
            }
            if (gainSetting != null)
            {
                gainSetting.Reset();
            }
            if (powerlineFrequencySetting != null)
            {
                powerlineFrequencySetting.Reset();
            }
            if (autoExposureTargetSetting != null)
            {
                if (exposureSetting != null)
                    exposureSetting.Auto = true;
                autoExposureTargetSetting.Reset();
                if (exposureSetting != null && !camSettings.Default.AutoExposure)
                    exposureSetting.Auto = false;
            }
            if (brightnessSetting != null)
            {
                brightnessSetting.Reset();
            }
            if (contrastSetting != null)
            {
                contrastSetting.Reset();
            }
            if (hueSetting != null)
            {
                hueSetting.Reset();
            }
            if (saturationSetting != null)
            {
                saturationSetting.Reset();
            }
            if (gammaSetting != null)
            {
                gammaSetting.Reset();
            }
            if (whiteBalanceSetting != null)
            {
                whiteBalanceSetting.Reset();
            }
            if (whiteBalanceTintSetting != null)
            {
                whiteBalanceTintSetting.Reset();
            }
            if (LevelRangeSupported)
            {
                levelRangeRedSetting.Reset();
                levelRangeGreenSetting.Reset();
                levelRangeBlueSetting.Reset();
                levelRangeGraySetting.Reset();
            }
            if (linearToneMappingSetting != null)
            {
                linearToneMappingSetting.Reset();
            }
            if (curveToneMappingSetting != null)
            {
                curveToneMappingSetting.Reset();
            }
            if (frameRateLevelSetting != null)
            {
                frameRateLevelSetting.Reset();
            }
            if (realtimeSetting != null)
            {
                realtimeSetting.Reset();
            }
        }

        /// <summary>
        /// Copies the current state into camSettings.Default. Resolution and pixel format come from
        /// the device properties, exposure, auto exposure, gain and target from Last, and the rest
        /// from the setting objects. Saving happens through the handler attached in LoadSettings
        /// when Default raises Changed.
        /// </summary>
        public void SetAsDefault()
        {
            if (resolutionSetting != null)
            {
                var res = Resolution;
                camSettings.Default.Resolution = new Resolution(res.Width, res.Height);
            }
            camSettings.Default.PixelFormat = PixelFormat;
            if (exposureSetting != null)
            {
                camSettings.Default.Exposure = camSettings.Last.Exposure;
                camSettings.Default.AutoExposure = camSettings.Last.AutoExposure;
            }
            if (gainSetting != null)
            {
                camSettings.Default.Gain = camSettings.Last.Gain;
            }
            if (autoExposureTargetSetting != null)
            {
                camSettings.Default.AutoExposureTarget = camSettings.Last.AutoExposureTarget;
            }
            if (hueSetting != null)
            {
                camSettings.Default.Hue = hueSetting.Value;
            }
            if (saturationSetting != null)
            {
                camSettings.Default.Saturation = saturationSetting.Value;
            }
            if (brightnessSetting != null)
            {
                camSettings.Default.Brightness = brightnessSetting.Value;
            }
            if (contrastSetting != null)
            {
                camSettings.Default.Contrast = contrastSetting.Value;
            }
            if (gammaSetting != null)
            {
                camSettings.Default.Gamma = gammaSetting.Value;
            }
            if (colorModeSetting != null)
            {
                camSettings.Default.ColorMode = (ColorModes)colorModeSetting.Value;
            }
            if (LevelRangeSupported)
            {
                camSettings.Default.LevelRangeRedLow = levelRangeRedSetting.LowerValue;
                camSettings.Default.LevelRangeRedHigh = levelRangeRedSetting.HigherValue;
                camSettings.Default.LevelRangeGreenLow = levelRangeGreenSetting.LowerValue;
                camSettings.Default.LevelRangeGreenHigh = levelRangeGreenSetting.HigherValue;
                camSettings.Default.LevelRangeBlueLow = levelRangeBlueSetting.LowerValue;
                camSettings.Default.LevelRangeBlueHigh = levelRangeBlueSetting.HigherValue;
                camSettings.Default.LevelRangeGrayLow = levelRangeGraySetting.LowerValue;
                camSettings.Default.LevelRangeGrayHigh = levelRangeGraySetting.HigherValue;
            }
            if (whiteBalanceSetting != null)
            {
                camSettings.Default.WhiteBalance = whiteBalanceSetting.Value;
            }
            if (whiteBalanceTintSetting != null)
            {
                camSettings.Default.WhiteBalanceTint = whiteBalanceTintSetting.Value;
            }
            if (flipHorizontalSetting != null)
            {
                camSettings.Default.FlipHorizontal = flipHorizontalSetting.Value;
            }
            if (flipVerticalSetting != null)
            {
                camSettings.Default.FlipVertical = flipVerticalSetting.Value;
            }
            if (frameRateLevelSetting != null)
            {
                camSettings.Default.FrameRateLevel = frameRateLevelSetting.Value;
            }
            if (powerlineFrequencySetting != null)
            {
                camSettings.Default.PowerlineFrequency = (PowerlineFrequencies)powerlineFrequencySetting.Value;
            }
            if (realtimeSetting != null)
            {
                camSettings.Default.RealTime = realtimeSetting.Value;
            }
            if (linearToneMappingSetting != null)
            {
                camSettings.Default.LinearToneMapping = linearToneMappingSetting.Value;
            }
            if (curveToneMappingSetting != null)
            {
                camSettings.Default.CurveToneMapping = curveToneMappingSetting.Value;
            }
        }

        /// <summary>
        /// Finds the settings set stored under the serial number, creating one if absent, then
        /// pushes the Last values into each present setting object so the device matches the stored
        /// state.
        /// </summary>
        private void LoadSettings()
        {
            this.camSettings = settingsService.GetSettingOrDefault<CameraSettingsSet>(SerialNumber, null);
            // If the lookup yields nothing, it adds an entry and reads again; only when that still
            // yields null is a fresh set built, with Default and Last both taking each setting
            // object's default, and then saved. This path uses most setting fields without null
            // checks and needs at least one entry in AvailableResolutions.
            if (this.camSettings == null)
            {
                settingsService.AddSetting<CameraSettingsSet>(SerialNumber, null);
                this.camSettings = settingsService.GetSetting<CameraSettingsSet>(SerialNumber);
                if (this.camSettings == null)
                {
                    this.camSettings = new CameraSettingsSet();
                    var res = AvailableResolutions.First();
                    camSettings.Default.Resolution = camSettings.Last.Resolution = new Resolution(res.Width, res.Height);
                    camSettings.Default.PixelFormat = camSettings.Last.PixelFormat = PixelFormats.Bgr24;
                    camSettings.Default.FrameRateLevel = camSettings.Last.FrameRateLevel = frameRateLevelSetting.DefaultValue;
                    camSettings.Default.Exposure = camSettings.Last.Exposure = exposureSetting.DefaultValue;
                    // Auto exposure defaults to on when Manual is not among the exposure setting's
                    // control modes.
                    camSettings.Default.AutoExposure = camSettings.Last.AutoExposure = (exposureSetting.ControlMode & CameraSettingControlMode.Manual) != CameraSettingControlMode.Manual;
                    camSettings.Default.Gain = camSettings.Last.Gain = gainSetting.DefaultValue;
                    camSettings.Default.AutoExposureTarget = camSettings.Last.AutoExposureTarget = autoExposureTargetSetting.DefaultValue;
                    camSettings.Default.Brightness = camSettings.Last.Brightness = brightnessSetting.DefaultValue;
                    camSettings.Default.Contrast = camSettings.Last.Contrast = contrastSetting.DefaultValue;
                    camSettings.Default.Gamma = camSettings.Last.Gamma = gammaSetting.DefaultValue;
                    camSettings.Default.Hue = camSettings.Last.Hue = hueSetting.DefaultValue;
                    camSettings.Default.Saturation = camSettings.Last.Saturation = saturationSetting.DefaultValue;
                    camSettings.Default.ColorMode = camSettings.Last.ColorMode = (ColorModes)colorModeSetting.DefaultValue;
                    camSettings.Default.WhiteBalance = camSettings.Last.WhiteBalance = whiteBalanceSetting.DefaultValue;
                    camSettings.Default.WhiteBalanceTint = camSettings.Last.WhiteBalanceTint = whiteBalanceTintSetting.DefaultValue;
                    camSettings.Default.FlipVertical = camSettings.Last.FlipVertical = flipVerticalSetting.DefaultValue;
                    camSettings.Default.FlipHorizontal = camSettings.Last.FlipHorizontal = flipHorizontalSetting.DefaultValue;
                    camSettings.Default.PowerlineFrequency = camSettings.Last.PowerlineFrequency = (PowerlineFrequencies)powerlineFrequencySetting.DefaultValue;
                    if (realtimeSetting != null)
                    {
                        camSettings.Default.RealTime = camSettings.Last.RealTime = realtimeSetting.DefaultValue;
                    }
                    if (LevelRangeSupported)
                    {
                        camSettings.Default.LevelRangeRedLow = camSettings.Last.LevelRangeRedLow = levelRangeRedSetting.DefaultLowerValue;
                        camSettings.Default.LevelRangeRedHigh = camSettings.Last.LevelRangeRedHigh = levelRangeRedSetting.DefaultHigherValue;
                        camSettings.Default.LevelRangeGreenLow = camSettings.Last.LevelRangeGreenLow = levelRangeGreenSetting.DefaultLowerValue;
                        camSettings.Default.LevelRangeGreenHigh = camSettings.Last.LevelRangeGreenHigh = levelRangeGreenSetting.DefaultHigherValue;
                        camSettings.Default.LevelRangeBlueLow = camSettings.Last.LevelRangeBlueLow = levelRangeBlueSetting.DefaultLowerValue;
                        camSettings.Default.LevelRangeBlueHigh = camSettings.Last.LevelRangeBlueHigh = levelRangeBlueSetting.DefaultHigherValue;
                        camSettings.Default.LevelRangeGrayLow = camSettings.Last.LevelRangeGrayLow = levelRangeGraySetting.DefaultLowerValue;
                        camSettings.Default.LevelRangeGrayHigh = camSettings.Last.LevelRangeGrayHigh = levelRangeGraySetting.DefaultHigherValue;
                    }
                    if (linearToneMappingSetting != null)
                    {
                        camSettings.Default.LinearToneMapping = camSettings.Last.LinearToneMapping = linearToneMappingSetting.DefaultValue;
                    }
                    if (curveToneMappingSetting != null)
                    {
                        camSettings.Default.CurveToneMapping = camSettings.Last.CurveToneMapping = curveToneMappingSetting.DefaultValue;
                    }
                    settingsService.SaveSetting(SerialNumber, camSettings);
                }
            }

            // First switch the pixelformat to make the resolution combobox working.
            pixelFormat = camSettings.Last.PixelFormat;
            if (resolutionSetting != null)
            {
                resolutionSetting.Value = camSettings.Last.Resolution;
            }
            if (exposureSetting != null)
            {
                exposureSetting.Value = camSettings.Last.Exposure;
                // Exposure is applied before Auto; when Auto is false, SetAutoExposure reapplies
                // the stored exposure and gain once more.
                exposureSetting.Auto = camSettings.Last.AutoExposure;
            }
            // Applied without a null check, so the camera-name setting must always exist.
            cameraNameSetting.Value = camSettings.Last.CameraName;
            if (gainSetting != null)
            {
                gainSetting.Value = camSettings.Last.Gain;
            }
            if (autoExposureTargetSetting != null)
            {
                autoExposureTargetSetting.Value = camSettings.Last.AutoExposureTarget;
            }
            if (brightnessSetting != null)
            {
                brightnessSetting.Value = camSettings.Last.Brightness;
            }
            if (contrastSetting != null)
            {
                contrastSetting.Value = camSettings.Last.Contrast;
            }
            if (gammaSetting != null)
            {
                gammaSetting.Value = camSettings.Last.Gamma;
            }
            if (hueSetting != null)
            {
                hueSetting.Value = camSettings.Last.Hue;
            }
            if (saturationSetting != null)
            {
                saturationSetting.Value = camSettings.Last.Saturation;
            }
            if (colorModeSetting != null)
            {
                // A stored mode the device cannot produce makes the ColorMode setter throw
                // NotSupportedException here.
                colorModeSetting.Value = camSettings.Last.ColorMode;
            }
            // Forces the level-range probe, which fills levelRangeLow and levelRangeHigh from the
            // device; the stored level values are not applied in this method.
            _ = LevelRangeSupported;
            if (flipHorizontalSetting != null)
            {
                flipHorizontalSetting.Value = camSettings.Last.FlipHorizontal;
            }
            if (flipVerticalSetting != null)
            {
                flipVerticalSetting.Value = camSettings.Last.FlipVertical;
            }

            if (whiteBalanceSetting != null)
            {
                whiteBalanceSetting.Value = camSettings.Last.WhiteBalance;
            }
            if (whiteBalanceTintSetting != null)
            {
                whiteBalanceTintSetting.Value = camSettings.Last.WhiteBalanceTint;
            }
            if (frameRateLevelSetting != null)
            {
                frameRateLevelSetting.Value = camSettings.Last.FrameRateLevel;
            }

            if (powerlineFrequencySetting != null)
            {
                powerlineFrequencySetting.Value = camSettings.Last.PowerlineFrequency;
            }

            if (realtimeSetting != null)
            {
                realtimeSetting.Value = camSettings.Last.RealTime;
            }

            if (linearToneMappingSetting != null)
            {
                linearToneMappingSetting.Value = camSettings.Last.LinearToneMapping;
            }
            if (curveToneMappingSetting != null)
            {
                curveToneMappingSetting.Value = camSettings.Last.CurveToneMapping;
            }
            // Any Changed event on either half saves the whole set under the serial number.
            camSettings.Default.Changed += (s, e) => settingsService.SaveSetting(SerialNumber, camSettings);
            camSettings.Last.Changed += (s, e) => settingsService.SaveSetting(SerialNumber, camSettings);
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
