/*
 * Looks up display text and icons for camera settings in a resource manager, always asking for the
 * culture given at construction. Each lookup builds a key from a prefix, the setting's SettingId
 * and, in the per-value overloads, the value's string form, then asks the resource manager for
 * that key.
 */
using System.Globalization;
using System.Resources;

namespace ElveDex.Camera.Interfaces
{
    /// <summary>
    /// Default localization provider that is able to display text and icons for camera settings.
    /// </summary>
    public class CameraSettingLocalizationProvider : ICameraSettingLocalizationProvider
    {
        private readonly ResourceManager resourceManager;
        private readonly CultureInfo culture;

        public CameraSettingLocalizationProvider(ResourceManager resourceManager, CultureInfo culture)
        {
            this.resourceManager = resourceManager;
            this.culture = culture;
        }

        /// <inheritdoc />
        public string GetDisplayText(ICameraSettingItem settingsItem)
        {
            // The key is the prefix followed by the Guid in its default hyphenated form, and it
            // must match the resource name exactly.
            string res = string.Format("text_{0}", settingsItem.SettingId);

            // If no resource has this key, the result is null rather than an exception.
            return resourceManager.GetString(res, this.culture);
        }

        /// <inheritdoc />
        public object GetIcon(ICameraSettingItem settingsItem)
        {
            string res = string.Format("icon_{0}", settingsItem.SettingId);

            return resourceManager.GetObject(res, this.culture);
        }

        /// <inheritdoc />
        public string GetDisplayText(ICameraSettingItem settingsItem, object settingsValue)
        {
            // string.Format uses the current thread culture here, not the stored culture. A null
            // value adds nothing, so the key ends in an underscore.
            string res = string.Format("text_{0}_{1}", settingsItem.SettingId, settingsValue);

            return resourceManager.GetString(res, this.culture);
        }

        /// <inheritdoc />
        public object GetIcon(ICameraSettingItem settingsItem, object settingsValue)
        {
            string res = string.Format("icon_{0}_{1}", settingsItem.SettingId, settingsValue);

            return resourceManager.GetObject(res, this.culture);
        }
    }
}
