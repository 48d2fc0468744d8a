using System;
using System.Windows.Input;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.ZENNOZA.Resources;

namespace ElveDex.Camera.ZENNOZA.ViewModels
{
    /// <summary>
    /// ViewModel окна свойств камеры
    /// </summary>
    public class ComSettingsWindowViewModel : ViewModelBase
    {
        private readonly ICameraDevice cameraDevice;
        private readonly ILanguageService languageService;

        /// <summary>
        /// Takes the concrete device type but keeps it only through ICameraDevice. Every setting
        /// below is resolved once here, so the properties keep these instances for the life of the
        /// view model.
        /// </summary>
        public ComSettingsWindowViewModel(ZennozaComCameraDevice cameraDevice, ILanguageService languageService)
        {
            this.cameraDevice = cameraDevice;
            this.languageService = languageService;

            // The auto exposure and auto white balance commands are the device's own command
            // objects, so whether they can run and what they do is decided by the device, not by
            // this view model. The device must expose both settings here, because Command is read
            // from the result straight away.
            StartAutoExposureCommand = cameraDevice
                                         .GetSetting<ICameraSettingCommand>(CommonSettingsIdentities.AutoExposure)
                                         .Command;
            StartAutoWhiteBalanceCommand = cameraDevice
                                         .GetSetting<ICameraSettingCommand>(CommonSettingsIdentities.AutoWhiteBalance)
                                         .Command;

            // These two commands are local and can always run; each forwards a single call to the
            // device.
            SetDefaultValuesCommand = new Command(SetDefaultValuesCommandExecute);
            SetAsDefaultValuesCommand = new Command(SetAsDefaultValuesCommandExecute);

            PixelFormatSetting = cameraDevice
                                         .GetSetting<ICameraSettingEnum>(CommonSettingsIdentities.PixelFormat);
            ResolutionSetting = cameraDevice
                                         .GetSetting<ICameraSettingEnum>(CommonSettingsIdentities.Resolution);
            FlipModeSetting = cameraDevice
                                         .GetSetting<ICameraSettingEnum>(CommonSettingsIdentities.FlipMode);

            // The identifier name is used exactly as the device settings declare it.
            ContrastSetting = cameraDevice
                                         .GetSetting<ICameraSettingInt32>(
                                         RzSettingsIdentities.Constrast);
            ExposureSetting = cameraDevice
                                         .GetSetting<ICameraSettingInt32>(
                                         RzSettingsIdentities.Exposure);
            // Gain is the overall gain, and GainR, GainG and GainB below are per-channel gains.
            // Each property is bound separately, so the window can show all four.
            GainSetting = cameraDevice.GetSetting<ICameraSettingInt32>(
                               RzSettingsIdentities.Gain);
            GainRSetting = cameraDevice
                                         .GetSetting<ICameraSettingInt32>(
                                         RzSettingsIdentities.GainR);
            GainGSetting = cameraDevice
                                         .GetSetting<ICameraSettingInt32>(
                                         RzSettingsIdentities.GainG);
            GainBSetting = cameraDevice
                                         .GetSetting<ICameraSettingInt32>(
                                         RzSettingsIdentities.GainB);
        }

        /// <summary>
        /// Title of the view model: the localized string [AssemblyName:ViewModelNameWithoutPostfix:Title]
        /// followed by the friendly name of the camera.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                // Builds the resource key as "assembly:type:Title", where type is this class's
                // runtime name with every "ViewModel" removed, so ComSettingsWindowViewModel gives
                // "ComSettingsWindow" and the key ends in ":ComSettingsWindow:Title". Renaming or
                // subclassing this view model changes the key, and the resources must then hold a
                // matching entry.
                string windowTitle = String.Join(":",
                               System.Reflection.Assembly.GetExecutingAssembly().GetName().Name,
                               GetType().Name.Replace("ViewModel", String.Empty),
                               "Title");
                // Looks the key up in the current UI culture, so the title follows the interface
                // language rather than the formatting culture.
                string title = languageService.GetString(windowTitle,
                                                         System.Globalization.CultureInfo.CurrentUICulture);
                // Produces "<localized title> - <device friendly name>", so every window names the
                // camera it belongs to.
                return String.Format("{0} - {1}", title, cameraDevice.FriendlyName);


            }
        }

        /// <summary>
        /// Команда для запуска автоматической экспозиции
        /// </summary>
        public ICommand StartAutoExposureCommand { get; private set; }

        /// <summary>
        /// Команда для запуска автоматического баланса белого
        /// </summary>
        public ICommand StartAutoWhiteBalanceCommand { get; private set; }

        /// <summary>
        /// Команда для установки значений по умолчанию
        /// </summary>
        public Command SetDefaultValuesCommand { get; private set; }

        /// <summary>
        /// Команда для установки текущий значений по умолчанию
        /// </summary>
        public Command SetAsDefaultValuesCommand { get; private set; }

        /// <summary>
        /// Gets the resolution setting.
        /// </summary>
        /// <value>The resolution setting.</value>
        public ICameraSettingEnum ResolutionSetting { get; private set; }

        /// <summary>
        /// Gets the pixel format setting.
        /// </summary>
        /// <value>The pixel format setting.</value>
        public ICameraSettingEnum PixelFormatSetting { get; private set; }

        /// <summary>
        /// Gets the flip mode setting.
        /// </summary>
        /// <value>The flip mode setting.</value>
        public ICameraSettingEnum FlipModeSetting { get; private set; }

        /// <summary>
        /// Gets the contrast setting.
        /// </summary>
        /// <value>The contrast setting.</value>
        public ICameraSettingInt32 ContrastSetting { get; private set; }

        /// <summary>
        /// Gets the exposure setting.
        /// </summary>
        /// <value>The exposure setting.</value>
        public ICameraSettingInt32 ExposureSetting { get; private set; }

        /// <summary>
        /// Gets the gain setting.
        /// </summary>
        /// <value>The gain setting.</value>
        public ICameraSettingInt32 GainSetting { get; private set; }

        /// <summary>
        /// Gets the gain r setting.
        /// </summary>
        /// <value>The gain r setting.</value>
        public ICameraSettingInt32 GainRSetting { get; private set; }

        /// <summary>
        /// Gets the gain g setting.
        /// </summary>
        /// <value>The gain g setting.</value>
        public ICameraSettingInt32 GainGSetting { get; private set; }

        /// <summary>
        /// Gets the gain b setting.
        /// </summary>
        /// <value>The gain b setting.</value>
        public ICameraSettingInt32 GainBSetting { get; private set; }

        private void SetDefaultValuesCommandExecute()
        {
            // Returns the device to its default values; the bound settings show whatever the
            // device reports afterwards.
            cameraDevice.Reset();
        }

        private void SetAsDefaultValuesCommandExecute()
        {
            // Saves the device's current values as its new defaults, so a later reset returns to
            // them.
            cameraDevice.SetAsDefault();
        }

        protected override System.Threading.Tasks.Task OnClosedAsync(bool? result)
        {
            return base.OnClosedAsync(result);
        }
    }
}
