using System.Globalization;
using Catel.Services;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;

namespace ElveDex.Services
{
    /// <summary>
    /// Reads keys of the form "Assembly:Dictionary:Key" through WPFLocalizeExtension, so code and
    /// XAML find the same texts; without a culture the UI culture chosen at start is used.
    /// </summary>
    public class WpfLocalizationLanguageService : ILanguageService
    {
        public string GetString(string resourceName)
        {
            return this.GetString(resourceName, LocalizeDictionary.Instance.Culture);
        }

        public string GetString(string resourceName, CultureInfo cultureInfo)
        {
            return LocExtension.GetLocalizedValue<string>(resourceName, cultureInfo, null, null);
        }
    }
}
