/*
 * Finds a display name for the current user once and caches it. It uses the directory account's
 * display name if available, otherwise the Windows account name, otherwise an empty string.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace ElveDex.Common
{
    public static class UserHelper
    {
        /// <summary>
        /// AsyncLazy runs the lookup only on the first await; every later caller shares the same
        /// result, including the empty string after a failure.
        /// </summary>
        private static readonly AsyncLazy<string> UserDisplayName =
            new AsyncLazy<string>(async () =>
            {
                try
                {
                    return await TaskEx.Run(() => GetActiveDirectoryName() ?? GetWindowsName() ?? string.Empty);
                }
                catch
                {
                    return string.Empty;
                }
            });

        public static async Task<string> GetUserDisplayNameAsync()
        {
            return await UserDisplayName;
        }

        private static string GetActiveDirectoryName()
        {
            try
            {
                var name = UserPrincipal.Current.DisplayName;
                // Blank names become null so the caller's ?? chain falls through to the Windows
                // name.
                return string.IsNullOrWhiteSpace(name) ? null : name;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string GetWindowsName()
        {
            return WindowsIdentity.GetCurrent()?.Name;
        }
    }
}
