using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElveDex.Common.Models;
using ElveDex.Common.Services.FileSystem;
using ElveDex.Common.Services.Settings;

namespace ElveDex.Services
{
    /// <summary>
    /// The recent images and folders, as last saved under "RecentImages" and "RecentFolders";
    /// the latest used entry comes first.
    /// </summary>
    public class FileService : IFileService
    {
        public FileService(ISettingsService settingsService)
        {
            this.RecentImages = new ObservableCollection<FileModel>(settingsService.GetSetting<RecentFilesList>("RecentImages") ?? new RecentFilesList());
            this.RecentFolders = new ObservableCollection<FileModel>(settingsService.GetSetting<RecentFilesList>("RecentFolders") ?? new RecentFilesList());
        }

        public ObservableCollection<FileModel> RecentImages { get; set; }

        public ObservableCollection<FileModel> RecentFolders { get; set; }

        public void UpdateRecentImagesList(FileModel item, bool isNew = false)
        {
            MoveToTop(this.RecentImages, item, isNew);
        }

        public void UpdateRecentFoldersList(FileModel item, bool isNew = false)
        {
            MoveToTop(this.RecentFolders, item, isNew);
        }

        /// <summary>
        /// A new item is put first; a known one (same path and type) is moved there, keeping the
        /// entry already listed.
        /// </summary>
        private static void MoveToTop(ObservableCollection<FileModel> list, FileModel item, bool isNew)
        {
            var existing = isNew ? null : list.FirstOrDefault(x => x.Equals(item));
            if (existing == null)
            {
                list.Insert(0, item);
            }
            else
            {
                list.Move(list.IndexOf(existing), 0);
            }
        }
    }
}
