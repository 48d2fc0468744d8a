namespace Basler.Pylon.Controls.WPF
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Basler.Pylon.Controls.Common.Cameras;
    using Basler.Pylon.Controls.Common.Helpers;
    using Basler.Pylon.Controls.Common.Internal;

    /// <summary>
    /// A camera selector.
    /// </summary>
    public class CameraModel : ICameraModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Most getters below query the camera on each call, so RefreshState must be called after
        /// the camera changes state for bindings to update.
        /// </summary>
        private readonly ICamera camera;
        private readonly CameraDisplayName displayName;
        private bool isSelected;
        private bool isCameraInfoShown;
        /// <summary>
        /// Count of SetBusy handles not yet disposed. IsBusy is true while it is above zero.
        /// </summary>
        private int busyCounter;

        /// <summary>
        /// Initializes a new instance of the CameraModel class with the specified camera instance.
        /// </summary>
        /// <param name="camera">The camera instance to use.</param>
        public CameraModel(ICamera camera)
            : this()
        {
            // The private constructor has already run and set the default display name and the
            // three commands.
            this.camera = camera;
            this.PropertiesModel = new CameraPropertyModel(camera);
            this.ContextMenuModel = new CameraContextMenuModel(camera);

        }
        /// <summary>
        /// Initializes a new instance of the CameraModel class with the specified camera instance and specified display name.
        /// </summary>
        /// <param name="camera">The camera instance to use.</param>
        /// <param name="displayName">Camera display name.</param>
        public CameraModel(ICamera camera, CameraDisplayName displayName)
            : this(camera)
        {
            // Runs after the chained constructors, so it overrides the FriendlyName default.
            this.displayName = displayName;
        }

        private CameraModel()
        {
            this.displayName = CameraDisplayName.FriendlyName;

            this.OpenCloseCameraCommand = new OpenCloseCameraCommand();
            this.ShowCameraInfoCommand = new ShowCameraInfoCommand();
            this.HideCameraInfoCommand = new HideCameraInfoCommand();
        }

        /// <summary>
        /// Gets or sets instance of ICommand responsible for closing and opening of the camera.
        /// </summary>
        public ICommand OpenCloseCameraCommand { get; set; }

        /// <summary>
        /// Gets or sets instance of ICommand used to show camera info panel.
        /// </summary>
        public ICommand ShowCameraInfoCommand { get; set; }

        /// <summary>
        /// Gets or sets instance of ICommand used to hide camera info panel.
        /// </summary>
        public ICommand HideCameraInfoCommand { get; set; }

        #region ICameraModel

        /// <summary>
        /// Gets cameras display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string displayName;

                switch (this.displayName)
                {
                    case CameraDisplayName.FriendlyName:
                        displayName = camera.CameraInfo[CameraInfoKey.FriendlyName];
                        break;
                    case CameraDisplayName.Model:
                        displayName = camera.CameraInfo[CameraInfoKey.ModelName];
                        break;
                    case CameraDisplayName.SerialNumber:
                        displayName = camera.CameraInfo[CameraInfoKey.SerialNumber];
                        break;
                    case CameraDisplayName.UserDefinedName:
                        displayName = camera.CameraInfo[CameraInfoKey.UserDefinedName];
                        break;
                    default:
                        displayName = camera.CameraInfo[CameraInfoKey.FriendlyName];
                        break;
                }

                // An empty or whitespace value for the chosen key, such as an unset user-defined
                // name, falls back to the friendly name.
                if (string.IsNullOrWhiteSpace(displayName))
                {
                    displayName = camera.CameraInfo[CameraInfoKey.FriendlyName];
                }
                return displayName;
            }
        }

        /// <summary>
        /// Gets camera icon which reflects camera state and model type.
        /// </summary>
        public ImageSource DisplayIcon
        {
            get
            {
                // A new BitmapImage is built on every get. RefreshState raises DisplayIcon so that
                // bindings fetch an icon matching the current series and state.
                var image = new BitmapImage();
                image.BeginInit();
                string iconName = CameraIconNameList.GetIconNameForCamera(this.Camera.GetSerie(), this.Camera.GetState());
                // Pack URI into this assembly's Resources folder. An icon name with no matching
                // resource fails when the image loads.
                image.UriSource = new Uri("pack://application:,,,/Basler.Pylon.Controls.WPF;component/Resources/" + iconName);
                image.EndInit();

                return image;
            }
        }

        /// <summary>
        /// Gets camera instance.
        /// </summary>
        public ICamera Camera
        {
            get
            {
                return this.camera;
            }
        }

        /// <summary>
        /// Gets a flag indicating whether camera swither is on or not.
        /// </summary>
        public bool IsOpenCameraSwitcherOn
        {
            get
            {
                return this.camera.IsOpen;
            }
        }

        /// <summary>
        /// Gets camera state.
        /// </summary>
        public CameraState CameraState
        {
            get
            {
                // An open camera is reported as Open without asking the device finder about
                // accessibility.
                if (this.Camera.IsOpen)
                {
                    return CameraState.Open;
                }
                switch (CameraFinder.GetDeviceAccessibilityInfo(camera.CameraInfo))
                {
                    case DeviceAccessibilityInfo.Ok:
                        {
                            return CameraState.Idle;
                        }
                    // Shared and exclusive opening both map to Busy, and any result not listed
                    // maps to Unavailable.
                    case DeviceAccessibilityInfo.OpenedExclusively:
                        {
                            return CameraState.Busy;
                        }
                    case DeviceAccessibilityInfo.NotReachable:
                        {
                            return CameraState.Unavailable;
                        }
                    case DeviceAccessibilityInfo.Opened:
                        {
                            return CameraState.Busy;
                        }
                    default:
                        {
                            return CameraState.Unavailable;
                        }
                }
            }
        }

        /// <summary>
        /// The change is raised on every set, even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }

            set
            {
                this.isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether camera info is showing or not.
        /// </summary>
        public bool IsCameraInfoShown
        {
            get
            {
                return this.isCameraInfoShown;
            }

            set
            {
                this.isCameraInfoShown = value;
                this.OnPropertyChanged("IsCameraInfoShown");
            }
        }

        /// <summary>
        /// Gets camera properties.
        /// </summary>
        public ICameraPropertyModel PropertiesModel { get; private set; }

        /// <summary>
        /// Gets camera context menu model.
        /// </summary>
        public ICameraContextMenuModel ContextMenuModel { get; set; }
        /// <summary>
        /// Gets a flag indicating whether camera model is in busy condition. 
        /// </summary>
        public bool IsBusy
        {
            get
            {
                // CompareExchange with 0 as both value and comparand never changes the counter. It
                // serves only as an atomic read.
                return Interlocked.CompareExchange(ref this.busyCounter, 0, 0) > 0;
            }
        }

        #endregion

        /// <summary>
        /// Refreshes camera state.
        /// </summary>
        public void RefreshState()
        {
            // These getters compute their values on demand, so these notifications are what make
            // bindings read them again.
            this.OnPropertyChanged("CameraState");
            this.OnPropertyChanged("IsOpenCameraSwitcherOn");
            this.OnPropertyChanged("DisplayIcon");
        }

        /// <summary>
        /// Sets camera model to busy state.
        /// </summary>
        public IDisposable SetBusy()
        {
            // Calls may nest. After two SetBusy calls the count is 2, and disposing one handle
            // leaves the model busy until the other is disposed.
            Interlocked.Increment(ref this.busyCounter);
            this.OnPropertyChanged("IsBusy");

            // Each Dispose call decrements again, so each returned handle must be disposed exactly
            // once.
            return new ActionDisposable(() =>
            {
                Interlocked.Decrement(ref this.busyCounter);
                this.OnPropertyChanged("IsBusy");
            });
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Invokes PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">A name of property.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copied to a local so that a handler removed on another thread between the check and
            // the call cannot cause a call through null.
            var handler = this.PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Property changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Adapts a delegate to IDisposable so that SetBusy can be used in a using block.
        /// </summary>
        private class ActionDisposable : IDisposable
        {
            private readonly Action action;

            public ActionDisposable(Action action)
            {
                if (action == null)
                {
                    throw new ArgumentNullException("action");
                }

                this.action = action;
            }

            public void Dispose()
            {
                this.action();
            }
        }
    }
}
