using System;
using System.Linq;
using System.Runtime.Caching;
using CommandLine;
using ElveDex.CommandLine;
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
        // The parser as Program.Main sets it up.
        private static ParserResult<Options> Parse(string arguments)
        {
            return new Parser(settings => settings.CaseSensitive = false).ParseArguments<Options>(arguments.Split(' '));
        }

        [Fact]
        public void Parsed_options_become_the_program_options()
        {
            var parsed = (Parsed<Options>)Parse("-u de-DE -c fr-FR -i two -o a.png b.mvisx --ResetLayout -R");
            var service = new ProgramOptionsService(parsed.Value);

            Assert.Equal(new[] { "a.png", "b.mvisx" }, service.OpenFiles);
            Assert.Equal("de-DE", service.UICulture);
            Assert.Equal("fr-FR", service.Culture);
            Assert.True(service.ResetLayout);
            Assert.True(service.ResetSettings);
            Assert.Equal("two", parsed.Value.Instance);

            // Program.Main starts with default options when parsing fails.
            Assert.Empty(new ProgramOptionsService(new Options()).OpenFiles);
        }

        [Theory]
        [InlineData("-x")]
        [InlineData("--help")]
        [InlineData("-o")]
        [InlineData("-i a -i b")]
        public void Bad_arguments_are_rejected(string arguments)
        {
            Assert.Equal(ParserResultType.NotParsed, Parse(arguments).Tag);
        }

        [Fact]
        public void Settings_chosen_now_are_read_at_the_next_start()
        {
            var service = new SettingsService();
            var culture = Settings.Default.UICulture == "de" ? "fr" : "de";
            var options = new OptionsViewModel(new WpfLocalizationLanguageService(), service);
            var changes = 0;

            using (service.GetSettingsObservable("UICulture").Subscribe(x => changes++))
            {
                options.SelectedCulture = culture;
            }

            Assert.Equal(1, changes);
            Assert.True(options.IsPleaseRestartMessageVisible);

            service.Save();
            Settings.Default.Reload();
            Assert.Equal(culture, Settings.Default.UICulture);
            Assert.Equal(culture, new OptionsViewModel(new WpfLocalizationLanguageService(), new SettingsService()).SelectedCulture);
        }

        [Fact]
        public void Settings_of_any_type_are_kept_by_key_and_read_as_copies()
        {
            var service = new SettingsService();
            var key = "ProgramTests." + Guid.NewGuid();
            var recent = new RecentFilesList { new FileModel { Name = "a.png", Path = @"C:\a.png", RecentType = RecentType.File } };

            Assert.Null(service.GetSetting<RecentFilesList>(key));
            Assert.Equal(7, service.GetSettingOrDefault(key + ".Count", 7));

            service.SaveSetting(key, recent);
            new SettingsService().GetSetting<RecentFilesList>(key).Clear();
            Assert.Equal("a.png", service.GetSettingOrDefault<RecentFilesList>(key, null).Single().Name);
        }

        [Theory]
        [InlineData("ElveDex.ViewOptions.UI:OptionsRibbonTab:TabView", "de-DE", "View")]
        [InlineData("ElveDex:Options:Auto", "fr", "Auto")]
        [InlineData("ElveDex:Options:NoSuchKey", "en", null)]
        [InlineData("ElveDex:NoSuchDictionary:Auto", "en", null)]
        [InlineData("Auto", "en", null)]
        public void Language_service_reads_a_part_s_resources(string key, string culture, string expected)
        {
            Assert.Equal(expected, new WpfLocalizationLanguageService().GetString(key, new System.Globalization.CultureInfo(culture)));
        }

        [Fact]
        public void Open_dialog_filter_lists_the_registered_options_by_order()
        {
            var provider = new OpenFileDialogProvider(new WpfLocalizationLanguageService());
            provider.RegisterFilterOption("ElveDex:MainWindow:Exit", new[] { "avi" }, 2000);
            provider.RegisterFilterOption("ElveDex:Options:Auto", new[] { "tif", "tiff" }, 1000);

            Assert.Equal("Auto|*.tif;*.tiff|Exit|*.avi", provider.GetFilter());
        }

        [Fact]
        public void Memory_cache_keeps_the_first_value_per_key()
        {
            var cache = new ObjectMemoryCache<string>("programTests", new CacheItemPolicy { SlidingExpiration = TimeSpan.FromSeconds(30) });

            Assert.Equal("first", cache.AddOrGetExisting("1", "first"));
            Assert.Equal("first", cache.AddOrGetExisting("1", "second"));
            Assert.Equal("first", cache.Get("1"));
            Assert.Null(cache.Get("2"));
        }
    }
}
