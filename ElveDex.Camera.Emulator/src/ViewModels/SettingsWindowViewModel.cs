/*
 * A Catel view model for the emulator's settings window. At construction it looks up four
 * enumerated settings on the device by identifier and exposes them for binding. It also provides a
 * command that resets the device to its defaults.
 */
namespace ElveDex.Camera.Emulator.ViewModels
{
    using System.Globalization;
    using System.Reflection;
    using Catel.MVVM;
    using Catel.Services;
    using Camera.Interfaces;

    public class SettingsWindowViewModel : ViewModelBase
    {
        #region Fields
        private readonly ICameraDevice cameraDevice;
        private readonly ILanguageService languageService;
        #endregion

        public SettingsWindowViewModel(EmulatorCameraDevice cameraDevice, ILanguageService languageService)
        {
            this.cameraDevice = cameraDevice;
            this.languageService = languageService;
            this.SetDefaultValuesCommand = new Command(this.SetDefaultValuesCommandExecute);
            this.SampleTypeSetting = cameraDevice.GetSetting<ICameraSettingEnum>(EmulatorSettingsIdentities.SampleType);
            this.FrameRateSetting = cameraDevice.GetSetting<ICameraSettingEnum>(EmulatorSettingsIdentities.FrameRate);
            this.PixelFormatSetting = cameraDevice.GetSetting<ICameraSettingEnum>(CommonSettingsIdentities.PixelFormat);
            this.ResolutionSetting = cameraDevice.GetSetting<ICameraSettingEnum>(CommonSettingsIdentities.Resolution);
        }

        public override string Title
        {
            get
            {
                // Builds a resource key from the assembly name, the type name with "ViewModel"
                // removed, and "Title". For this type the middle part is "SettingsWindow".
                var resource = string.Join(":", Assembly.GetExecutingAssembly().GetName().Name,
                                           this.GetType().Name.Replace("ViewModel", string.Empty), "Title");
                var translation = this.languageService.GetString(resource, CultureInfo.CurrentUICulture);
                // Produces the translated title, a dash, and the device's friendly name.
                return string.Format("{0} - {1}", translation, this.cameraDevice.FriendlyName);
            }
        }

        public ICameraSettingEnum SampleTypeSetting { get; private set; }

        public Command SetDefaultValuesCommand { get; private set; }

        public ICameraSettingEnum ResolutionSetting { get; private set; }

        public ICameraSettingEnum FrameRateSetting { get; private set; }

        public ICameraSettingEnum PixelFormatSetting { get; private set; }

        /// <summary>
        /// Resetting is delegated entirely to the device; the view model keeps the same setting
        /// objects it fetched at construction.
        /// </summary>
        private void SetDefaultValuesCommandExecute()
        {
            this.cameraDevice.Reset();
        }
    }
}
