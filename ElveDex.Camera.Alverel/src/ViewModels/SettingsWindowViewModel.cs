/*
 * Builds the view model behind a camera settings window. The constructor asks the camera device
 * once for each known setting by its common identity, stores each result in a bindable property,
 * and derives a "Supported" flag per group (exposure and gain, color adjustment, white balance,
 * miscellaneous, tone mapping) that is true when at least one setting in that group came back
 * non-null. Two device actions, auto white balance and auto level range, are exposed as commands
 * taken from command-type settings. The reset and save-as-default commands forward directly to the
 * device. The window title combines a localized string with the device's friendly name.
 */
using System;
using System.Globalization;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using ElveDex.Camera.Interfaces;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Camera.Alverel.Resources;

namespace ElveDex.Camera.Alverel.ViewModels
{
    /// <summary>
    /// Views can bind directly to the setting objects. A property left null means the device did
    /// not return that setting, and the group flags allow whole sections to be hidden without
    /// testing each property.
    /// </summary>
    public class SettingsWindowViewModel
        : ViewModelBase
    {
        /// <summary>
        /// The field is typed by the interface, while the constructor requires the concrete
        /// CameraDevice. Every call made after construction (FriendlyName, Reset, SetAsDefault)
        /// goes through this interface reference.
        /// </summary>
        private readonly ICameraDevice cameraDevice;
        private readonly ILanguageService languageService;

        /// <summary>
        /// Every setting property and group flag is assigned only here. Their getters return
        /// whatever was resolved at construction, so the view model has to be rebuilt to reflect a
        /// different device.
        /// </summary>
        public SettingsWindowViewModel(CameraDevice cameraDevice, ILanguageService languageService)
        {
            this.cameraDevice = cameraDevice;
            this.languageService = languageService;

            // Each lookup is typed by the interface the view expects: enum, Int32, bool, range or
            // command. A null result is treated as "not available" in every group check below.
            ResolutionSetting = cameraDevice.GetSettingSafe<ICameraSettingEnum>(CommonSettingsIdentities.Resolution);
            PixelFormatSetting = cameraDevice.GetSettingSafe<ICameraSettingEnum>(CommonSettingsIdentities.PixelFormat);

            ExposureSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Exposure);
            GainSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Gain);
            AutoExposureTargetSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.AutoExposureTarget);

            // For example, a device that exposes only Gain still gets true here, so its exposure
            // section is shown with just the gain control populated.
            ExposureAndGainSupported =
                ExposureSetting != null ||
                GainSetting != null ||
                AutoExposureTargetSetting != null;

            BrightnessSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Brightness);
            ContrastSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Contrast);
            GammaSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Gamma);
            HueSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Hue);
            SaturationSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.Saturation);

            ColorAdjustmentSupported =
                BrightnessSetting != null ||
                ContrastSetting != null ||
                GammaSetting != null ||
                HueSetting != null ||
                SaturationSetting != null;

            // Unlike the other groups, this flag is read from the device and is not derived from
            // the four range settings below. Those settings can therefore be null while the flag
            // is true, or the reverse.
            LevelRangeSupported = cameraDevice.LevelRangeSupported;
            LevelRangeRedSetting = cameraDevice.GetSettingSafe<ICameraSettingRange<int>>(CommonSettingsIdentities.LevelRangeRed);
            LevelRangeGreenSetting = cameraDevice.GetSettingSafe<ICameraSettingRange<int>>(CommonSettingsIdentities.LevelRangeGreen);
            LevelRangeBlueSetting = cameraDevice.GetSettingSafe<ICameraSettingRange<int>>(CommonSettingsIdentities.LevelRangeBlue);
            LevelRangeGraySetting = cameraDevice.GetSettingSafe<ICameraSettingRange<int>>(CommonSettingsIdentities.LevelRangeGray);

            WhiteBalanceSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.WhiteBalance);
            WhiteBalanceTintSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.WhiteBalanceTint);

            WhiteBalanceAdjustmentSupported =
                WhiteBalanceSetting != null ||
                WhiteBalanceTintSetting != null;

            HorizontalFlipSetting = cameraDevice.GetSettingSafe<ICameraSettingBool>(CommonSettingsIdentities.FlipHorizontal);
            VerticalFlipSetting = cameraDevice.GetSettingSafe<ICameraSettingBool>(CommonSettingsIdentities.FlipVertical);
            FlipModeSetting = cameraDevice.GetSettingSafe<ICameraSettingEnum>(CommonSettingsIdentities.FlipMode);

            FrameRateLevelSetting = cameraDevice.GetSettingSafe<ICameraSettingInt32>(CommonSettingsIdentities.FrameRateLevel);
            PowerlineFrequencySetting = cameraDevice.GetSettingSafe<ICameraSettingEnum>(CommonSettingsIdentities.PowerlineFrequencySettings);
            RealTimeSetting = cameraDevice.GetSettingSafe<ICameraSettingBool>(CommonSettingsIdentities.RealTime);

            MiscellaneousSupported =
                FrameRateLevelSetting != null ||
                PowerlineFrequencySetting != null ||
                RealTimeSetting != null;

            LinearToneMappingSetting = cameraDevice.GetSettingSafe<ICameraSettingBool>(CommonSettingsIdentities.LinearToneMapping);
            CurveToneMappingSetting = cameraDevice.GetSettingSafe<ICameraSettingBool>(CommonSettingsIdentities.CurveToneMapping);

            ToneMappingSupported =
                LinearToneMappingSetting != null ||
                CurveToneMappingSetting != null;

            // When the device offers no auto white balance command setting,
            // StartAutoWhiteBalanceCommand keeps its default of null. Bindings to it then have no
            // command to invoke.
            var autoWhiteBalanceSetting = cameraDevice.GetSettingSafe<ICameraSettingCommand>(CommonSettingsIdentities.AutoWhiteBalance);
            if (autoWhiteBalanceSetting != null)
            {
                StartAutoWhiteBalanceCommand = autoWhiteBalanceSetting.Command;
            }

            // The same pattern applies here: LevelRangeAutoCommand stays null unless the device
            // returns a command setting for automatic level range.
            var autoLevelRangeSetting = cameraDevice.GetSettingSafe<ICameraSettingCommand>(CommonSettingsIdentities.LevelRangeAuto);
            if (autoLevelRangeSetting != null)
            {
                LevelRangeAutoCommand = autoLevelRangeSetting.Command;
            }

            // These two commands are created unconditionally. Each one forwards to a single device
            // call with no argument or state check of its own.
            SetDefaultValues = new Command(SetDefaultValuesCommandExecute);
            SetAsDefaultValues = new Command(SetAsDefaultValuesCommandExecute);
        }

        #region Properties
        public override string Title
        {
            get
            {
                // The lookup key is built from the assembly name, the type name without its
                // "ViewModel" suffix, and "Title". For this class that gives
                // "ElveDex.Camera.Alverel:SettingsWindow:Title". Renaming the class or the
                // assembly changes the key and breaks the lookup.
                var contextString = string.Join(":", Assembly.GetExecutingAssembly().GetName().Name, GetType().Name.Replace("ViewModel", String.Empty), "Title");
                // The lookup uses the current UI culture, so the title follows the interface
                // language in effect at the time the getter is read.
                var title = languageService.GetString(contextString, CultureInfo.CurrentUICulture);
                // With a localized title of "Settings" and a device named "Cam A", this returns
                // "Settings - Cam A".
                return String.Format("{0} - {1}", title, cameraDevice.FriendlyName);
            }
        }

        public ICameraSettingEnum ResolutionSetting { get; private set; }
        public ICameraSettingEnum PixelFormatSetting { get; private set; }


        public ICameraSettingInt32 ExposureSetting { get; private set; }
        public ICameraSettingInt32 GainSetting { get; private set; }
        public ICameraSettingInt32 AutoExposureTargetSetting { get; private set; }

        public Boolean ExposureAndGainSupported { get; private set; }


        public ICameraSettingInt32 BrightnessSetting { get; private set; }
        public ICameraSettingInt32 ContrastSetting { get; private set; }
        public ICameraSettingInt32 GammaSetting { get; private set; }
        public ICameraSettingInt32 HueSetting { get; private set; }
        public ICameraSettingInt32 SaturationSetting { get; private set; }
        public Boolean ColorAdjustmentSupported { get; set; }


        public Boolean LevelRangeSupported { get; private set; }

        public ICameraSettingRange<Int32> LevelRangeRedSetting { get; private set; }
        public ICameraSettingRange<Int32> LevelRangeGreenSetting { get; private set; }
        public ICameraSettingRange<Int32> LevelRangeBlueSetting { get; private set; }
        public ICameraSettingRange<Int32> LevelRangeGraySetting { get; private set; }


        public ICameraSettingInt32 WhiteBalanceSetting { get; private set; }
        public ICameraSettingInt32 WhiteBalanceTintSetting { get; private set; }
        public Boolean WhiteBalanceAdjustmentSupported { get; set; }


        public ICameraSettingBool HorizontalFlipSetting { get; private set; }
        public ICameraSettingBool VerticalFlipSetting { get; private set; }
        public ICameraSettingEnum FlipModeSetting { get; private set; }


        public Boolean ToneMappingSupported { get; private set; }

        public ICameraSettingBool LinearToneMappingSetting { get; private set; }
        public ICameraSettingBool CurveToneMappingSetting { get; private set; }

        public Command SetDefaultValues { get; private set; }
        public Command SetAsDefaultValues { get; private set; }

        public ICommand StartAutoWhiteBalanceCommand { get; private set; }
        public ICommand LevelRangeAutoCommand { get; private set; }

        public ICameraSettingInt32 FrameRateLevelSetting { get; private set; }
        public ICameraSettingEnum PowerlineFrequencySetting { get; private set; }
        public ICameraSettingBool RealTimeSetting { get; private set; }
        public Boolean MiscellaneousSupported { get; private set; }
        #endregion


        #region Event handling
        protected override Task OnClosedAsync(Boolean? result)
        {
            return base.OnClosedAsync(result);
        }
        #endregion


        #region Commands
        /// <summary>
        /// Delegates to the device's Reset. Whatever values the device restores are not re-read
        /// here, because the setting properties stay the same objects that were fetched in the
        /// constructor.
        /// </summary>
        private void SetDefaultValuesCommandExecute()
        {
            cameraDevice.Reset();
        }

        /// <summary>
        /// Delegates to the device's SetAsDefault with no confirmation step. Any effect on stored
        /// defaults happens entirely inside the device implementation.
        /// </summary>
        private void SetAsDefaultValuesCommandExecute()
        {
            cameraDevice.SetAsDefault();
        }
        #endregion
    }
}
