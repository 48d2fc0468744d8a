/*
 * Declares typed, key-based settings: read, read with a fallback default, save a value, add a key
 * with a default, persist with Save, and observe changes by property name.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace ElveDex.Common.Services.Settings
{
    public interface ISettingsService
    {
        T GetSetting<T>(string key);
        T GetSettingOrDefault<T>(string key, T defaultValue = default(T));
        IObservable<Unit> GetSettingsObservable(string propertyName);
        void SaveSetting<T>(string key, T value);
        void Save();
        void AddSetting<T>(string key, T defaultValue = default(T));
    }
}
