using System.Collections.Generic;
using ElveDex.Common.Services.Settings;

namespace ElveDex.Services
{
    /// <summary>
    /// Settings kept for this run only, by any key (a camera, for example); nothing is stored.
    /// </summary>
    public class SessionSettingsService : ISessionSettingsService
    {
        private readonly Dictionary<object, object> settings = new Dictionary<object, object>();

        public TSetting GetSetting<TSetting>(object key)
            where TSetting : class
        {
            object value;
            return this.settings.TryGetValue(key, out value) ? value as TSetting : null;
        }

        public void SaveSetting<TSetting>(object key, TSetting value)
            where TSetting : class
        {
            this.settings[key] = value;
        }
    }
}
