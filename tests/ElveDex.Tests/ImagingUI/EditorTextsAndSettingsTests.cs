using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using Catel.Services;
using ElveDex.Common.Exceptions;
using ElveDex.Common.Models;
using ElveDex.Common.Services;
using ElveDex.Imaging.UI.ViewModels;
using ElveDex.Services;
using Xunit;

namespace ElveDex.Tests.ImagingUI
{
    // The editor's view models and controls need PresentationCore, which Mono lacks: these tests
    // cover the texts and settings they read, through the program's language and settings
    // services and the lookups the callers make. Recording the pane's edits in the undo manager
    // is not covered: the measurement models and the undo manager need WPF's dispatcher.
    [Collection("Settings.Default")]
    public class EditorTextsAndSettingsTests
    {
        // Mono cannot read ElveDex.Common's resources through a ResourceManager (the assembly
        // carries WPF's ThemeInfo attribute): the keys that the callers build are taken here and
        // looked up in the resources that their "Assembly:Dictionary" part names.
        private class Keys : ILanguageService
        {
            public List<string> Asked { get; } = new List<string>();

            public string GetString(string resourceName)
            {
                Asked.Add(resourceName);
                return resourceName;
            }

            public string GetString(string resourceName, CultureInfo cultureInfo) => GetString(resourceName);
        }

        private static string Text(string key)
        {
            var parts = key.Split(':');
            var assembly = AppDomain.CurrentDomain.GetAssemblies().Single(x => x.GetName().Name == parts[0]);
            var name = assembly.GetManifestResourceNames().Single(x => x.EndsWith("." + parts[1] + ".resources"));
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(name)))
            {
                return reader.Cast<DictionaryEntry>().Where(x => (string)x.Key == parts[2]).Select(x => (string)x.Value).SingleOrDefault();
            }
        }

        private static void AssertTexts<TViewModel>(params string[] keys)
        {
            var language = new WpfLocalizationLanguageService();
            Assert.All(keys, key => Assert.False(string.IsNullOrEmpty(language.GetString<TViewModel>(key)), key));
        }

        [Fact]
        public void Error_delete_and_ruler_prompts_and_pane_undo_names_have_texts()
        {
            AssertTexts<ImageEditorViewModel>("FileNotFoundExceptionMessage", "ImageFormatNotSupportedExceptionMessage",
                "DeleteFileMessageBoxMessage", "DeleteFileMessageBoxCaption");
            AssertTexts<RulerAndGridPreferencesViewModel>("ValueHorizontalRuler", "ValueVerticalRuler", "ValueGrid", "And");
            AssertTexts<MeasurementResultsViewModel>("ChangeNameAction", "ChangeVisibilityAction");
        }

        [Fact]
        public void Unit_descriptions_stand_in_the_dictionary_their_keys_name()
        {
            var keys = new Keys();
            foreach (LengthUnit unit in Enum.GetValues(typeof(LengthUnit)))
            {
                // The short name of the measurement label (the scale bar, ruler and report ask
                // the same key) and the long name of the calibration text.
                unit.GetShortDescription(keys);
                keys.GetStringEnumDescription(typeof(LengthUnit), unit);
            }

            // The low-disk message.
            foreach (FileSizeUnits unit in Enum.GetValues(typeof(FileSizeUnits)))
            {
                keys.GetStringEnumDescription(typeof(FileSizeUnits), unit);
            }

            Assert.Equal("ElveDex.Common:Enums:LengthUnitMicrometerShortDescription", keys.Asked[2]);
            Assert.All(keys.Asked, key => Assert.False(string.IsNullOrEmpty(Text(key)), key));
        }
    }
}
