// Stand-in for Catel's select-directory service (Catel.Services): the Win32 folder browser.
namespace Catel.Services
{
    using System.Windows.Forms;

    public interface ISelectDirectoryService
    {
        string InitialDirectory { get; set; }

        bool ShowNewFolderButton { get; set; }

        string DirectoryName { get; }

        /// <summary>
        /// Shows the folder browser; false when the user cancels it.
        /// </summary>
        bool DetermineDirectory();
    }

    public class SelectDirectoryService : ISelectDirectoryService
    {
        public string InitialDirectory { get; set; }

        public bool ShowNewFolderButton { get; set; }

        public string DirectoryName { get; private set; }

        public bool DetermineDirectory()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = InitialDirectory, ShowNewFolderButton = ShowNewFolderButton })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                DirectoryName = dialog.SelectedPath;
                return true;
            }
        }
    }
}
