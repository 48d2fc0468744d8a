/*
 * Backs the settings window for one camera by exposing that device's individual settings as
 * bindable properties, plus two commands that reset the device or store its current values as
 * defaults. Every setting is fetched once in the constructor through the device's GetSetting
 * lookup by common identity, so the view binds to the same setting objects for the window's
 * lifetime. The window title is looked up through the language service and suffixed with the
 * device's friendly name.
 */
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.ValneRa.ViewModels
{
    public class SettingsWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Takes the concrete CameraDevice but keeps it only as ICameraDevice; both dependencies
        /// are needed later by Title and the commands.
        /// </summary>
        public SettingsWindowViewModel(CameraDevice cameraDevice, ILanguageService languageService)
        {
            this.cameraDevice = cameraDevice;
            this.languageService = languageService;

            ResolutionSetting = cameraDevice.GetSetting<ICameraSettingEnum>(CommonSettingsIdentities.Resolution);
            PixelFormatSetting = cameraDevice.GetSetting<ICameraSettingEnum>(CommonSettingsIdentities.PixelFormat);

            // Flip is exposed both as two Bool settings and as an enum FlipMode setting, each
            // fetched separately.
            HorizontalFlipSetting = cameraDevice.GetSetting<ICameraSettingBool>(CommonSettingsIdentities.FlipHorizontal);
            VerticalFlipSetting = cameraDevice.GetSetting<ICameraSettingBool>(CommonSettingsIdentities.FlipVertical);
            FlipModeSetting = cameraDevice.GetSetting<ICameraSettingEnum>(CommonSettingsIdentities.FlipMode);



            GainSetting = cameraDevice.GetSetting<ICameraSettingInt32>(CommonSettingsIdentities.Gain);
            ExposureSetting = cameraDevice.GetSetting<ICameraSettingInt32>(CommonSettingsIdentities.Exposure);
            AutoExposureTargetSetting = cameraDevice.GetSetting<ICameraSettingInt32>(CommonSettingsIdentities.AutoExposureTarget);
            
            ContrastSetting = cameraDevice.GetSetting<ICameraSettingInt32>(CommonSettingsIdentities.Contrast);
            SaturationSetting = cameraDevice.GetSetting<ICameraSettingInt32>(CommonSettingsIdentities.Saturation);
            GammaSetting = cameraDevice.GetSetting<ICameraSettingInt32>(CommonSettingsIdentities.Gamma);

            WhiteBalanceModeSetting = cameraDevice.GetSetting<ICameraSettingEnum>(CommonSettingsIdentities.WhiteBalanceMode);
            WhiteBalanceRedGainSetting = cameraDevice.GetSetting<ICameraSettingInt32>(CommonSettingsIdentities.WhiteBalanceRedGain);
            WhiteBalanceBlueGainSetting = cameraDevice.GetSetting<ICameraSettingInt32>(CommonSettingsIdentities.WhiteBalanceBlueGain);

            PowerlineFrequencySetting = cameraDevice.GetSetting<ICameraSettingEnum>(CommonSettingsIdentities.PowerlineFrequencySettings);

            SharpnessSetting = cameraDevice.GetSetting<ICameraSettingInt32>(CommonSettingsIdentities.Sharpness);
            DenoiseSetting = cameraDevice.GetSetting<ICameraSettingInt32>(CommonSettingsIdentities.Denoise);

            // No can-execute condition is given, so both commands stay enabled.
            SetDefaultValues = new Command(SetDefaultValuesCommandExecute);
            SetAsDefaultValues = new Command(SetAsDefaultValuesCommandExecute);

        }

        #region Public properties

        /// <summary>
        /// Setting properties have private setters, and the constructor is the only place that sets
        /// them.
        /// </summary>
        public ICameraSettingEnum ResolutionSetting { get; private set; }
        
        public ICameraSettingEnum FrameRateSetting { get; private set; }

        public ICameraSettingEnum PixelFormatSetting { get; private set; }

        /// <summary>
        /// Recomputed on each read, so the current UI culture and friendly name are used every time
        /// the title is read.
        /// </summary>
        public override string Title
        {
            get
            {
                // The key joins the assembly name, the type name with 'ViewModel' removed, and
                // 'Title', giving '<assembly name>:SettingsWindow:Title'.
                var title = string.Join(":", Assembly.GetExecutingAssembly().GetName().Name, GetType().Name.Replace("ViewModel", string.Empty), "Title");
                return languageService.GetString(title, CultureInfo.CurrentUICulture) + " - " + cameraDevice.FriendlyName;
            }
        }

        public ICameraSettingBool HorizontalFlipSetting { get; private set; }

        public ICameraSettingBool VerticalFlipSetting { get; private set; }

        public ICameraSettingEnum FlipModeSetting { get; private set; }

        public ICameraSettingInt32 ExposureSetting { get; private set; }

        public ICameraSettingInt32 AutoExposureTargetSetting { get; private set; }

        public ICameraSettingInt32 BacklightCompensationSetting { get; private set; }

        public ICameraSettingInt32 GainSetting { get; private set; }

        public ICameraSettingBool AutoExposurePrioritySetting { get; private set; }

        public ICameraSettingInt32 BrightnessSetting { get; private set; }

        public ICameraSettingInt32 ContrastSetting { get; private set; }

        public ICameraSettingInt32 GammaSetting { get; private set; }

        public ICameraSettingInt32 ColorEnableSetting { get; private set; }

        public ICameraSettingEnum WhiteBalanceModeSetting { get; private set; }

        public ICameraSettingInt32 WhiteBalanceRedGainSetting { get; private set; }

        public ICameraSettingInt32 WhiteBalanceBlueGainSetting { get; private set; }

        public ICameraSettingInt32 HueSetting { get; private set; }

        public ICameraSettingInt32 SaturationSetting { get; private set; }

        public ICameraSettingInt32 SharpnessSetting { get; private set; }

        public ICameraSettingEnum PowerlineFrequencySetting { get; private set; }


        public ICameraSettingInt32 DenoiseSetting { get; private set; }

        /// <summary>
        /// Runs SetDefaultValuesCommandExecute, which resets the device.
        /// </summary>
        public Command SetDefaultValues { get; private set; }

        public Command SetAsDefaultValues { get; private set; }

        #endregion
        #region Overrides

        protected override Task OnClosedAsync(bool? result)
        {
            return base.OnClosedAsync(result);
        }

        #endregion

        #region fields

        /// <summary>
        /// Reset, SetAsDefault and FriendlyName are the only members used after construction.
        /// </summary>
        private readonly ICameraDevice cameraDevice;

        /// <summary>
        /// Used only by Title for the localized caption.
        /// </summary>
        private readonly ILanguageService languageService;
        #endregion

        #region Command execution logic

        /// <summary>
        /// Delegates to the device's Reset; the setting objects held here are not fetched again
        /// afterwards.
        /// </summary>
        private void SetDefaultValuesCommandExecute()
        {
            cameraDevice.Reset();
        }

        /// <summary>
        /// Delegates to SetAsDefault on the same device the settings came from.
        /// </summary>
        private void SetAsDefaultValuesCommandExecute()
        {
            cameraDevice.SetAsDefault();
        }

        #endregion
    }
}
