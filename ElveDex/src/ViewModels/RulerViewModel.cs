namespace ElveDex.ViewModels
{
    using Catel.Services;
    using Catel.MVVM;
    using ElveDex.Common.Models;
    using ElveDex.Common.Services.Settings;
    using ElveDex.Common.ViewModels;

    /// <summary>
    /// Ruler view model class.
    /// </summary>
    public class RulerViewModel : DockableViewModelBase
    {
        private ISettingsService settingService;

        /// <summary>
        /// Creates a new instance of <see cref="RulerViewModel"/> class.
        /// </summary>
        /// <param name="languageService">Service that give messages in current language.</param>
        /// <param name="settingService">Service that manipulates settings.</param>
        public RulerViewModel(ILanguageService languageService, ISettingsService settingService)
            : base(languageService)
        {
            // A constant ContentId, so every instance of this panel reports the same identifier.
            ContentId = "DD9A6D75-D1FC-4DDE-BDBE-3DE420CC93AA";
            this.settingService = settingService;

            // StoreSetting invokes StoreSettingExecute, whose body is empty, so running it changes
            // no setting.
            StoreSetting = new Command(StoreSettingExecute);
        }

        /// <summary>
        /// Gets or sets store setting command.
        /// </summary>
        public Command StoreSetting { get; private set; }

        private void StoreSettingExecute()
        {
        }
    }
}
