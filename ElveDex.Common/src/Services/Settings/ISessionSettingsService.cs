using System.Windows;
using System.Runtime.Caching;
using System.Runtime.CompilerServices;

namespace ElveDex.Common.Services.Settings
{
    /// <summary>
    /// Interface ISessionSettingsService
    /// </summary>
    public interface ISessionSettingsService
    {
        /// <summary>
        /// Gets the setting.
        /// </summary>
        /// <typeparam name="TSetting">The type of the t setting.</typeparam>
        /// <param name="key">The key.</param>
        /// <returns>TSetting.</returns>
        TSetting GetSetting<TSetting>(object key)
            where TSetting : class;

        /// <summary>
        /// Saves the setting.
        /// </summary>
        /// <typeparam name="TSetting">The type of the t setting.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        void SaveSetting<TSetting>(object key, TSetting value)
            where TSetting : class;
    }
}
