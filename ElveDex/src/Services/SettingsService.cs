using System;
using System.Configuration;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Linq;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Settings;
using ElveDex.Properties;

namespace ElveDex.Services
{
    /// <summary>
    /// Typed settings by key over the program's user settings. A key that the settings do not
    /// declare is added on first use, with the type asked for, and kept for the user like the
    /// others once saved.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        private readonly Settings settings = Settings.Default;

        /// <summary>
        /// Hands out a copy, read back from XML as the stored settings are, so that only
        /// SaveSetting changes them.
        /// </summary>
        public T GetSetting<T>(string key)
        {
            this.AddSetting(key, default(T));
            var value = (T)this.settings[key];
            return value == null ? value : XmlSerializerHelper.Deserialize<T>(XmlSerializerHelper.Serialize(value));
        }

        /// <summary>
        /// The default is returned when no value was ever stored under the key.
        /// </summary>
        public T GetSettingOrDefault<T>(string key, T defaultValue = default(T))
        {
            var value = this.GetSetting<T>(key);
            return this.settings.PropertyValues[key].UsingDefaultValue ? defaultValue : value;
        }

        public IObservable<Unit> GetSettingsObservable(string propertyName)
        {
            return Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                    h => this.settings.PropertyChanged += h,
                    h => this.settings.PropertyChanged -= h)
                .Where(x => x.EventArgs.PropertyName == propertyName)
                .Select(x => Unit.Default);
        }

        public void SaveSetting<T>(string key, T value)
        {
            this.AddSetting(key, default(T));
            this.settings[key] = value;
        }

        public void Save()
        {
            this.settings.Save();
        }

        /// <summary>
        /// Declares the key as a user setting of type T unless the settings already hold it.
        /// </summary>
        public void AddSetting<T>(string key, T defaultValue = default(T))
        {
            if (this.settings.Properties[key] != null)
            {
                return;
            }

            var attributes = new SettingsAttributeDictionary { { typeof(UserScopedSettingAttribute), new UserScopedSettingAttribute() } };
            var property = new SettingsProperty(key, typeof(T), this.settings.Properties["UICulture"].Provider, false, defaultValue,
                SettingsSerializeAs.Xml, attributes, false, false);
            this.settings.Properties.Add(property);
        }
    }
}
