/*
 * View model for one camera's settings window, exposing the pylon camera and a localized title.
 */
namespace ElveDex.Camera.Basler.ViewModels
{
    using System;
    using System.Globalization;
    using System.Reflection;

    using global::Basler.Pylon;

    using Catel.MVVM;
    using Catel.Services;

    internal class SettingsWindowViewModel : ViewModelBase
    {
        private readonly ILanguageService languageService;

        private readonly BaslerCameraDevice cameraDevice;

        public SettingsWindowViewModel(BaslerCameraDevice cameraDevice, ILanguageService languageService)
        {
            this.cameraDevice = cameraDevice;
            this.languageService = languageService;
        }

        public ICamera Camera => cameraDevice.Camera;

        public override string Title
        {
            get
            {
                // The key joins the assembly name, the class name without "ViewModel", and "Title"
                // with colons, giving "<assembly>:SettingsWindow:Title".
                var languageKey = string.Join(
                    ":",
                    new[] { Assembly.GetExecutingAssembly().GetName().Name, this.GetType().Name.Replace("ViewModel", string.Empty), "Title" });

                var title = this.languageService.GetString(languageKey, CultureInfo.CurrentUICulture);
                // Looked up in the current UI culture on every read, then suffixed with the
                // device's friendly name.
                return $"{title} - {this.cameraDevice.FriendlyName}";
            }
        }
    }
}
