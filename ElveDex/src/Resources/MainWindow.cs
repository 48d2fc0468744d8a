/*
 * Gives the main window's localized texts from the embedded resources. Each text is looked up by
 * key in the current UI culture through one shared resource manager, which is created lazily.
 */
namespace ElveDex.Resources
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The main window's texts, from the resources ElveDex.Resources.MainWindow.
    /// </summary>
    public class MainWindow
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            // The manager is built on first read and reused after that. Its base name must match
            // the name of the embedded resources in the assembly that holds this class.
            get { return resourceManager ?? (resourceManager = new ResourceManager("ElveDex.Resources.MainWindow", typeof(MainWindow).Assembly)); }
        }

        public static string NoFreeSpaceMessage
        {
            // The lookup runs again on every read, so a change of UI culture shows on the next
            // read. If no resource set has the key, the result is null.
            get { return ResourceManager.GetString("NoFreeSpaceMessage", CultureInfo.CurrentUICulture); }
        }
    }
}
