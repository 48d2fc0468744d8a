/*
 * Builds the language choices for the options page and stores the chosen UI culture. The first
 * choice is an "Auto" entry with an empty culture name, followed by the supported cultures
 * resolved through CultureInfo and sorted by display name. SelectedCulture reads and writes the
 * "UICulture" setting, and shows a restart message whenever the setting changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Catel.Collections;
using Catel.Data;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Settings;

namespace ElveDex.ViewModels
{
    public class OptionsViewModel : ViewModelBase
    {
        private readonly FastObservableCollection<CultureItem> cultures = new FastObservableCollection<CultureItem>();
        private readonly ISettingsService settingsService;

        /// <summary>
        /// Neutral culture names, each looked up by GetCultureItem.
        /// </summary>
        private static readonly string[] SupportedCultures = {
            "en",
            "de",
            "fr",
            "it",
            "es",
            "pt",
            "pl"
        };

        public OptionsViewModel(ILanguageService languageService, ISettingsService settingsService)
        {
            this.settingsService = settingsService;

            // Its empty name is what SelectedCulture stores when "Auto" is picked; its labels come
            // from localized strings.
            var auto = new CultureItem(string.Empty, languageService.GetString<OptionsViewModel>("Auto"), languageService.GetString<OptionsViewModel>("CurrentWindowsLanguage"));
            // Notifications are suspended while the entries are added, so listeners see the filled
            // list rather than each addition.
            using (cultures.SuspendChangeNotifications())
            {
                cultures.Add(auto);
                cultures.AddRange(SupportedCultures.Select(GetCultureItem).OrderBy(x => x.DisplayName).Where(x => x != null));
            }

            // The view gets a read-only wrapper; only this class can change the underlying list.
            Cultures = new ReadOnlyObservableCollection<CultureItem>(cultures);
        }

        public class CultureItem
        {
            public CultureItem(string name, string displayName, string nativeName)
            {
                Name = name;
                NativeName = nativeName;
                DisplayName = displayName;
            }

            public string Name { get; }
            public string NativeName { get; }
            public string DisplayName { get; }
        }

        public IList<CultureItem> Cultures { get; }

        public string SelectedCulture
        {
            get
            {
                // Returns null when no culture has been saved yet.
                return settingsService.GetSettingOrDefault("UICulture", (string)null);
            }
            set
            {
                // Compares with the stored value, so re-selecting the current culture neither
                // saves nor shows the restart message.
                if (SelectedCulture != value)
                {
                    settingsService.SaveSetting("UICulture", value);
                    RaisePropertyChanged(nameof(SelectedCulture));
                    IsPleaseRestartMessageVisible = true;
                }
            }
        }

        /// <summary>
        /// Register the IsPleaseRestartMessageVisible property so it is known in the class.
        /// </summary>
        public static readonly PropertyData IsPleaseRestartMessageVisibleProperty = RegisterProperty("IsPleaseRestartMessageVisible", typeof(bool));

        /// <summary>
        /// Gets or sets the value of the IsPleaseRestartMessageVisible property. This is a dependency property.
        /// </summary>
        public bool IsPleaseRestartMessageVisible
        {
            get { return GetValue<bool>(IsPleaseRestartMessageVisibleProperty); }
            set { SetValue(IsPleaseRestartMessageVisibleProperty, value); }
        }

        /// <summary>
        /// Returns null when the name is not a known culture.
        /// </summary>
        private CultureItem GetCultureItem(string name)
        {
            try
            {
                var ci = CultureInfo.GetCultureInfo(name);
                return new CultureItem(ci.Name, ci.DisplayName, ci.NativeName);
            }
            catch (CultureNotFoundException)
            {
                return null;
            }
        }
    }
}
