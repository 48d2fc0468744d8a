using System.Resources;
using Basler.Pylon.Controls.Common.Properties;

namespace Basler.Pylon.Controls.Common.Helpers
{
    /// <summary>
    /// Resources manager for Pylon Controls.
    /// Provides access to Resources
    /// </summary>
    public static class ResourceManagerExtension
    {
        /// <summary>
        /// Gets the string resource from Pylon.Controls resources.
        /// </summary>
        /// <param name="resManager">Resources manager.</param>
        /// <param name="key">Resource key.</param>
        /// <param name="isIgnoreCase">If true get result ignoring case.</param>
        /// <returns>string</returns>
        public static string GetString(this ResourceManager resManager, string key, bool isIgnoreCase)
        {
            string retVal;
            if (isIgnoreCase)
            {
                // change ignoring case state
                var wasIgnoreCaseOn = Resources.ResourceManager.IgnoreCase;
                // The previous IgnoreCase value is saved and put back after the lookup. The
                // setting lives on a shared resource manager, so leaving it on would change every
                // later lookup.
                Resources.ResourceManager.IgnoreCase = true;
                retVal = Resources.ResourceManager.GetString(key);
                // restore ignoring case state
                Resources.ResourceManager.IgnoreCase = wasIgnoreCaseOn;
            }
            else
            {
                // A missing key returns null here, as in the other branch.
                retVal = Resources.ResourceManager.GetString(key);
            }

            return retVal;
        }
    }
}
