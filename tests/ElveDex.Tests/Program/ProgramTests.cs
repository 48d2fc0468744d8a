/*
 * Checks SettingsService through the options view model: choosing another culture raises one
 * change notification, shows the restart message, and after Save and a reload the new value is
 * what a fresh view model reads. A second test shows that each GetSetting call hands out a
 * separate copy.
 */
using System;
using System.Linq;
using ElveDex.Common.Models;
using ElveDex.Properties;
using ElveDex.Services;
using ElveDex.ViewModels;
using Xunit;

namespace ElveDex.Tests.Program
{
    // The classes that read or write Settings.Default share this collection, so they run one at a time.
    [Collection("Settings.Default")]
    public class ProgramTests
    {
        [Fact]
        public void Settings_chosen_now_are_read_at_the_next_start()
        {
            var service = new SettingsService();
            // Picks a culture that differs from the stored one so the setter really changes it:
            // "de" becomes "fr", anything else becomes "de".
            var culture = Settings.Default.UICulture == "de" ? "fr" : "de";
            var options = new OptionsViewModel(new WpfLocalizationLanguageService(), service);
            var changes = 0;

            // The subscription ends right after the setter, so changes counts only that one
            // assignment.
            using (service.GetSettingsObservable("UICulture").Subscribe(x => changes++))
            {
                options.SelectedCulture = culture;
            }

            Assert.Equal(1, changes);
            Assert.True(options.IsPleaseRestartMessageVisible);

            service.Save();
            // Reload drops the in-memory values and rereads the stored ones, so the assertions see
            // what Save wrote.
            Settings.Default.Reload();
            Assert.Equal(culture, Settings.Default.UICulture);
            Assert.Equal(culture, new OptionsViewModel(new WpfLocalizationLanguageService(), new SettingsService()).SelectedCulture);
        }

        [Fact]
        public void Settings_are_handed_out_as_copies()
        {
            var service = new SettingsService();
            // A fresh key, so the first lookup finds nothing and returns null.
            var key = "ProgramTests." + Guid.NewGuid();
            var recent = new RecentFilesList { new FileModel { Name = "a.png", Path = @"C:\a.png", RecentType = RecentType.File } };

            Assert.Null(service.GetSetting<RecentFilesList>(key));
            service.SaveSetting(key, recent);
            // Clearing the returned list leaves the stored value intact, as the next call still
            // yields "a.png".
            service.GetSetting<RecentFilesList>(key).Clear();
            Assert.Equal("a.png", service.GetSetting<RecentFilesList>(key).Single().Name);
        }
    }
}
