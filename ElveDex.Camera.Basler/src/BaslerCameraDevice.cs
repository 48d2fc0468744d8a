/*
 * Wraps a pylon ICamera as an ICameraDevice. It translates between the camera's pixel-format names
 * and WPF PixelFormat values, reads size, frame rate and auto-exposure/white-balance state from
 * camera parameters, and publishes grabbed images as one shared IObservable of frames. The
 * constructor builds the commands and setting items that a settings UI binds to. The first
 * subscriber to FrameStream triggers StartStreaming, which starts the grabber, hooks
 * parameter-change handlers and enables a poll timer; the last unsubscribe runs StopStreaming.
 * Grabber start/stop events flip IsVideoStreamingOn, which re-queries the auto commands, and a
 * lost connection disposes the device and raises Disconnected on the dispatcher.
 */
namespace ElveDex.Camera.Basler
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using global::Basler.Pylon;
    using Camera.Interfaces;
    using Catel.IoC;
    using Catel.MVVM;
    using Catel.Services;
    using ViewModels;
    using Command = Catel.MVVM.Command;

    /// <summary>
    /// This class represents the Gige camera device
    /// </summary>
    internal class BaslerCameraDevice : ICameraDevice, INotifyPropertyChanged, IDisposable
    {
        #region Const

        /// <summary>
        /// Milliseconds, used twice: as the poll timer's interval and as the timeout passed to
        /// Parameters.Poll on each tick, so a single poll waits no longer than the gap between
        /// ticks.
        /// </summary>
        private const int ParametersPollTimeout = 500;

        #endregion

        #region Fields

        /// <summary>
        /// Maps each pylon pixel-format name to the WPF format a frame is delivered in. 8-bit
        /// colour, Bayer and YUV formats become Bgr32 (Bgra32 where the source has alpha),
        /// 10–16-bit colour and Bayer formats become Rgb48, the Mono8 variants Gray8 and deeper
        /// mono formats Gray16. AvailablePixelFormats offers only camera formats that are keys
        /// here.
        /// </summary>
        private static readonly Dictionary<string, PixelFormat> PixelFormatsMap =
            new Dictionary<string, PixelFormat>
            {
                { PLCamera.PixelFormat.BGR10Packed, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BGR12Packed, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BGR8, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.BGR8Packed, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.BGRA8Packed, PixelFormats.Bgra32 },
                { PLCamera.PixelFormat.BayerBG10, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerBG12, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerBG12Packed, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerBG12p, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerBG16, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerBG8, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.BayerGB10, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerGB12, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerGB12Packed, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerGB12p, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerGB16, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerGB8, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.BayerGR10, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerGR12, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerGR12Packed, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerGR12p, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerGR16, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerGR8, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.BayerRG10, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerRG12, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerRG12Packed, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerRG12p, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerRG16, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.BayerRG8, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.Mono10, PixelFormats.Gray16 },
                { PLCamera.PixelFormat.Mono10Packed, PixelFormats.Gray16 },
                { PLCamera.PixelFormat.Mono12, PixelFormats.Gray16 },
                { PLCamera.PixelFormat.Mono12Packed, PixelFormats.Gray16 },
                { PLCamera.PixelFormat.Mono12p, PixelFormats.Gray16 },
                { PLCamera.PixelFormat.Mono16, PixelFormats.Gray16 },
                { PLCamera.PixelFormat.Mono8, PixelFormats.Gray8 },
                { PLCamera.PixelFormat.Mono8Signed, PixelFormats.Gray8 },
                { PLCamera.PixelFormat.RGB10Packed, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.RGB10Planar, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.RGB10V1Packed, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.RGB10V2Packed, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.RGB12Packed, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.RGB12Planar, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.RGB12V1Packed, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.RGB16Planar, PixelFormats.Rgb48 },
                { PLCamera.PixelFormat.RGB8, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.RGB8Packed, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.RGB8Planar, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.RGBA8Packed, PixelFormats.Bgra32 },
                { PLCamera.PixelFormat.YCbCr422_8, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.YUV411Packed, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.YUV422Packed, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.YUV422_YUYV_Packed, PixelFormats.Bgr32 },
                { PLCamera.PixelFormat.YUV444Packed, PixelFormats.Bgr32 }
            };

        /// <summary>
        /// Candidates the PixelFormat setter may pick when Bgr32 or Bgra32 is requested. Both WPF
        /// formats share this one list, so asking for Bgra32 can select a format without alpha such
        /// as BGR8. The array order is the order of preference handed to TrySetValue.
        /// </summary>
        private static readonly IEnumerable<string> Bgra32PixelFormats =
            new[]
            {
                PLCamera.PixelFormat.BGRA8Packed,
                PLCamera.PixelFormat.BGR8,
                PLCamera.PixelFormat.BGR8Packed,
                PLCamera.PixelFormat.RGBA8Packed,
                PLCamera.PixelFormat.RGB8,
                PLCamera.PixelFormat.RGB8Packed,
                PLCamera.PixelFormat.RGB8Planar,
                PLCamera.PixelFormat.BayerBG8,
                PLCamera.PixelFormat.BayerGB8,
                PLCamera.PixelFormat.BayerGR8,
                PLCamera.PixelFormat.BayerRG8,
                PLCamera.PixelFormat.YUV444Packed,
                PLCamera.PixelFormat.YUV422_YUYV_Packed,
                PLCamera.PixelFormat.YUV422Packed,
                PLCamera.PixelFormat.YCbCr422_8,
                PLCamera.PixelFormat.YUV411Packed
            };

        /// <summary>
        /// Rgb48 candidates, listed 16-bit first, then 12-bit, then 10-bit, so the setter prefers
        /// the deepest bit depth the camera accepts.
        /// </summary>
        private static readonly IEnumerable<string> Rgb48PixelFormats =
            new[]
            {
                PLCamera.PixelFormat.RGB16Planar,
                PLCamera.PixelFormat.BayerBG16,
                PLCamera.PixelFormat.BayerGB16,
                PLCamera.PixelFormat.BayerGR16,
                PLCamera.PixelFormat.BayerRG16,
                PLCamera.PixelFormat.RGB12Packed,
                PLCamera.PixelFormat.RGB12V1Packed,
                PLCamera.PixelFormat.BGR12Packed,
                PLCamera.PixelFormat.RGB12Planar,
                PLCamera.PixelFormat.BayerBG12Packed,
                PLCamera.PixelFormat.BayerBG12p,
                PLCamera.PixelFormat.BayerBG12,
                PLCamera.PixelFormat.BayerGB12Packed,
                PLCamera.PixelFormat.BayerGB12p,
                PLCamera.PixelFormat.BayerGB12,
                PLCamera.PixelFormat.BayerGR12Packed,
                PLCamera.PixelFormat.BayerGR12p,
                PLCamera.PixelFormat.BayerGR12,
                PLCamera.PixelFormat.BayerRG12Packed,
                PLCamera.PixelFormat.BayerRG12p,
                PLCamera.PixelFormat.BayerRG12,
                PLCamera.PixelFormat.RGB10Packed,
                PLCamera.PixelFormat.RGB10V1Packed,
                PLCamera.PixelFormat.RGB10V2Packed,
                PLCamera.PixelFormat.BGR10Packed,
                PLCamera.PixelFormat.RGB10Planar,
                PLCamera.PixelFormat.BayerBG10,
                PLCamera.PixelFormat.BayerGB10,
                PLCamera.PixelFormat.BayerGR10,
                PLCamera.PixelFormat.BayerRG10
            };

        /// <summary>
        /// Gray8 candidates, plain Mono8 ahead of the signed variant.
        /// </summary>
        private static readonly IEnumerable<string> Gray8PixelFormats =
            new[] { PLCamera.PixelFormat.Mono8, PLCamera.PixelFormat.Mono8Signed };

        /// <summary>
        /// Gray16 candidates in falling bit depth: Mono16, then the 12-bit forms, then the 10-bit
        /// forms.
        /// </summary>
        private static readonly IEnumerable<string> Gray16PixelFormats =
            new[]
            {
                PLCamera.PixelFormat.Mono16,
                PLCamera.PixelFormat.Mono12Packed,
                PLCamera.PixelFormat.Mono12p,
                PLCamera.PixelFormat.Mono12,
                PLCamera.PixelFormat.Mono10Packed,
                PLCamera.PixelFormat.Mono10
            };

        /// <summary>
        /// Reverse lookup from a WPF format to its pylon candidates, used only by the PixelFormat
        /// setter. Each value in PixelFormatsMap is a key here, so any format taken from
        /// AvailablePixelFormats finds a candidate list.
        /// </summary>
        private static readonly Dictionary<PixelFormat, IEnumerable<string>> PixelFormatsInverseMap =
            new Dictionary<PixelFormat, IEnumerable<string>>
            {
                { PixelFormats.Bgr32, Bgra32PixelFormats },
                { PixelFormats.Bgra32, Bgra32PixelFormats },
                { PixelFormats.Rgb48, Rgb48PixelFormats },
                { PixelFormats.Gray8, Gray8PixelFormats },
                { PixelFormats.Gray16, Gray16PixelFormats }
            };

        /// <summary>
        /// Converter output type passed to BaslerFrame with each frame. Bgr32 and Bgra32 both map
        /// to BGRA8packed, so both are delivered as 32 bits per pixel.
        /// </summary>
        private static readonly Dictionary<PixelFormat, PixelType> PixelTypesMap =
            new Dictionary<PixelFormat, PixelType>
            {
                { PixelFormats.Bgr32, PixelType.BGRA8packed },
                { PixelFormats.Bgra32, PixelType.BGRA8packed },
                { PixelFormats.Rgb48, PixelType.RGB16packed },
                { PixelFormats.Gray8, PixelType.Mono8 },
                { PixelFormats.Gray16, PixelType.Mono16 }
            };

        /// <summary>
        /// Twenty common sizes offered alongside the sensor maximum. GetAvailableResolutions keeps
        /// only those inside the camera's width and height range and takes at most 14 of them.
        /// </summary>
        private static readonly IList<IResolution> StandardResolutions =
            new IResolution[]
            {
                new Resolution(320, 240),
                new Resolution(352, 240),
                new Resolution(480, 320),
                new Resolution(640, 480),
                new Resolution(720, 480),
                new Resolution(768, 480),
                new Resolution(800, 600),
                new Resolution(1024, 768),
                new Resolution(1280, 720),
                new Resolution(1280, 960),
                new Resolution(1280, 1024),
                new Resolution(1366, 768),
                new Resolution(1600, 900),
                new Resolution(1600, 1200),
                new Resolution(1920, 1080),
                new Resolution(1920, 1200),
                new Resolution(1952, 1472),
                new Resolution(2048, 1152),
                new Resolution(2048, 1536),
                new Resolution(2560, 1920)
            };

        /// <summary>
        /// Backing field, written only through the IsVideoStreamingOn setter, which the grabber's
        /// start and stop events call.
        /// </summary>
        private bool isVideoStreamingOn;

        /// <summary>
        /// Feed whether the pixel-format and resolution settings may be edited. They are seeded
        /// true in the constructor, then set to the negation of IsVideoStreamingOn whenever
        /// streaming starts or stops, so both settings lock while frames flow.
        /// </summary>
        private readonly Subject<bool> pixelFormatSettingChangeableSubject = new Subject<bool>();
        private readonly Subject<bool> resolutionSettingChangeableSubject = new Subject<bool>();
        /// <summary>
        /// Kept as ICommand but cast back to Catel Command and Command&lt;bool&gt; to raise
        /// CanExecuteChanged, so these fields must keep holding Catel command instances or those
        /// casts throw.
        /// </summary>
        private readonly ICommand advancedSettingsCommand;
        private readonly ICommand autoExposureCommand;
        private readonly ICommand autoExposureContinuousCommand;
        private readonly ICommand autoWhiteBalanceCommand;
        /// <summary>
        /// Read-only setting mirroring whether ExposureAuto is Continuous. Its setter does nothing;
        /// the value is re-read through Refresh whenever streaming toggles or ExposureAuto changes.
        /// </summary>
        private readonly CameraSettingBool settingIsAutoExposureContinuousModeActive;

        /// <summary>
        /// Not readonly because Dispose nulls it after disposing the timer.
        /// </summary>
        private Timer timerPollParameters;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// Saves the basler camera object and subscribes to its image provider just in case
        /// </summary>
        /// <param name="camera">The basler camera object</param>
        public BaslerCameraDevice(ICamera camera)
        {
            // The handle argument is not used by ShowSettingsWindow, which opens its dialog
            // through the UI visualizer service.
            advancedSettingsCommand = new Command(
                () => this.ShowSettingsWindow(IntPtr.Zero));
            // One-shot exposure is enabled only while streaming and while ExposureAuto is Off.
            autoExposureCommand = new Command(
                DoAutoExposure,
                CanExecuteAutoExposure);
            // The bool parameter chooses on or off; the can-execute check ignores it.
            autoExposureContinuousCommand = new Command<bool>(
                this.DoAutoExposureContinuous,
                this.CanExecuteAutoExposureContinuous);
            autoWhiteBalanceCommand = new Command(
                DoAutoWhiteBalance,
                CanExecuteAutoWhiteBalance);

            this.Camera = camera;
            // Losing the connection routes to OnCameraLost, which disposes this device.
            camera.ConnectionLost += this.OnCameraLost;

            // Read once; FriendlyName is built from it.
            this.SerialNumber = camera.CameraInfo[CameraInfoKey.SerialNumber];

            // Without a stream grabber the device gets an empty frame stream and no grab-event
            // hooks, so IsVideoStreamingOn stays false and the auto commands stay disabled.
            if (camera.StreamGrabber != null)
            {
                // Streaming state follows the grabber's own events, not StartStreaming, and each
                // change re-queries the commands through the property setter.
                camera.StreamGrabber.GrabStarting +=
                    (s, e) => { this.IsVideoStreamingOn = true; };
                camera.StreamGrabber.GrabStopped +=
                    (s, e) => { this.IsVideoStreamingOn = false; };

                // Observable.Using calls StartStreaming on subscribe and disposes its result,
                // which runs StopStreaming, on unsubscribe. Publish().RefCount() shares one
                // underlying subscription, so the grabber starts with the first subscriber, stops
                // when the last leaves, and starts again for a later subscriber.
                this.FrameStream = Observable.Using(
                                                  this.StartStreaming,
                                                  _ => this.CreateFrameStream())
                                              .Publish()
                                              .RefCount();
            }
            else
            {
                // Completes at once, so subscribers receive no frames.
                this.FrameStream = Observable.Empty<IFrame>();
            }

            // The getter reads the camera's ExposureAuto on each Refresh; the empty setter means
            // the UI cannot change this value.
            this.settingIsAutoExposureContinuousModeActive = new CameraSettingBool(
                CommonSettingsIdentities.IsAutoExposureContinuousModeActive,
                () => this.IsAutoExposureContinuousRunning,
                (_) => { });

            // AvailablePixelFormats is materialised into a list here, once. The resolutions
            // sequence is an iterator that reads the camera's width and height limits each time it
            // is enumerated.
            this.CameraSettingItems = new List<ICameraSettingItem>
            {
                new CameraSettingCommand(CommonSettingsIdentities.AutoExposure, autoExposureCommand),
                new CameraSettingCommand(
                    CommonSettingsIdentities.AutoExposureContinuous,
                    autoExposureContinuousCommand),
                new CameraSettingCommand(CommonSettingsIdentities.AutoWhiteBalance, autoWhiteBalanceCommand),
                new CameraSettingEnum(
                    CommonSettingsIdentities.PixelFormat,
                    this.AvailablePixelFormats,
                    () => this.PixelFormat,
                    x => this.PixelFormat = (PixelFormat)x,
                    changeableFlagSource: this.pixelFormatSettingChangeableSubject),
                new CameraSettingEnum(
                    CommonSettingsIdentities.Resolution,
                    this.AvailableResolutions,
                    () => this.Resolution,
                    x => this.Resolution = (IResolution)x,
                    changeableFlagSource: this.resolutionSettingChangeableSubject),
                new CameraSettingCommand(CommonSettingsIdentities.AdvancedSettings, this.advancedSettingsCommand),
                this.settingIsAutoExposureContinuousModeActive
            };

            // Both settings start editable because streaming has not begun.
            this.pixelFormatSettingChangeableSubject.OnNext(true);
            this.resolutionSettingChangeableSubject.OnNext(true);

            this.IsDisposed = false;
            // Every event except PropertyChanged starts with an empty handler, so they are raised
            // without null checks.
            this.Initialized(this, System.EventArgs.Empty);

            // A System.Timers.Timer starts disabled and fires Elapsed on the thread pool.
            // StartStreaming enables it and StopStreaming disables it.
            this.timerPollParameters = new Timer(ParametersPollTimeout);
            this.timerPollParameters.Elapsed += this.timerPollParameters_Elapsed;
        }

        #endregion

        #region Events

        /// <summary>
        /// Event that gets triggered when ROI or video format changes
        /// </summary>
        public event EventHandler<System.EventArgs> ResolutionChanged = (c, e) => { };

        /// <summary>
        /// Event that gets triggered when the camera is disconnected
        /// </summary>
        public event EventHandler<System.EventArgs> Disconnected = (c, e) => { };

        /// <summary>
        /// Event that gets triggered when all the communications with the camera are stablished
        /// </summary>
        public event EventHandler<System.EventArgs> Initialized = (c, e) => { };

        /// <summary>
        /// Event that gets triggered when the mark button in the microscope is presset
        /// </summary>
        public event EventHandler<ButtonPressedEventArgs> ButtonPressed = (c, e) => { };

        /// <summary>
        /// Event that gets triggered when a property value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// The name to show in the names combo box
        /// </summary>
        public string FriendlyName
        {
            get
            {
                // Prefix from application settings followed by the serial number; a prefix "Cam "
                // and serial "1234" give "Cam 1234".
                return $"{Properties.Settings.Default.DefaultFriendlyName}{this.SerialNumber}";
            }
        }

        /// <summary>
        /// The manufacturer model name
        /// </summary>
        public string ManufacturerDeviceName => this.Camera.CameraInfo[CameraInfoKey.FullName];

        /// <summary>
        /// Gets a value indicating whether video streaming is ongoing
        /// </summary>
        public bool IsVideoStreamingOn
        {
            get
            {
                return this.isVideoStreamingOn;
            }

            // Raising CanExecuteChanged makes bound controls re-query the auto commands, and
            // Refresh re-reads the continuous-exposure flag, so both reflect the new streaming
            // state.
            private set
            {
                this.isVideoStreamingOn = value;

                ((Command)this.autoWhiteBalanceCommand).RaiseCanExecuteChanged();
                ((Command)this.autoExposureCommand).RaiseCanExecuteChanged();
                ((Command<bool>)this.autoExposureContinuousCommand).RaiseCanExecuteChanged();

                this.settingIsAutoExposureContinuousModeActive.Refresh();

                this.OnPropertyChanged(nameof(this.IsVideoStreamingOn));
            }
        }

        /// <summary>
        /// The current size of the ROI to retrieve
        /// </summary>
        public IResolution Resolution
        {
            get
            {
                // Read from the camera on every call; nothing is cached.
                return new Resolution(
                    (int)this.Camera.Parameters[PLCamera.Width].GetValue(),
                    (int)this.Camera.Parameters[PLCamera.Height].GetValue());
            }

            set
            {
                // Null is rejected before anything is written, so no half-applied size and no
                // ResolutionChanged.
                if (value == null)
                {
                    throw new System.ArgumentNullException(nameof(value));
                }

                // Width is written before height, and the TrySetValue results are ignored.
                // ResolutionChanged and PropertyChanged fire even when a value was not applied,
                // and the getter then reports the camera's actual size.
                this.Camera.Parameters[PLCamera.Width].TrySetValue(value.Width);
                this.Camera.Parameters[PLCamera.Height].TrySetValue(value.Height);

                this.ResolutionChanged(this, System.EventArgs.Empty);

                this.OnPropertyChanged(nameof(this.Resolution));
            }
        }

        /// <summary>
        /// The pixel format of a frame available from the camera
        /// </summary>
        public PixelFormat PixelFormat
        {
            get
            {
                // An absent or unreadable parameter yields PixelFormats.Default instead of a
                // mapped format.
                var parameter = this.Camera.Parameters[PLCamera.PixelFormat];
                if (parameter == null || !parameter.IsReadable)
                {
                    return PixelFormats.Default;
                }

                return PixelFormatsMap[parameter.GetValue()];
            }

            private set
            {
                // An absent parameter makes the setter a silent no-op, and the setter never raises
                // PropertyChanged.
                var parameter = this.Camera.Parameters[PLCamera.PixelFormat];
                if (parameter == null)
                {
                    return;
                }

                // Keeps only candidates the camera accepts now, in preference order. Requesting
                // Gray16 from a camera that accepts Mono12 and Mono8 leaves [Mono12], which is
                // then set. If nothing remains, the format is left unchanged.
                var pixelFormatStringValues =
                    PixelFormatsInverseMap[value].Where(parameter.CanSetValue).ToArray();

                if (pixelFormatStringValues.Any())
                {
                    parameter.TrySetValue(pixelFormatStringValues);
                }
            }
        }

        /// <summary>
        /// The fps value of the camera
        /// </summary>
        public float CurrentFps
        {
            get
            {
                // ResultingFrameRate is used when present, otherwise ResultingFrameRateAbs; 0
                // means neither exists.
                if (this.Camera.Parameters.Contains(PLCamera.ResultingFrameRate))
                {
                    return (float)this.Camera.Parameters[PLCamera.ResultingFrameRate].GetValue();
                }
                else if (this.Camera.Parameters.Contains(PLCamera.ResultingFrameRateAbs))
                {
                    return (float)this.Camera.Parameters[PLCamera.ResultingFrameRateAbs].GetValue();
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Observable properties
        /// </summary>
        public IObservable<IFrame> FrameStream { get; }

        /// <summary>
        /// Gets a list of the available resolution sizes.
        /// </summary>
        public IEnumerable<IResolution> AvailableResolutions
        {
            get
            {
                try
                {
                    // The first element is the sensor maximum, followed by the fitting standard
                    // sizes.
                    return this.GetAvailableResolutions();
                }
                catch (Exception)
                {
                    return Enumerable.Empty<IResolution>();
                }
            }
        }

        /// <summary>
        /// Gets a list of the available pixel formats.
        /// </summary>
        public IEnumerable<PixelFormat> AvailablePixelFormats
        {
            get
            {
                try
                {
                    // Any exception or an unreadable parameter yields an empty list.
                    var pixelFormatParameter = this.Camera.Parameters[PLCamera.PixelFormat];
                    if (pixelFormatParameter == null || !pixelFormatParameter.IsReadable)
                    {
                        return Enumerable.Empty<PixelFormat>();
                    }

                    // Settable camera values are mapped to WPF formats, deduplicated and sorted by
                    // depth. A camera offering Mono8, Mono10, Mono12, BayerRG8 and BayerRG12
                    // yields Gray8, Gray16, Bgr32, Rgb48; Mono10 and Mono12 collapse into one
                    // Gray16 entry.
                    return pixelFormatParameter
                           .GetAllValues()
                           .Where(pixelFormatParameter.CanSetValue)
                           .Where(PixelFormatsMap.ContainsKey)
                           .Select(x => PixelFormatsMap[x])
                           .Distinct()
                           .OrderBy(x => x.BitsPerPixel)
                           .ToList();
                }
                catch (Exception)
                {
                    return Enumerable.Empty<PixelFormat>();
                }
            }
        }

        /// <summary>
        /// Get if the auto white balance adjustement is running
        /// </summary>
        public bool IsAutoWhiteBalanceRunning
        {
            get
            {
                try
                {
                    // An absent parameter, or any exception, counts as not running.
                    var balanceWhiteAutoParameter = this.Camera.Parameters[PLCamera.BalanceWhiteAuto];

                    if (balanceWhiteAutoParameter == null)
                    {
                        return false;
                    }

                    // Off is the fallback value, so an unreadable parameter also reads as not
                    // running; Once and Continuous both count as running.
                    return balanceWhiteAutoParameter.GetValueOrDefault(PLCamera.BalanceWhiteAuto.Off) !=
                           PLCamera.BalanceWhiteAuto.Off;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Get if the auto exposure adjustement is running
        /// </summary>
        public bool IsAutoExposureRunning
        {
            get
            {
                try
                {
                    // Same pattern as white balance: a missing parameter or an exception means
                    // false.
                    var exposureAutoParameter = this.Camera.Parameters[PLCamera.ExposureAuto];

                    if (exposureAutoParameter == null)
                    {
                        return false;
                    }

                    // True for both Once and Continuous.
                    return exposureAutoParameter.GetValueOrDefault(PLCamera.ExposureAuto.Off) != PLCamera.ExposureAuto.Off;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Get if the continuous auto exposure adjustement is running
        /// </summary>
        public bool IsAutoExposureContinuousRunning
        {
            get
            {
                try
                {
                    // Reads the same ExposureAuto parameter as IsAutoExposureRunning.
                    var exposureAutoParameter = this.Camera.Parameters[PLCamera.ExposureAuto];

                    if (exposureAutoParameter == null)
                    {
                        return false;
                    }

                    // True only for Continuous, so a one-shot run in progress reports false here.
                    return exposureAutoParameter.GetValueOrDefault(PLCamera.ExposureAuto.Off) == PLCamera.ExposureAuto.Continuous;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the SerialNumber
        /// </summary>
        public string SerialNumber { get; }

        /// <summary>
        /// Get if the resource is currently available
        /// </summary>
        public bool IsAvailable =>
            CameraFinder.GetDeviceAccessibilityInfo(this.Camera.CameraInfo) ==
            DeviceAccessibilityInfo.Ok;

        /// <summary>
        /// Gets the List of all CameraSettingItem.
        /// </summary>
        public ICollection<ICameraSettingItem> CameraSettingItems { get; }

        /// <summary>
        /// The available camera capabilities of this Basler camera.
        /// </summary>
        public CameraCapabilities Capabilities { get; private set; }

        /// <summary>
        /// Get the basler camera object
        /// </summary>
        internal ICamera Camera { get; }

        /// <summary>
        /// Set false in the constructor and true at the start of Dispose; it guards against running
        /// the disposal twice.
        /// </summary>
        internal bool IsDisposed { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Disposes all resources taken from the camera
        /// </summary>
        public async void Dispose()
        {
            // Both the owner and OnCameraLost may call Dispose, and only the first call proceeds.
            if (this.IsDisposed)
            {
                return;
            }

            // Set before any teardown, so a re-entrant call made while the camera is closing
            // returns immediately.
            this.IsDisposed = true;

            if (this.timerPollParameters != null)
            {
                // The handler is removed before the timer is disposed, and the field is nulled so
                // the timer is never reused.
                this.timerPollParameters.Elapsed -= this.timerPollParameters_Elapsed;
                this.timerPollParameters.Dispose();
                this.timerPollParameters = null;
            }

            // The grabber is stopped only if it is grabbing, and this happens before Close.
            if (this.Camera.StreamGrabber != null && this.Camera.StreamGrabber.IsGrabbing)
            {
                this.Camera.StreamGrabber.Stop();
            }

            this.Camera.Close();

            // Although the docs say it's ok to dispose right after close, I've seen SEH exceptions occurring in the pylon
            // runtime worker thread afterwards. Just give it 1 second before disposing. 
            await TaskEx.Delay(1000);

            // Because this is async void, the caller gets control back at the await and cannot
            // wait for this final Dispose, which runs about a second later.
            this.Camera.Dispose();
        }

        /// <summary>
        /// Shows a settings window.
        /// </summary>
        public async void ShowSettingsWindow(IntPtr parentWindowHandle)
        {
            // Catel's TypeFactory builds the view model, passing this device as a constructor
            // argument and filling its remaining dependencies from the IoC container.
            var viewModel = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<SettingsWindowViewModel>(this);

            // Async void, so the caller returns as soon as the dialog is shown rather than when it
            // closes.
            await ServiceLocator.Default
                                .ResolveType<IUIVisualizerService>()
                                .ShowDialogAsync(viewModel);
        }

        /// <summary>
        /// Does auto exposure
        /// </summary>
        public void DoAutoExposure()
        {
            // A one-shot exposure starts only from Off. If ExposureAuto is already Once or
            // Continuous, nothing changes.
            var paramName = PLCamera.ExposureAuto;
            var parameter = this.Camera.Parameters[paramName];

            // Absent, unreadable or unwritable parameters make this a silent no-op.
            if (parameter == null ||
                !parameter.IsReadable ||
                !parameter.IsWritable)
            {
                return;
            }

            if (parameter.GetValue() != paramName.Off)
            {
                return;
            }

            // The resulting ExposureAuto changes reach
            // ParameterExposureAuto_ParameterValueChanged, which re-queries the exposure commands.
            parameter.SetValue(paramName.Once);
        }

        /// <summary>
        /// Switches the continuous auto exposure on or off
        /// </summary>
        public void DoAutoExposureContinuous(bool execute)
        {
            // With true, ExposureAuto switches from Off to Continuous, and a running Once is left
            // alone. With false, any non-Off value, including a running Once, is set back to Off.
            var paramName = PLCamera.ExposureAuto;
            var parameter = this.Camera.Parameters[paramName];

            if (parameter == null ||
                !parameter.IsReadable ||
                !parameter.IsWritable)
            {
                return;
            }

            if (execute)
            {
                if (parameter.GetValue() != paramName.Off)
                {
                    return;
                }

                parameter.SetValue(paramName.Continuous);
            }
            else
            {
                if (parameter.GetValue() == paramName.Off)
                {
                    return;
                }

                parameter.SetValue(paramName.Off);
            }
        }

        /// <summary>
        /// Does auto white balance
        /// </summary>
        public void DoAutoWhiteBalance()
        {
            // Mirrors DoAutoExposure for BalanceWhiteAuto: it starts a one-shot adjustment only
            // from Off.
            var paramName = PLCamera.BalanceWhiteAuto;
            var parameter = this.Camera.Parameters[paramName];

            if (parameter == null ||
                !parameter.IsReadable ||
                !parameter.IsWritable)
            {
                return;
            }

            if (parameter.GetValue() != paramName.Off)
            {
                return;
            }

            // When the value returns to Off, ParameterBalanceWhiteAuto_ParameterValueChanged
            // re-enables the command.
            parameter.SetValue(paramName.Once);
        }

        public void Reset()
        {
        }

        public void SetAsDefault()
        {
        }

        /// <summary>
        /// CallerMemberName supplies the caller's name when no argument is given; the setters here
        /// pass nameof explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private IObservable<IFrame> CreateFrameStream()
        {
            // Each subscription attaches its own ImageGrabbed handler and removes it on dispose.
            // Behind Publish().RefCount() there is one such subscription at a time.
            return Observable.Create<IFrame>(
                observer =>
                    {
                        var streamGrabberOnImageGrabbed =
                            new EventHandler<ImageGrabbedEventArgs>(
                                (s, e) =>
                                    {
                                        // The timestamp is taken when the event arrives, before
                                        // cloning and before frame construction.
                                        var now = DateTime.Now;
                                        var result = e.GrabResult;

                                        // Null results, failed grabs and non-image payloads are
                                        // dropped silently; observers see no error.
                                        if (result != null
                                            && result.GrabSucceeded
                                            && result.PayloadTypeValue == PayloadType.Image)
                                        {
                                            // The clone is disposed as soon as OnNext returns, so
                                            // BaslerFrame and every observer must finish with it
                                            // synchronously inside OnNext.
                                            var resultClone = result.Clone();
                                            // PixelFormat is read from the camera for each frame:
                                            // once for the frame itself and once to look up the
                                            // converter type in PixelTypesMap.
                                            observer.OnNext(
                                                new BaslerFrame(
                                                    resultClone,
                                                    this.PixelFormat,
                                                    PixelTypesMap[this.PixelFormat],
                                                    now));

                                            resultClone.Dispose();
                                        }
                                    });

                        this.Camera.StreamGrabber.ImageGrabbed += streamGrabberOnImageGrabbed;

                        // Disposing the subscription detaches the handler, so no further frames
                        // reach that observer.
                        return () =>
                                   {
                                       this.Camera.StreamGrabber.ImageGrabbed -=
                                           streamGrabberOnImageGrabbed;
                                   };
                    });
        }

        /// <summary>
        /// AcquisitionMode is set to Continuous before the grabber starts, and AcquisitionStart
        /// runs after it. GrabStrategy.LatestImages with the grabber's own loop raises ImageGrabbed
        /// on a pylon thread and favours the newest images when consumers lag.
        /// </summary>
        private IDisposable StartStreaming()
        {
            this.Camera.Parameters[PLCamera.AcquisitionMode].TrySetValue(
                PLCamera.AcquisitionMode.Continuous);
            this.Camera.StreamGrabber.Start(GrabStrategy.LatestImages, GrabLoop.ProvidedByStreamGrabber);
            this.Camera.Parameters[PLCamera.AcquisitionStart].Execute();

            // Hooked only after acquisition starts, and unhooked in StopStreaming.
            this.RegisterParameterChangedHandlers();

            this.timerPollParameters.Enabled = true;

            // By now GrabStarting has set IsVideoStreamingOn, so this pushes false and locks the
            // format and resolution settings.
            this.UpdateSettingsChangeableState();

            // Observable.Using disposes this when the shared stream loses its last subscriber,
            // which runs StopStreaming.
            return Disposable.Create(this.StopStreaming);
        }

        private void RegisterParameterChangedHandlers()
        {
            // Pairs each auto parameter with its handler. Only parameters that are present,
            // readable and writable get hooked.
            foreach (var parameterNameAndEventHandler in
                new[]
                {
                    new
                    {
                        // The cast gives both anonymous objects the same Name type, so the array
                        // can be typed implicitly.
                        Name = (EnumName)PLCamera.BalanceWhiteAuto,
                        Handler = new EventHandler<ParameterValueChangedEventArgs>(this.ParameterBalanceWhiteAuto_ParameterValueChanged)
                    },
                    new
                    {
                        Name = (EnumName)PLCamera.ExposureAuto,
                        Handler = new EventHandler<ParameterValueChangedEventArgs>(this.ParameterExposureAuto_ParameterValueChanged)
                    },
                })
            {
                var currentParameter = this.Camera.Parameters[parameterNameAndEventHandler.Name];
                if (currentParameter == null
                    || !currentParameter.IsReadable
                    || !currentParameter.IsWritable)
                {
                    continue;
                }

                // Changes, including ones picked up by the timer's Poll, raise this event.
                currentParameter.ParameterValueChanged +=
                    parameterNameAndEventHandler.Handler;
            }
        }

        /// <summary>
        /// Same pairs and the same accessibility check as the register method. The new delegates
        /// still remove the earlier ones, because delegate removal matches by target and method.
        /// </summary>
        private void UnregisterParameterChangedHandlers()
        {
            foreach (var parameterNameAndEventHandler in
                new[]
                {
                    new
                    {
                        Name = (EnumName)PLCamera.BalanceWhiteAuto,
                        Handler = new EventHandler<ParameterValueChangedEventArgs>(this.ParameterBalanceWhiteAuto_ParameterValueChanged)
                    },
                    new
                    {
                        Name = (EnumName)PLCamera.ExposureAuto,
                        Handler = new EventHandler<ParameterValueChangedEventArgs>(this.ParameterExposureAuto_ParameterValueChanged)
                    },
                })
            {
                var currentParameter = this.Camera.Parameters[parameterNameAndEventHandler.Name];
                if (currentParameter == null
                    || !currentParameter.IsReadable
                    || !currentParameter.IsWritable)
                {
                    continue;
                }

                currentParameter.ParameterValueChanged -=
                    parameterNameAndEventHandler.Handler;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread every 500 ms while streaming. Polling refreshes parameters
        /// that need polling, so changes such as an auto function returning to Off raise
        /// ParameterValueChanged.
        /// </summary>
        private void timerPollParameters_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Camera.Parameters.Poll(ParametersPollTimeout);
        }

        private void ParameterBalanceWhiteAuto_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Only a change to Off re-enables white balance, which happens when a one-shot run
            // ends.
            if (PLCamera.BalanceWhiteAuto.Off.Equals(e.CurrentValue))
            {
                ((Command)this.autoWhiteBalanceCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Any ExposureAuto change re-queries both exposure commands and refreshes the read-only
        /// continuous setting, since each depends on the current mode.
        /// </summary>
        private void ParameterExposureAuto_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            ((Command)this.autoExposureCommand).RaiseCanExecuteChanged();
            ((Command<bool>)this.autoExposureContinuousCommand).RaiseCanExecuteChanged();
            this.settingIsAutoExposureContinuousModeActive.Refresh();
        }

        private void StopStreaming()
        {
            // Camera calls are skipped once the camera is disconnected or closed, for example
            // after OnCameraLost has disposed it. The settings flags are still pushed below.
            if (this.Camera.IsConnected && this.Camera.IsOpen)
            {
                this.Camera.Parameters[PLCamera.AcquisitionStop].Execute();
                // Stopping the grabber raises GrabStopped, which clears IsVideoStreamingOn before
                // UpdateSettingsChangeableState reads it.
                this.Camera.StreamGrabber.Stop();

                this.UnregisterParameterChangedHandlers();

                this.timerPollParameters.Enabled = false;
            }

            this.UpdateSettingsChangeableState();
        }

        private void UpdateSettingsChangeableState()
        {
            // Streaming true pushes false to both subjects, locking the settings; streaming false
            // pushes true and unlocks them.
            this.pixelFormatSettingChangeableSubject.OnNext(!this.IsVideoStreamingOn);
            this.resolutionSettingChangeableSubject.OnNext(!this.IsVideoStreamingOn);
        }

        /// <summary>
        /// A lazy iterator, so the camera limits are read when the sequence is enumerated, and an
        /// unreadable width or height ends it empty.
        /// </summary>
        private IEnumerable<IResolution> GetAvailableResolutions()
        {
            // Normalize resolution available resolutions.
            var widthParameter = this.Camera.Parameters[PLCamera.Width];
            var heightParameter = this.Camera.Parameters[PLCamera.Height];

            if (widthParameter == null
                || heightParameter == null
                || !widthParameter.IsReadable
                || !heightParameter.IsReadable)
            {
                yield break;
            }

            var minWidth = (int)widthParameter.GetMinimum();
            var maxWidth = (int)widthParameter.GetMaximum();
            var minHeight = (int)heightParameter.GetMinimum();
            var maxHeight = (int)heightParameter.GetMaximum();
            // The maximum comes first. With a range of 64x64 to 2592x1944, it yields 2592x1944.
            var maxResolution = new Resolution(maxWidth, maxHeight);
            yield return maxResolution;

            // For that range all twenty standard sizes fit. Sorted by width then height,
            // descending, the first 14 run from 2560x1920 down to 800x600, giving 15 entries in
            // all.
            var resolutions =
                StandardResolutions
                    .Where(
                        resolution =>
                            resolution.Width >= minWidth &&
                            resolution.Width <= maxWidth &&
                            resolution.Height >= minHeight &&
                            resolution.Height <= maxHeight)
                    .OrderByDescending(resolution => resolution.Width)
                    .ThenByDescending(resolution => resolution.Height)
                    .Take(14);

            foreach (var resolution in resolutions)
            {
                yield return resolution;
            }
        }

        /// <summary>
        /// Get if the auto exposure adjustement can be executed
        /// </summary>
        private bool CanExecuteAutoExposure()
        {
            // Disabled whenever any exposure mode is active, including Continuous.
            return this.IsVideoStreamingOn
                && !this.IsAutoExposureRunning;
        }

        /// <summary>
        /// Get if the continuous auto exposure adjustement can be executed
        /// </summary>
        private bool CanExecuteAutoExposureContinuous(bool execute)
        {
            // The parameter is ignored. While streaming: Off gives true (can switch on),
            // Continuous gives true (can switch off), and a running Once gives false.
            return this.IsVideoStreamingOn
                && (this.IsAutoExposureContinuousRunning || !this.IsAutoExposureRunning);
        }

        /// <summary>
        /// Get if the auto white balance adjustement can be executed
        /// </summary>
        private bool CanExecuteAutoWhiteBalance()
        {
            // Enabled only while streaming with BalanceWhiteAuto reading Off.
            return this.IsVideoStreamingOn
                && !this.IsAutoWhiteBalanceRunning;
        }

        /// <summary>
        /// Handles the camera disconnection event
        /// </summary>
        /// <param name="sender">The device wathcer</param>
        /// <param name="e">event empty arguments</param>
        private void OnCameraLost(Object sender, System.EventArgs e)
        {
            // The device is disposed on the thread that raised ConnectionLost, before any
            // Disconnected handler runs.
            this.Dispose();

            // BeginInvoke queues Disconnected on the dispatcher and returns, so handlers run later
            // on the UI thread.
            ServiceLocator.Default.ResolveType<IDispatcherService>().BeginInvoke(
                () => this.Disconnected(this, System.EventArgs.Empty));
        }

        #endregion


    }
}
