using System;
using System.Collections.Generic;
using ElveDex.Common.Services.Settings;

namespace ElveDex.Services
{
    /// <summary>
    /// Settings kept for this run only, one per key (a camera, for example) and type; nothing is
    /// stored.
    /// </summary>
    public class SessionSettingsService : ISessionSettingsService
    {
        private readonly Dictionary<Tuple<object, Type>, object> settings = new Dictionary<Tuple<object, Type>, object>();

        public TSetting GetSetting<TSetting>(object key)
            where TSetting : class
        {
            object value;
            return this.settings.TryGetValue(Tuple.Create(key, typeof(TSetting)), out value) ? value as TSetting : null;
        }

        public void SaveSetting<TSetting>(object key, TSetting value)
            where TSetting : class
        {
            this.settings[Tuple.Create(key, typeof(TSetting))] = value;
        }
    }
}
