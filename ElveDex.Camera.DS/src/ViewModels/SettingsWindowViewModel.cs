namespace ElveDex.Camera.DS.ViewModels
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Threading.Tasks;
    using Catel.MVVM;
    using Catel.Services;
    using ElveDex.Camera.Interfaces;

    /// <summary>
    /// Represents the settings window view model.
    /// </summary>
    public class SettingsWindowViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// The camera object.
        /// </summary>
        private readonly ICameraDevice cameraDevice;

        /// <summary>
        /// The string table
        /// </summary>
        private readonly ILanguageService languageService;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsWindowViewModel"/> class.
        /// </summary>
        /// <param name="cameraDevice">The camera.</param>
        /// <param name="languageService">The language service.</param>
        public SettingsWindowViewModel(CameraDevice cameraDevice, ILanguageService languageService)
        {
            this.cameraDevice = cameraDevice;
            this.languageService = languageService;

            // The null checks below treat a null result as "not supported by this camera". Each
            // group flag is true if at least one of its settings exists.
            this.ResolutionSetting = cameraDevice.GetSettingSafe<ICameraSettingEnum>(CommonSettingsIdentities.Resolution);
            this.FrameRateSetting = cameraDevice.GetSettingSafe<ICameraSettingEnum>(CommonSettingsIdentities.FrameRate);
            this.PixelFormatSetting = cameraDevice.GetSettingSafe<ICameraSettingEnum>(CommonSettingsIdentities.PixelFormat);
            this.ColorEnableSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.ColorEnable);

            this.HorizontalFlipSetting = cameraDevice.GetSettingSafe<ICameraSettingBool>(CommonSettingsIdentities.FlipHorizontal);
            this.VerticalFlipSetting = cameraDevice.GetSettingSafe<ICameraSettingBool>(CommonSettingsIdentities.FlipVertical);
            this.FlipModeSetting = cameraDevice.GetSettingSafe<ICameraSettingEnum>(CommonSettingsIdentities.FlipMode);

            this.ExposureSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Exposure);
            this.GainSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Gain);
            this.AutoExposurePrioritySetting = cameraDevice.GetSettingSafe<ICameraSettingBool>(CommonSettingsIdentities.AutoExposurePrioritySettings);
            this.BacklightCompensationSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.BacklightCompensation);
            // This flag controls the visibility of the exposure panel in SettingsWindow.xaml. It
            // becomes true even when only AutoExposurePriority is present, although that setting
            // has no slider.
            this.ExposureAndGainSupported = this.ExposureSetting != null || this.GainSetting != null || this.AutoExposurePrioritySetting != null
                                            || this.BacklightCompensationSetting != null;

            this.BrightnessSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Brightness);
            this.ContrastSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Contrast);
            this.HueSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Hue);
            this.SaturationSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Saturation);
            this.GammaSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Gamma);
            // Any single available color setting shows the whole color panel; a slider whose
            // setting is null binds to nothing.
            this.ColorAdjustmentSupported = this.BrightnessSetting != null || this.ContrastSetting != null || this.HueSetting != null
                                            || this.SaturationSetting != null || this.GammaSetting != null;

            this.WhiteBalanceSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.WhiteBalance);
            // The white balance panel has only one setting, so its visibility depends on that
            // setting alone.
            this.WhiteBalanceAdjustmentSupported = this.WhiteBalanceSetting != null;

            this.PowerlineFrequencySetting = cameraDevice.GetSettingSafe<ICameraSettingEnum>(CommonSettingsIdentities.PowerlineFrequencySettings);
            this.SharpnessSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Sharpness);
            // PowerlineFrequency counts toward this flag although the panel shows only the
            // sharpness slider.
            this.MiscellaneousSupported = this.PowerlineFrequencySetting != null || this.SharpnessSetting != null;

            // Both commands act on the whole device, not on the individual settings exposed here.
            this.SetDefaultValues = new Command(this.SetDefaultValuesCommandExecute);
            this.SetAsDefaultValues = new Command(this.SetAsDefaultValuesCommandExecute);
        }

        #endregion

        #region Public Properties

        public ICameraSettingEnum ResolutionSetting { get; private set; }

        /// <summary>
        /// Gets the frame rate setting.
        /// </summary>
        public ICameraSettingEnum FrameRateSetting { get; private set; }

        /// <summary>
        /// Gets the pixel format setting.
        /// </summary>
        public ICameraSettingEnum PixelFormatSetting { get; private set; }

        /// <summary>
        /// Gets the colour enable setting.
        /// </summary>
        public ICameraSettingInt32 ColorEnableSetting { get; private set; }

        #region Flipping

        /// <summary>
        /// Gets the horizontal flip setting.
        /// </summary>
        public ICameraSettingBool HorizontalFlipSetting { get; private set; }

        /// <summary>
        /// Gets the vertical flip setting.
        /// </summary>
        public ICameraSettingBool VerticalFlipSetting { get; private set; }

        /// <summary>
        /// Gets the flip mode setting.
        /// </summary>
        public ICameraSettingEnum FlipModeSetting { get; private set; }
        #endregion

        #region Exposure and gain

        /// <summary>
        /// Gets the exposure setting.
        /// </summary>
        public ICameraSettingInt32 ExposureSetting { get; private set; }

        /// <summary>
        /// Gets the backlight compensation setting.
        /// </summary>
        public ICameraSettingInt32 BacklightCompensationSetting { get; private set; }

        /// <summary>
        /// Gets the gain setting.
        /// </summary>
        public ICameraSettingInt32 GainSetting { get; private set; }

        /// <summary>
        /// Gets the auto exposure priority setting, also known as Low Light Compensation (LLC).
        /// </summary>
        public ICameraSettingBool AutoExposurePrioritySetting { get; private set; }

        /// <summary>
        /// Gets a value indicating whether exposure and gain settings are supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if exposure and gain settings are supported; otherwise, <c>false</c>.
        /// </value>
        public bool ExposureAndGainSupported { get; private set; }
        #endregion

        #region Color

        /// <summary>
        /// Gets the brightness setting.
        /// </summary>
        public ICameraSettingInt32 BrightnessSetting { get; private set; }

        /// <summary>
        /// Gets the contrast setting.
        /// </summary>
        public ICameraSettingInt32 ContrastSetting { get; private set; }

        /// <summary>
        /// Gets the hue setting.
        /// </summary>
        public ICameraSettingInt32 HueSetting { get; private set; }

        /// <summary>
        /// Gets the saturation setting.
        /// </summary>
        public ICameraSettingInt32 SaturationSetting { get; private set; }

        /// <summary>
        /// Gets the gamma setting.
        /// </summary>
        public ICameraSettingInt32 GammaSetting { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the color adjustment is supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if color adjustment is supported; otherwise, <c>false</c>.
        /// </value>
        public bool ColorAdjustmentSupported { get; private set; }

        /// <summary>
        /// Gets the white balance setting.
        /// </summary>
        public ICameraSettingInt32 WhiteBalanceSetting { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the white balance adjustment is supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if the white balance adjustment is supported; otherwise, <c>false</c>.
        /// </value>
        public bool WhiteBalanceAdjustmentSupported { get; private set; }
        #endregion

        #region Miscellaneous

        /// <summary>
        /// Gets the sharpness setting.
        /// </summary>
        public ICameraSettingInt32 SharpnessSetting { get; private set; }

        /// <summary>
        /// Gets the power line frequency setting (to avoid screening of certain lamps).
        /// </summary>
        public ICameraSettingEnum PowerlineFrequencySetting { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the miscellaneous settings are supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if the miscellaneous settings are supported; otherwise, <c>false</c>.
        /// </value>
        public bool MiscellaneousSupported { get; set; }
        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Gets the set default values operation.
        /// </summary>
        public Command SetDefaultValues { get; private set; }

        /// <summary>
        /// Gets the set as default values operation.
        /// </summary>
        public Command SetAsDefaultValues { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets the title of the view model.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                // The key is "<assembly name>:SettingsWindow:Title" because "ViewModel" is removed
                // from the type name. Renaming the class or the assembly changes the key.
                var key = string.Join(":", Assembly.GetExecutingAssembly().GetName().Name, this.GetType().Name.Replace("ViewModel", string.Empty), "Title");

                // The title is rebuilt on every read, so the current UI culture is applied, but it
                // is not refreshed automatically when that culture changes.
                return this.languageService.GetString(key, CultureInfo.CurrentUICulture) + " - " + this.cameraDevice.FriendlyName;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Method to invoke when the model is being closed.
        /// </summary>
        /// <param name="result">The operation result on StaticViewModels base.</param>
        /// <returns>Returns <see cref="T:System.Threading.Tasks.Task"/> representing the asynchronous operation.
        /// The task is completed when the model is closed.</returns>
        protected override Task OnClosedAsync(bool? result)
        {
            return base.OnClosedAsync(result);
        }

        /// <summary>
        /// Sets the default values command execute.
        /// </summary>
        private void SetDefaultValuesCommandExecute()
        {
            // Restores the device's stored defaults; the sliders update only if the setting
            // objects raise change notifications.
            this.cameraDevice.Reset();
        }

        /// <summary>
        /// Sets as default values command execute.
        /// </summary>
        private void SetAsDefaultValuesCommandExecute()
        {
            // Stores the current values as the device defaults, which a later Reset returns to.
            this.cameraDevice.SetAsDefault();
        }

        #endregion
    }
}
